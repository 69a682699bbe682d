/*
 * A compact effect entry with icon objects, including separate syndrome buff and debuff icons, and
 * a name text. It holds references only and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UI_Effect_Short : MonoBehaviour {

	public GameObject otherIcon;
	public GameObject buffIcon;
	public GameObject debuffIcon;
	public GameObject showas_buffIcon;
	public GameObject showas_debuffIcon;
	public GameObject syndromeBuffIcon;
	public GameObject syndromeDebuffIcon;
	public GameObject armorIcon;
	public GameObject malfunctionIcon;
	public Text stealthIcon;

	public Text shortName;

} // UI_Effect_Short
