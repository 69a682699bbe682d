/*
 * Opens url in the browser when GoTo is called, unless url is empty or "none".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GoToURL : MonoBehaviour
{
	public string url;

	public virtual void GoTo ()
	{
		if (url != string.Empty && url != "none")
			Application.OpenURL(url);
	}

	public virtual void Main ()
	{
	}
}
