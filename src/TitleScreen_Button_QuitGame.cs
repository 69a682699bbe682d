/*
 * Title-screen button that quits the application, ignoring clicks until Delay seconds have passed
 * since Start.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TitleScreen_Button_QuitGame : MonoBehaviour
{
	public float Delay;

	private float _timer;

	public TitleScreen_Button_QuitGame() : base()
	{
		Delay = 1f;
	}

	public virtual void Start()
	{
		_timer = 0;
	}

	public virtual void Update()
	{
		if (!(_timer >= Delay))
		{
			_timer += Time.deltaTime;
		}
	}

	public virtual void OnClick()
	{
		if (!(_timer < Delay))
		{
			// Setting IsQuitting first lets OnDestroy handlers such as ShoutOut_Trigger skip their
			// map logging during shutdown.
			Game.IsQuitting = true;
			Application.Quit();
		}
	}

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
