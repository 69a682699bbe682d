/*
 * Shows queued speech messages in a UI panel one at a time. Callers append to the shouts list
 * through CreateShout. Update starts DoShout on the head of the queue when nothing is showing, and
 * DoShout types the text out letter by letter. ShoutComplete then hands over to ShoutFinish, which
 * shows the full text, waits, removes the shout, and either lets Update start the next one or
 * hides the panel. The shouting, dismissing and delay fields carry state between these coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class ShoutOut : MonoBehaviour
{
	public Text Text;

	public Image Image;

	public Text Click;

	public GameObject mask;

	public Animator anim;

	/// <summary>
	/// Queue of pending shouts; the head is the one on screen, and ShoutFinish is the only place
	/// that removes it.
	/// </summary>
	public List<Shout> shouts;

	private bool shouting;

	private string message;

	private Shout currentShout;

	private Sprite currentSprite;

	private string currentSpeaker;

	private bool dismissing;

	public float letterPause;

	/// <summary>
	/// Base hold time after a message; ShoutFinish and Reset restore delay to this value.
	/// </summary>
	private float postDelay;

	private float delay;

	public bool DoTestShout;

	public string TestSpeaker;

	public string TestMessage;

	public Sprite TestImage;

	public bool TestClick;

	public float TestExtraTime;

	public string TestShoutSound;

	private List<GameObject> completeListeners;

	private MusicPlayer MP;

	[NonSerialized]
	private static ShoutOut _instance;

	public ShoutOut() : base()
	{
		shouts = new List<Shout>();
		currentSpeaker = string.Empty;
		letterPause = 0.001f;
		postDelay = 2f;
		TestShoutSound = string.Empty;
		completeListeners = new List<GameObject>();
	}

	public virtual void Start()
	{
		// Any listeners added before Start runs are dropped when the list is replaced here.
		_instance = this;
		completeListeners = new List<GameObject>();
	}

	public virtual void AddListener(GameObject a)
	{
		completeListeners.Add(a);
	}

	public virtual void Update()
	{
		if (DoTestShout)
		{
			DoTestShout = false;
			CreateShout(TestSpeaker, TestMessage, TestImage, TestClick, TestExtraTime, TestShoutSound);
		}
		else if (shouts.Count > 0 && !shouting)
		{
			// The shouting flag stops Update from starting a second DoShout for the same head
			// until ShoutFinish clears it.
			shouting = true;
			StartCoroutine(DoShout(shouts[0]));
		}
		else if (currentShout != null && currentShout.click && Input.GetButtonDown("Fire1") && PlayerPrefs.HasKey("PREF_PermLook") && PlayerPrefs.GetInt("PREF_PermLook") == 1)
		{
			// Fire1 dismisses a click shout only while the PREF_PermLook preference is stored as
			// 1; otherwise only a direct call to Click_DismissShout ends it.
			Click_DismissShout();
		}
	}

	private IEnumerator DoShout(Shout s)
	{
		if (s == null)
		{
			yield break;
		}
		// A shout with no speaker is shown without a speaker prefix.
		if (string.IsNullOrEmpty(s.speaker))
		{
			s.speaker = string.Empty;
		}
		anim.gameObject.SetActive(true);
		delay = postDelay;
		currentShout = s;
		Click.gameObject.SetActive(false);
		Image.gameObject.SetActive(false);
		mask.SetActive(false);
		message = s.message;
		Text.text = string.Empty;
		// The <speaker> and <BRK> substitutions and the colored name prefix happen only when a
		// speaker is set; a speakerless message is typed exactly as stored.
		if (s.speaker != string.Empty)
		{
			message = message.Replace("<speaker>", s.speaker);
			message = message.Replace("<BRK>", "\n");
			Text.text = "<color=#72caee>" + s.speaker + "</color> : ";
		}
		// The show animation plays only when the speaker differs from the previous shout, so
		// consecutive lines from one speaker do not replay it.
		if (currentSpeaker != s.speaker)
		{
			anim.Play("ShoutOut_Show");
		}
		currentSpeaker = s.speaker;
		if (!string.IsNullOrEmpty(s.sound) && s.sound != string.Empty)
		{
			if (!MP)
			{
				MP = MusicPlayer.GetInstance();
			}
			if ((bool)MP)
			{
				MP.PlaySound(s.sound);
			}
		}
		if (s.image != null)
		{
			currentSprite = s.image;
			Image.gameObject.SetActive(true);
			mask.SetActive(true);
			Image.sprite = s.image;
		}
		else
		{
			currentSprite = null;
			mask.SetActive(false);
		}
		if (s.click)
		{
			Click.gameObject.SetActive(true);
		}
		// One character is appended per wait, and each WaitForSeconds lasts at least one frame, so
		// a 40-character message takes at least 40 frames to type.
		int i = 0;
		char[] letters = message.ToCharArray();
		int length = letters.Length;
		while (i < length)
		{
			Text.text += letters[i];
			yield return new WaitForSeconds(letterPause);
			i++;
		}
		if (!s.click)
		{
			ShoutComplete(s);
		}
		yield break;
	}

	public virtual void Click_DismissShout()
	{
		// The dismissing flag ignores repeat dismissals until ShoutFinish has finished waiting.
		if (dismissing)
		{
			return;
		}
		delay = 0;
		Click.gameObject.SetActive(false);
		dismissing = true;
		if (currentShout != null)
		{
			ShoutComplete(currentShout);
		}
	}

	private void ShoutComplete(Shout s)
	{
		// Stopping all coroutines also ends a DoShout that is still typing, so ShoutFinish can
		// write the whole message at once.
		StopAllCoroutines();
		StartCoroutine(ShoutFinish(s));
	}

	private IEnumerator ShoutFinish(Shout s)
	{
		if (s.speaker != string.Empty)
		{
			Text.text = "<color=#72caee>" + s.speaker + "</color> : ";
		}
		else
		{
			Text.text = string.Empty;
		}
		Text.text += message;
		// Example: a non-click shout with extraTime 1 waits 2 + 1 = 3 seconds, while a dismissed
		// click shout waits 0 + 1 = 1 second.
		if (s.extraTime > 0)
		{
			delay += s.extraTime;
		}
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		delay = postDelay;
		dismissing = false;
		// s is the same object that DoShout took from shouts[0], so this removes the head of the
		// queue.
		if (shouts.Contains(s))
		{
			shouts.Remove(s);
		}
		if (shouts.Count > 0)
		{
			// With more shouts queued, clearing shouting lets the next Update start the next one,
			// and the return skips the listener notification below.
			if ((bool)anim)
			{
				anim.Play("ShoutOut_Idle");
				shouting = false;
				yield break;
			}
		}
		else if ((bool)anim)
		{
			// After the half-second hide animation, Reset deactivates the panel and clears the
			// queue.
			anim.Play("ShoutOut_Hide");
			yield return new WaitForSeconds(0.5f);
			Reset();
		}
		// Each listener gets SM_ShoutComplete once and the list is then emptied, so a listener
		// must register again for later shouts.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(completeListeners);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			GameObject value = (GameObject)((!(current is GameObject)) ? RuntimeServices.Coerce(current, typeof(GameObject)) : current);
			if ((bool)value)
			{
				value.SendMessage("SM_ShoutComplete", SendMessageOptions.DontRequireReceiver);
				UnityRuntimeServices.Update(enumerator, value);
			}
		}
		completeListeners = new List<GameObject>();
		yield break;
	}

	private void Reset()
	{
		if (shouting)
		{
			anim.gameObject.SetActive(false);
		}
		shouting = false;
		dismissing = false;
		currentSpeaker = string.Empty;
		delay = postDelay;
		shouts = new List<Shout>();
	}

	/// <summary>
	/// Clears the queue without notifying or clearing the listeners.
	/// </summary>
	public virtual void StopAllShouts()
	{
		StopAllCoroutines();
		Reset();
	}

	public virtual void CreateShout(string message, Sprite image, bool click, float extraTime)
	{
		CreateShout(string.Empty, message, image, click, extraTime, string.Empty);
	}

	public virtual void CreateShout(string message, Sprite image)
	{
		CreateShout(string.Empty, message, image, false, 0f, string.Empty);
	}

	public virtual void CreateShout(Shout s)
	{
		// Copies the fields into a new Shout, so later edits to s do not reach the queue.
		CreateShout(s.speaker, s.message, s.image, s.click, s.extraTime, s.sound);
	}

	public virtual void CreateShout(string speaker, string message, Sprite image, bool click, float extraTime)
	{
		CreateShout(speaker, message, image, click, extraTime, string.Empty);
	}

	/// <summary>
	/// Every overload ends here; the new Shout goes to the back of the queue, where Update picks it
	/// up.
	/// </summary>
	public virtual void CreateShout(string speaker, string message, Sprite image, bool click, float extraTime, string sound)
	{
		Shout shout = new Shout();
		shout.speaker = speaker;
		shout.message = message;
		shout.image = image;
		shout.click = click;
		shout.extraTime = extraTime;
		shout.sound = sound;
		shouts.Add(shout);
	}

	public static ShoutOut GetInstance()
	{
		// Finds the component in the scene on first use; if none exists it logs an error and
		// returns null.
		if (_instance == null)
		{
			_instance = (ShoutOut)UnityEngine.Object.FindObjectOfType(typeof(ShoutOut));
			if (_instance == null)
			{
				Debug.LogError("ShoutOut.GetInstance(): No ShoutOut component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}
		return _instance;
	}
}
