/*
 * Shows the big-win popup: it counts the displayed win up with GoKit tweens while a looped sound
 * plays, then lets the player close it. Construct stores the win type, amount and resource tag;
 * Start then starts the sound, and Show starts the first count. A BIG_WIN finishes after one
 * count. MEGA_WIN and ULTRA_WIN first count to half, then run an animator transition, then count
 * to the full amount. Close clicks first skip the running count and only close the screen once a
 * count-done callback has set the close flag.
 */
using UnityEngine;
using System;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class WinBigScreen : MonoBehaviour, IBigWinScreen
    {
        public tk2dUIItem m_CloseButton;
        
		public tk2dTextMesh m_WinAmountLayer;
        
		/// <summary>
		/// The tweens find this property by its name string, so renaming it breaks the count-up.
		/// Each set also rewrites the label with the formatted amount.
		/// </summary>
		public float displayedWinProp						/// this property will be used in "winning displayed animation"
		{
		    get
		    {
		        return displayedWinAmount;
		    }
		
		    set
		    {
		        displayedWinAmount = value;
				m_WinAmountLayer.text = Tools.getNumericFormatString(displayedWinAmount);
		    }
		}
		
		private Screen m_Screen;
		/// <summary>
		/// Set by the count-done callbacks. It switches onClose from skipping the count to closing
		/// the screen.
		/// </summary>
		private bool _is_close_requested;
		/// <summary>
		/// While true, onClose ignores clicks, so the Big-to-Mega transition cannot be skipped or
		/// cut short.
		/// </summary>
		private bool _is_mega_win_animation_in_progress;
		private float displayedWinAmount;
		
		private Action _on_win_screen_close;
		
		private GoTween  winAmountAnimationTween;
		private GoTween megaWinTween;

		public AudioClip changeToMegaSound;				
		public AudioClip fireworkSound;
        
		private AudioSource m_currentSource;
		public Animator bigWinAnimator;
		private string _resource_tag;
		private BIG_WIN_TYPE _win_type;
		private float _win_amount;
		
		public GameObject fallingCoinsEffect;
		public GameObject rayParticleEffect;
        public GameObject rubyRain;
        public GameObject leftTopFirework;
        public GameObject rightTopFirework;

	    /// <summary>
	    /// Call this before Start and Show run: Start loads the sound with the tag, and Show reads
	    /// the type and amount.
	    /// </summary>
	    public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
	    {
		    _resource_tag = resourceRequestTag;
		    _win_type = bigWinType;
			_win_amount = winAmount;
	    }
		    
		void Start ()
		{
		    m_Screen = GetComponent<Screen>();

            m_CloseButton.OnClick += new Action(onClose);
			
			m_WinAmountLayer.text = "0";

            
			SoundManager.sharedManager().stopSpinSound();
			m_currentSource = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound
                                                                              ("bigwin_sound", _resource_tag));
			// The loop runs until a count-done callback or onClose stops it.
			m_currentSource.loop = true;
		}
		
		public void Show(Action onScreenClose)
		{
		    _on_win_screen_close = onScreenClose;
			
			var countUpDuration = 4.0f;
			
			var winAmount = _win_amount;
		    // For example, a mega win of 1000 counts to 500 over 4 seconds; the second tween then
		    // counts on to 1000 over 5 seconds.
		    if (_win_type == BIG_WIN_TYPE.MEGA_WIN || _win_type == BIG_WIN_TYPE.ULTRA_WIN) winAmount /= 2.0f;
			
		    var config = new GoTweenConfig()
		        .setEaseType(GoEaseType.Linear)
		        .addTweenProperty(new FloatTweenProperty("displayedWinProp", winAmount, false));
		    winAmountAnimationTween = new GoTween(this, countUpDuration, config, winCounterDone);

            Go.addTween(winAmountAnimationTween);
		}

        /// <summary>
        /// Pauses the looping sound so the transition sound is heard, and starts the ruby rain.
        /// Counting resumes only when OnMegaWinAnimationComplete is called.
        /// </summary>
        private void changeToMega()
		{
			SoundManager.sharedManager().playEffect
                (changeToMegaSound);
			
			_is_mega_win_animation_in_progress = true;
			           
			bigWinAnimator.SetTrigger("StartTransitionToMega");
           
			m_currentSource.Pause();

            rubyRain.gameObject.SetActive(true);
            rubyRain.GetComponent<ParticleSystem>().Play();
		}

        /// <summary>
        /// Re-enables closing, plays the fireworks, resumes the paused loop at a slightly higher
        /// pitch and counts from half to the full win.
        /// </summary>
        public void OnMegaWinAnimationComplete()
		{    
			_is_mega_win_animation_in_progress = false;
			
            leftTopFirework.GetComponent<ParticleSystem>().Play();
            rightTopFirework.GetComponent<ParticleSystem>().Play();
			
			SoundManager.sharedManager().playEffect(fireworkSound);
			
			m_currentSource.Play();
			m_currentSource.pitch += 0.1f;
			
		    var config = new GoTweenConfig()
		        .setEaseType(GoEaseType.Linear)
		        .addTweenProperty(new FloatTweenProperty("displayedWinProp", _win_amount, false));								// reset win amount according to given win.
		    megaWinTween = new GoTween(this, 5.0f, config, megaWinCounterDone);
			
            Go.addTween(megaWinTween);
		}
		
		public void OnMiddleOfChangeFromBigWinToMegaWin()									//the function, which will be called during transformation from Big to Mega.
		{
		    // Tints the win label red partway through the Big-to-Mega transition.
		    m_WinAmountLayer.color = new Color(0.8235294f, 0.25882354f, 0.25882354f, 1);
			
		}
		
		/// <summary>
		/// Each effect is skipped if unassigned. Otherwise its particles stop and it is detached
		/// from this object.
		/// </summary>
		private void StopRainSystems()
		{
			if (rubyRain) 
            {
                rubyRain.GetComponent<ParticleSystem>().Stop();
                rubyRain.transform.parent = null;
            }

			if (fallingCoinsEffect != null) 
            {
                fallingCoinsEffect.GetComponent<ParticleSystem>().Stop();
                fallingCoinsEffect.transform.parent = null;
            }
		}
		
		private void onClose()
		{
		    // Clicks during the transition are dropped, and the looping sound is left alone.
		    if (_is_mega_win_animation_in_progress) return;

			if(m_currentSource != null)
		    {
		        m_currentSource.Stop();
		    }
			
		    // Second stage: a count has finished. Both tweens are destroyed, the effects are
		    // stopped, the spin sound is restored, and the caller's callback runs after the
		    // screen's close completes.
		    if (_is_close_requested)																							// closing animation start
		    {
			    if(megaWinTween != null) megaWinTween.destroy();
		    	if(winAmountAnimationTween != null) winAmountAnimationTween.destroy();
				
                if (rayParticleEffect) 
                {
                    rayParticleEffect.GetComponent<ParticleSystem>().Stop();
                    rayParticleEffect.transform.parent = null;
                }
			
                StopRainSystems();
			
				if (m_currentSource != null)
		        {
		            SoundManager.sharedManager().StopEffect(m_currentSource);
		        }
			
			    SoundManager.sharedManager().playSpinSound();
			    m_Screen.Close(() => { _on_win_screen_close(); });
		    }
		    else
		    {
			    // First stage: the click jumps the running count to its end instead of closing.
			    // The mega tween is checked only when the first count is no longer running.
			    if (winAmountAnimationTween.state == GoTweenState.Running)
			    {
			        winAmountAnimationTween.complete();
			    }
				else if (megaWinTween != null)
				{
					if (megaWinTween.state == GoTweenState.Running)
						megaWinTween.complete();
				}
		    }
		}

		void Update ()
		{
		
		}

		
		
		
		#region Tween Callbacks
		
		/// <summary>
		/// This ends the first count. Only BIG_WIN is finished here; other types go on to the mega
		/// transition.
		/// </summary>
		private void winCounterDone(AbstractGoTween tween)
		{
		    if (_win_type == BIG_WIN_TYPE.BIG_WIN) 
            {
			    _is_close_requested = true;
			
                // Writes the exact win so the label shows it whatever value the tween last set.
                displayedWinProp = _win_amount;
			    
                if (m_currentSource != null)
			    {
			        m_currentSource.Stop();
			    }
			
                StopRainSystems();
		    }
		    else							// this case <MEGA_WIN or ULTRA_WIN>
            {
			    changeToMega();
            }
		}
		
		private void megaWinCounterDone(AbstractGoTween tween)
		{
			// After the full count, the next click closes the screen.
			_is_close_requested = true;
			
			displayedWinProp = _win_amount;
			
			if (m_currentSource != null)
			{
			    m_currentSource.Stop();
			}
			
            StopRainSystems();

            leftTopFirework.GetComponent<ParticleSystem>().Play();
            rightTopFirework.GetComponent<ParticleSystem>().Play();
			
			SoundManager.sharedManager().playEffect(fireworkSound);
		}
		
		
		
		#endregion
    }
}
