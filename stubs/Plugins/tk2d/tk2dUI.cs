// Stand-in for 2D Toolkit's UI: tk2dUIItem (a button the host can tap), toggle button, progress bar, scrollable area, text input, UI audio.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	bool _pressed;
	bool _exited;

	// A prefab's wiring of the click to a method of another object (tk2d sends it the message).
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;

	// The host's tap: press then release; true when the item took the press (a disabled or inactive item ignores the tap).
	public bool SimulateClick()
	{
		if (!SimulateDown())
			return false;
		SimulateUp();
		return true;
	}

	// The host's touch going down on the item; true when the item took it.
	public bool SimulateDown()
	{
		if (_pressed || !this || !isActiveAndEnabled)
			return false;
		_pressed = true;
		_exited = false;
		if (OnDown != null)
			OnDown();
		return true;
	}

	// The host's touch lifting off the item: OnUp, then OnClick unless Exit() was called or the item was disabled meanwhile.
	public bool SimulateUp()
	{
		if (!_pressed)
			return false;
		_pressed = false;
		bool click = !_exited && isActiveAndEnabled;
		if (OnUp != null)
			OnUp();
		if (!click)
			return false;
		if (OnClick != null)
			OnClick();
		if (OnClickUIItem != null)
			OnClickUIItem(this);
		if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.RequireReceiver);
		return true;
	}

	// Cancels the click of the press in progress (the touch left the item).
	public void Exit()
	{
		if (_pressed)
			_exited = true;
	}
}

public class tk2dUIToggleButton : MonoBehaviour
{
	// The item whose click toggles the button (the one on the same object when not set).
	public tk2dUIItem uiItem;
	[SerializeField]
	bool isOn;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value)
				return;
			isOn = value;
			if (OnToggle != null)
				OnToggle(this);
		}
	}

	void OnEnable()
	{
		if (uiItem == null)
			uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null)
			uiItem.OnClick += Toggle;
	}

	void OnDisable()
	{
		if (uiItem != null)
			uiItem.OnClick -= Toggle;
	}

	void Toggle()
	{
		IsOn = !IsOn;
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField]
	float percent;

	public float Value
	{
		get { return percent; }
		set { percent = Mathf.Clamp01(value); }
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	// The content moves up by Value * (contentLength - visibleAreaLength) as Value goes from 0 to 1 (vertical scrolling).
	public GameObject contentContainer;
	public float contentLength = 1;
	public float visibleAreaLength = 1;
	[SerializeField]
	float percent;

	public event Action<tk2dUIScrollableArea> OnScroll;
	public event Action<tk2dUIScrollableArea> OnSwipeScrollStart;
	public event Action<tk2dUIScrollableArea> OnSwipeScrollEnd;

	public float ContentLength { get { return contentLength; } }

	public float Value
	{
		get { return percent; }
		set
		{
			float before = percent;
			SetScrollPercentWithoutEvent(value);
			if (percent != before && OnScroll != null)
				OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float value)
	{
		percent = Mathf.Clamp01(value);
		if (contentContainer == null)
			return;
		Vector3 p = contentContainer.transform.localPosition;
		p.y = percent * Mathf.Max(0, contentLength - visibleAreaLength);
		contentContainer.transform.localPosition = p;
	}

	// Nothing keeps scrolling after a swipe here (no inertia), so there is nothing to stop.
	public void StopSwipeScrolling()
	{
	}
}

public class tk2dUITextInput : MonoBehaviour
{
	// The item whose click focuses the input (the one on the same object when not set); the host types by setting Text.
	public tk2dUIItem uiItem;
	public GameObject unSelectedStateGO;
	public int maxCharacterLength = 30;
	[SerializeField]
	string text = "";
	bool _focus;

	public bool IsFocus { get { return _focus; } }

	public string Text
	{
		get { return text; }
		set
		{
			text = value ?? "";
			if (text.Length > maxCharacterLength)
				text = text.Substring(0, maxCharacterLength);
		}
	}

	void OnEnable()
	{
		if (uiItem == null)
			uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null)
			uiItem.OnClick += Focus;
	}

	void OnDisable()
	{
		_focus = false;
		if (uiItem != null)
			uiItem.OnClick -= Focus;
	}

	void Focus()
	{
		foreach (tk2dUITextInput input in FindObjectsOfType<tk2dUITextInput>())
			input._focus = input == this;
	}
}

public class tk2dUISoundItem : MonoBehaviour
{
	public AudioClip clickButtonSound;
}

public class tk2dUIAudioManager : MonoBehaviour
{
	static tk2dUIAudioManager _instance;
	AudioSource _source;

	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<tk2dUIAudioManager>() ?? new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
			return _instance;
		}
	}

	void Awake()
	{
		_source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
	}

	public void Play(AudioClip clip)
	{
		if (clip != null && _source != null)
			_source.PlayOneShot(clip);
	}
}
