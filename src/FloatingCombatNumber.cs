/*
 * Formats one damage number or message as rich text on a Text label, picks its animation and, for
 * elemental damage, switches on a matching particle object. The manager instantiates it, may swap
 * in the player font sizes, then calls Init; SM_CombatComplete destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class FloatingCombatNumber : MonoBehaviour {
	public int fontSize;
	public int critSize;
	public Text label;
	public int player_fontSize;
	public int player_critSize;
	
	public Animator anim;
	
	public bool showDmgParticle;
	public GameObject dmgEnergy;
	public GameObject dmgFire;
	public GameObject dmgCryo;
	public GameObject dmgChemical;
	public GameObject dmgNanite;
	public GameObject dmgVoid;
	
	/// <summary>
	/// These sizes suit mob targets; the manager copies the player_ sizes over them for player tabs
	/// before Init runs.
	/// </summary>
	public FloatingCombatNumber() {
		fontSize = 75;
		critSize = 120;
		player_fontSize = 12;
		player_critSize = 18;
		showDmgParticle = true;
	}
		
	void DoDmgParticle(ElementType e) {
		if (!showDmgParticle) return;
		switch (e) {
			case ElementType.Energy:
				if (dmgEnergy) dmgEnergy.SetActive(true);
				break;
			case ElementType.Fire:
				if (dmgFire) dmgFire.SetActive(true);
				break;
			case ElementType.Cryo:
				if (dmgCryo) dmgCryo.SetActive(true);
				break;
			case ElementType.Chemical:
				if (dmgChemical) dmgChemical.SetActive(true);
				break;
			case ElementType.Nanite:
				if (dmgNanite) dmgNanite.SetActive(true);
				break;
			case ElementType.Void:
				if (dmgVoid) dmgVoid.SetActive(true);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Types 0 and 2 wrap the text in parentheses with a fixed color, type 1 colors it by element,
	/// and any other type leaves it uncolored; type 1, Fire, crit and "42" yield the fire color
	/// tag, "42!" and a closing tag at critSize.
	/// </summary>
	public virtual void Init(string a, int type, bool crit, ElementType e) {
		if (anim) {
			if (crit) anim.Play("FCN_Crit");
			else anim.Play("FCN_Deploy");
		}
		
		
		label.fontSize = fontSize;
		bool changedSize = false;
		
		if (type == 0) {
			a = "<color=#72caee>(" + a + ")";
			changedSize = true;
		}
		
		if (type == 2) {
			a = "<color=#feaf35>(" + a + ")";
			changedSize = true;
		}
		
		if (type == 1) {
			switch (e) {
				case ElementType.Energy:
					a = "<color=" + Game.Color_Energy + ">" + a;
					changedSize = true;
					break;
				case ElementType.Fire:
					a = "<color=" + Game.Color_Fire + ">" + a;
					changedSize = true;
					break;
				case ElementType.Cryo:
					a = "<color=" + Game.Color_Cryo + ">" + a;
					changedSize = true;
					break;
				case ElementType.Chemical:
					a = "<color=" + Game.Color_Chemical + ">" + a;
					changedSize = true;
					break;
				case ElementType.Nanite:
					a = "<color=" + Game.Color_Nanite + ">" + a;
					changedSize = true;
					break;
				case ElementType.Void:
					a = "<color=" + Game.Color_Void + ">" + a;
					changedSize = true;
					break;
				default:
					break;
			}
			DoDmgParticle(e);
		}
		
		if (crit) {
			label.fontSize = critSize;
			a = a + "!";
		}
		
		// The closing tag is added only when an opening one was, so the Null element or an unknown
		// type gives plain text.
		if (changedSize) a = a + "</color>";
		
		label.text = a;
	}
	
	public virtual void SM_CombatComplete() {
		Destroy(gameObject);
	}

}
