/*
 * Runs a lobby collect button that shows either a countdown timer or a ready-to-collect state,
 * with the state pushed in from outside through Display. Display compares the incoming flag with
 * the stored state and calls onStateChange only on a real transition, which adds or removes a
 * pulsing scale effect. A press stops the ready particles, plays the collect particles and a gong,
 * shakes the object, and raises OnCollectPress once the shake ends.
 */
using UnityEngine;
using System;

public class BrameRenLobbyCollectButton : MonoBehaviour
{

    public tk2dUIItem button;
    public TMPro.TextMeshPro timeText;
    public tk2dSprite buttonGraphic;
    public GameObject collectSprite;

    public System.Action OnCollectPress;

    public ParticleSystem onCollectSystem;
    public ParticleSystem onCollectReadySystem;
    public GameObject collectTextObject;
    public GameObject timerObject;
    public AudioClip gongSound;

    static readonly int NO_STATE = 0;
    static readonly int STATE_COLLECT = 1;
    static readonly int COUNTDOWN_STATE = 2;
    int _currentState = NO_STATE;

    void Awake()
    {
        // The handler is attached to the press-down event, not to release.
        button.OnDown += onCollect;
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
    void onCollect()
    {
        onCollectReadySystem.Stop();
        onCollectSystem.Play();

        var _shakeConfig = new GoTweenConfig()

        .addTweenProperty(new ShakeTweenProperty(
            new Vector3(7.5f, 7.5f, 0.0f), 
            GoShakeType.Position,
            1, 
            true));
        
        // OnCollectPress runs only when the 0.75 second shake completes, so listeners see the
        // collect after that delay and it must be assigned before any press.
        var _tweenToShake = new GoTween(gameObject.transform, .75f, _shakeConfig, (tween) =>
        {
            OnCollectPress();
        });

            MelriRia.SoundManager.sharedManager().playEffect(gongSound);

        Go.addTween(_tweenToShake);
    }

    public void Display(bool canCollect, string newTimeString)
    {
        // Only transitions reach onStateChange, so repeated calls with the same flag never stack
        // extra PulseAnimation components; NO_STATE with false counts as no change, since nothing
        // is pulsing yet.
        if (_currentState == STATE_COLLECT && canCollect) { }
        else if (_currentState == COUNTDOWN_STATE && canCollect == false) { }
        else if (_currentState == NO_STATE && canCollect == false) { }
        else
        {
            onStateChange(canCollect);
        }


        if (canCollect)
        {
            if(onCollectReadySystem.isPlaying == false) { onCollectReadySystem.Play(); }
            timerObject.SetActive(false);
            collectTextObject.SetActive(true);
            _currentState = STATE_COLLECT;
            // Only the collect branch reactivates the object; the countdown branch leaves its
            // active state as it is.
            gameObject.SetActive(true);
            collectSprite.SetActive(true);
        }
        else
        {
            _currentState = COUNTDOWN_STATE;
            timerObject.SetActive(true);
            collectTextObject.SetActive(false);
            timeText.text = newTimeString;
        }
    }

    void onStateChange(bool canCollect)
    {
        if(canCollect)
        {
            PulseAnimation pulser = gameObject.AddComponent<PulseAnimation>();
            pulser.maxScale = 1.085f;
            pulser.ScaleDownDuration = 0.7f;
            pulser.scaleUpDuration = 0.7f;
            pulser.scaleDownEaseType = GoEaseType.SineInOut;
            pulser.scaleUpEaseType = GoEaseType.SineInOut;
        }
        else
        {
            // Scale is reset because the removed pulse may have stopped partway through a cycle.
            Destroy(gameObject.GetComponent<PulseAnimation>());
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void setEnabled(bool isEnabled)
    {
        button.enabled = isEnabled;
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
}
