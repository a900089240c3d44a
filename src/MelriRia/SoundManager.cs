/*
 * Central audio player. The AudioSource on this object carries the spin sound used as background
 * music, and secondarySource plays level-up and crossed-in music. One-shot or looped effects go
 * through extra sources or PlayClipAtPoint. Volume fades are Go tweens on an
 * AudioSourceTweenHelper per source, cached in a dictionary while a fade runs. Awake publishes the
 * instance and subscribes to PauseManager, which must already return a manager by then; its pause
 * and unpause events toggle the global AudioListener pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
	[RequireComponent (typeof (AudioSource))]
	public class SoundManager : MonoBehaviour {
		public AudioSource secondarySource;

		AudioSource backgroundMusic;
		bool isGamePause;
		
		//Sound fade management
		Dictionary<AudioSource, AudioSourceTweenHelper> _audioFadeData = new Dictionary<AudioSource, AudioSourceTweenHelper>();

		/// <summary>
		/// Set by Awake, so sharedManager returns null before any instance wakes, and the most
		/// recent instance after several have woken.
		/// </summary>
		static SoundManager _instance;
		public static SoundManager sharedManager() {
			return _instance;
		}
		
		void Awake() {
			_instance = this;
			backgroundMusic = GetComponent<AudioSource>();
			PauseManager.sharedManager().OnPause += OnPause;
			PauseManager.sharedManager().OnUnPause += OnUnPase;
		}
		
		// Use this for initialization
		void Start() {
		}

		//load the spin sound to the back ground music sourced
		//this must be called in each stage to provide spin sound
		public void LoadSpinSound(string resourceTag){
			backgroundMusic.clip = ResourceManager.sharedManager.LoadSound("spin_sound", resourceTag);
		}
		
		void OnPause () {
			isGamePause = true;
			AudioListener.pause = true;
		}
		
		void OnUnPase () {
			isGamePause = false;
			AudioListener.pause = false;
		}
		
		/// <summary>
		/// Both fades last one second: the spin sound rises to full volume while secondarySource
		/// falls to silence.
		/// </summary>
		public void crossOutBackgroundMusic() {
			playSpinSound(1.0f);
			fadeOutSecondryBackgroundMusic();
		}

	    public void crossInBackgroundMusic(AudioClip backgroundMusic)
	    {
	        stopSpinSound(0.05f);
	        // secondarySource starts silent and reaches full volume in 0.05 seconds, while the
	        // spin sound fades out over the same time.
	        secondarySource.volume = 0.0f;
	        secondarySource.loop = true;
	        secondarySource.clip = backgroundMusic;
	        secondarySource.Play();
	        fadeSource(secondarySource, 0.05f, 1);
	    }

	    public void fadeOutSecondryBackgroundMusic()
	    {
	        fadeSource(secondarySource, 1.0f, 0);
	    }

		public void playLevelUpSound(string resourceRequestTag) {
			stopSpinSound(0.1f);
	        secondarySource.loop = false;
			secondarySource.volume = 0.0f;
			secondarySource.clip = ResourceManager.sharedManager.LoadSound("levelup_sound", resourceRequestTag);		
			secondarySource.Play();
			fadeSource(secondarySource, 0.1f, 1);
	        
	    }
	    
	    /// <summary>
	    /// newVolume is an int, so only whole volumes such as 0 and 1 can be targeted.
	    /// </summary>
	    void fadeSource(AudioSource source, float duration, int newVolume)
	    {
	        fadeSource(source, duration, newVolume, null);
	    }
	    
	    public void FadeSource(AudioSource source, float duration, int newVolume)
	    {
	        fadeSource(source, duration, newVolume);
	    }
	    
	    void fadeSource(AudioSource source, float duration, int newVolume, Action<AbstractGoTween> onComplete)
	    {
	        AudioSourceTweenHelper source_helper = null;
	        
	        // A source with a running fade reuses its helper, so the kill below replaces the old
	        // fade with the new target.
	        if (_audioFadeData.ContainsKey(source))
	        {
	            source_helper = _audioFadeData[source];
	        }
	        else
	        {
	            source_helper = new AudioSourceTweenHelper(source);
	            _audioFadeData.Add(source, source_helper);
	        }
	        
	        fadeSourceHelper(source_helper, duration, newVolume, onComplete);
	    }
	    
	    void fadeSourceHelper(AudioSourceTweenHelper source, float duration, int newVolume, Action<AbstractGoTween> onComplete)
	    {        
	        Go.killAllTweensWithTarget(source);
	        
	        GoTweenConfig goTweenConfig = new GoTweenConfig();
	        // The tween drives the helper's "volumeProp" property toward newVolume by name.
	        FloatTweenProperty floaTweenProperty = new FloatTweenProperty("volumeProp", newVolume);
	     
	        goTweenConfig.addTweenProperty(floaTweenProperty);
	        GoTween goTween = new GoTween(source, duration, goTweenConfig, (t) => {
	            // The cache entry is dropped when the fade finishes, so the next fade on that
	            // source builds a new helper.
	            _audioFadeData.Remove(source._audioSource);
	            
	            // Notify caller about tween completion
	            if (onComplete != null)
	            {
	                onComplete(t);
	            }
	        });
	        
	        Go.addTween(goTween);
	    }

		public void playSpinSound() {
			playSpinSound(2.0f);
		}

		public void playSpinSound(float fadeDuration){
			if (backgroundMusic != null){
				backgroundMusic.Pause();
				backgroundMusic.Play();
				// Volume is not reset first, so the fade starts from whatever volume the source
				// already has.
				fadeSource(backgroundMusic, fadeDuration, 1);
			}
		}
		
		public void stopSpinSound(){
			stopSpinSound(2.0f);
			
		}

		public void stopSpinSound(float fadeDuration){
			fadeSource(backgroundMusic, fadeDuration, 0, (tween) => {
				// Pausing only after the fade to 0 leaves the source ready for playSpinSound to
				// start it again.
				backgroundMusic.Pause();	
			});
		}

		public void playEffect(String soundPath) {
			AudioClip soundEffect = (AudioClip)Resources.Load(soundPath);
			// The clip is loaded from Resources by path and played at the world origin through
			// PlayClipAtPoint.
			AudioSource.PlayClipAtPoint(soundEffect, Vector3.zero);
		}

		public void playEffect(AudioClip soundEffect) {
			playEffectAndDestroy(soundEffect);
		}

		//use play clip at point so the object can be destroyed
		//use loopable sound to keep sound playing
		public void playEffectAndDestroy(AudioClip soundEffect){
			if(soundEffect != null){
				AudioSource.PlayClipAtPoint(soundEffect, Vector3.zero);	
			}else{
				Debug.LogWarning("Tried to play null sound effect");
			}		
		}

		public AudioSource playEffectFromClip(AudioClip soundEffect) {
			return playEffectFromClip (soundEffect, 1.0f);
		}

		public AudioSource playEffectFromClip(AudioClip soundEffect, float pitch){
			// Each call adds another AudioSource to this object; StopEffect removes it again.
			AudioSource audioSource =  gameObject.AddComponent<AudioSource>();
			audioSource.clip = soundEffect;
			audioSource.pitch = pitch;
			audioSource.Play();
			return audioSource;
		}

		//if play is called on a laoded audio, make sure call this for optomize code
		public void StopEffect(AudioSource audioSource){
			audioSource.Stop ();
			DestroyImmediate(audioSource);
		}

		public AudioSource PlayEffectLooped(AudioClip soundEffect) {
			AudioSource audioSource =  gameObject.AddComponent<AudioSource>();
			audioSource.clip = soundEffect;
			audioSource.loop = true;
			audioSource.Play();

			return audioSource;
		}

		//if play is called on a laoded audio, make sure call this for optomize code
		public void StopEffectLooped(AudioSource audioSource){
			// Unlike StopEffect, this leaves the AudioSource attached to this object.
			audioSource.Stop();
			audioSource.loop = false;
		}

		public void changeBackgroundMusic(AudioClip newClip){
			backgroundMusic.clip = newClip;
		}

		// Update is called once per frame
		void Update () {
		}
	}
}
