/*
 * Title-screen button that loads the scene named in SceneToLoad on its first click; the clicked
 * flag ignores later clicks, and a null scene name makes the click do nothing.
 */
using System;
using System.ComponentModel;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[Serializable]
public class TitleScreen_Button_NewGame : MonoBehaviour
{
	public string SceneToLoad;

	private bool clicked;

	public float Delay;

	public TitleScreen_Button_NewGame() : base()
	{
		Delay = 1f;
	}

	public virtual void Start()
	{
		clicked = false;
	}

	public virtual void OnClick()
	{
		if (!clicked)
		{
			clicked = true;
			if (SceneToLoad != null)
			{
				SceneManager.LoadScene(SceneToLoad);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
