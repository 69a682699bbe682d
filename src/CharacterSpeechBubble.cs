/*
 * Shows a bubble on a character that faces the camera for a set time, opening and closing it
 * through every UI_Tween component on the same object. A message either starts at once through
 * ShowIcon or is cued and started later by SpeechBubbleCue. Update then counts elapsed time and
 * closes the bubble when the duration runs out.
 */
using UnityEngine;

public class CharacterSpeechBubble : MonoBehaviour
{
	/// <summary>
	/// Duration in seconds used when none is given; the constructor sets it to 3.
	/// </summary>
	public float DefaultDuration;

	private float _elapsedDuration;

	private float _displayDuration;

	private bool _hasMessage;

	private bool _hasMessageCued;

	public CharacterSpeechBubble()
	{
		DefaultDuration = 3f;
	}

	public virtual void ShowIcon(string iconName, float duration)
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		characterSpeechBubble.SetIcon(iconName);
		characterSpeechBubble.SetDuration(duration);
		characterSpeechBubble.StartMessage();
	}

	public virtual void ShowIcon(string iconName)
	{
		ShowIcon(iconName, DefaultDuration);
	}

	/// <summary>
	/// Closes any message that is showing at once, but only marks the new one as pending until
	/// SpeechBubbleCue is called.
	/// </summary>
	public virtual void CueUpIcon(string iconName, float duration)
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		characterSpeechBubble.SetIcon(iconName);
		characterSpeechBubble.SetDuration(duration);
		_hasMessageCued = true;
	}

	public virtual void CueUpIcon(string iconName)
	{
		CueUpIcon(iconName, DefaultDuration);
	}

	public virtual bool HasMessageCued()
	{
		return _hasMessageCued;
	}

	public virtual void SpeechBubbleCue()
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		if (_hasMessageCued)
		{
			characterSpeechBubble.StartMessage();
			_hasMessageCued = false;
		}
	}

	/// <summary>
	/// Time only accumulates while a message is showing and a main camera exists, so the countdown
	/// pauses without a camera. For example, with a duration of 3 the bubble closes on the first
	/// frame where elapsed time reaches 3.
	/// </summary>
	public virtual void Update()
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		if (_hasMessage && (bool)Camera.main)
		{
			transform.LookAt(Camera.main.transform);
			_elapsedDuration += Time.deltaTime;
			if (!(_elapsedDuration < _displayDuration))
			{
				characterSpeechBubble.ClearMessage();
				characterSpeechBubble.DisableBG();
			}
		}
	}

	private void SetIcon(string iconName)
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		characterSpeechBubble.ClearMessage();
	}

	private void SetDuration(float duration)
	{
		_displayDuration = duration;
	}

	private void ClearMessage()
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		_elapsedDuration = 0;
		_hasMessage = false;
		characterSpeechBubble.TweenClosed();
	}

	private void StartMessage()
	{
		CharacterSpeechBubble characterSpeechBubble = this;
		_hasMessage = true;
		characterSpeechBubble.TweenOpen();
	}

	private void DisableBG()
	{
	}

	private void TweenOpen()
	{
		UI_Tween[] components = GetComponents<UI_Tween>();
		foreach (UI_Tween ui in components)
		{
			ui.TweenOpen();
		}
	}

	private void TweenClosed()
	{
		UI_Tween[] components = GetComponents<UI_Tween>();
		foreach (UI_Tween ui in components)
		{
			ui.TweenClosed();
		}
	}
}
