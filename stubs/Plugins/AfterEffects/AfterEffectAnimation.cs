// Stand-in for the AfterEffectAnimation plug-in (frames played on the simulated clock, complete and per-frame hooks, opacity fades).
using System;
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour
{
	// Set from prefab files.
	public int totalFrames = 1;
	public float frameRate = 25;
	public bool Loop;
	public bool PlayOnStart = true;
	public bool PlayBackwards;
	public float opacity = 1;

	// Called when a play that does not loop passes its last frame (its first, backwards).
	public Action OnAnimationComplete;

	// Raised with the frame index for every frame entered, in order.
	public event Action<int> OnEnterFrame;

	[SerializeField]
	int _frame;
	bool _playing;
	float _elapsed;
	float _fadeFrom, _fadeTo, _fadeTime, _fadeDuration = -1;

	int LastFrame { get { return Math.Max(totalFrames, 1) - 1; } }

	void Start()
	{
		if (PlayOnStart && !_playing)
			Play();
	}

	// Plays on from the current frame in the PlayBackwards direction; a finished play starts again from its first frame.
	public void Play()
	{
		if (!_playing && _frame == (PlayBackwards ? 0 : LastFrame) && LastFrame > 0)
			Show(PlayBackwards ? LastFrame : 0);
		_playing = true;
		_elapsed = 0;
	}

	public void GoToAndPlay(int frame)
	{
		Show(frame);
		_playing = true;
		_elapsed = 0;
	}

	public void GoToAndStop(int frame)
	{
		_playing = false;
		Show(frame);
	}

	public void AnimateOpacity(float from, float to, float duration)
	{
		opacity = from;
		_fadeFrom = from;
		_fadeTo = to;
		_fadeTime = 0;
		_fadeDuration = duration;
	}

	void Update()
	{
		if (_fadeDuration >= 0)
		{
			_fadeTime += Time.deltaTime;
			opacity = _fadeTime >= _fadeDuration ? _fadeTo : Mathf.Lerp(_fadeFrom, _fadeTo, _fadeTime / _fadeDuration);
			if (_fadeTime >= _fadeDuration)
				_fadeDuration = -1;
		}
		if (!_playing)
			return;
		_elapsed += Time.deltaTime * frameRate;
		while (_playing && _elapsed >= 1)
		{
			_elapsed -= 1;
			NextFrame();
		}
	}

	void NextFrame()
	{
		int next = _frame + (PlayBackwards ? -1 : 1);
		if (next >= 0 && next <= LastFrame)
			Show(next);
		else if (Loop)
			Show(PlayBackwards ? LastFrame : 0);
		else
		{
			_playing = false;
			if (OnAnimationComplete != null)
				OnAnimationComplete();
		}
	}

	void Show(int frame)
	{
		_frame = Mathf.Clamp(frame, 0, LastFrame);
		if (OnEnterFrame != null)
			OnEnterFrame(_frame);
	}
}
