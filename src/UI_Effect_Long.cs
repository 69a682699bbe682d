/*
 * One row of the long effect list: the caller switches on one icon and fills the text fields. Init
 * waits a frame so the text has its laid-out size, then sets the row's minimum height to that
 * height plus 23; for example, text 40 high gives 63.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class UI_Effect_Long : MonoBehaviour {

	public GameObject otherIcon;
	public GameObject buffIcon;
	public GameObject debuffIcon;
	public GameObject showas_buffIcon;
	public GameObject showas_debuffIcon;
	public GameObject armorIcon;
	public GameObject malfunctionIcon;
	public GameObject syndromeIcon;
	public Text stealthIcon;

	public Text shortName;
	public Text description;
	public Text duration;
	public RectTransform textRect;
	public LayoutElement layout;

	public virtual void Init () 
	{
		StartCoroutine(DoSizeDelay());
	}

	private IEnumerator DoSizeDelay()
	{
		yield return null;
		if (textRect && layout)
			layout.minHeight = 23 + textRect.rect.height;
	}

} // UI_Effect_Long
