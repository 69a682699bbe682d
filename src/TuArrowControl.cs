/*
 * Holds references to a Text and a RectTransform for other code to use; it has no behavior of its
 * own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class TuArrowControl : MonoBehaviour
{
	public Text tuText;

	public RectTransform tran;

	public TuArrowControl() : base()
	{
	}

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
