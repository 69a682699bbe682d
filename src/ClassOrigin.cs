/*
 * Styles one class or origin choice card by scale and canvas-group alpha. Maximize and Minimize
 * enlarge it or shrink and fade it. Normalize resets scale and input, and Lock shows the card at
 * normal size but not clickable.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ClassOrigin : MonoBehaviour {
	public Text title;
	public Text description;
	public Text bonus;

	public float maxScale = 1;
	public float minScale = 0.95f;

	public CanvasGroup cg;

	public virtual void Maximize()
	{
		transform.localScale = new Vector3(maxScale,maxScale,transform.localScale.z);

		cg.alpha = 1;
	}

	public virtual void Minimize()
	{
		transform.localScale = new Vector3(minScale,minScale,transform.localScale.z);

		cg.alpha = 0.75f;
	}

	public virtual void Normalize()
	{
		transform.localScale = new Vector3(1,1,transform.localScale.z);

		cg.alpha = 1;
		cg.blocksRaycasts = true;
		cg.interactable = true;
	}

	public virtual void Lock()
	{
		Normalize();
		cg.blocksRaycasts = false;
		cg.interactable = false;
	}

}
