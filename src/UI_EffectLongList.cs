/*
 * Fills an inspection panel for one battle unit. Link clears rows left by the previous unit,
 * scrolls the list back to the top, flags CombatManager as inspecting and disables the scroller.
 * It then writes the unit's stats, with wording that changes while the player is hacking, and
 * orders the unit's Effect components into display groups. CreateList spawns one UI_Effect_Long
 * row per effect, one row per frame. Close clears the inspecting flag and turns the scroller back
 * on. The two description buttons swap between the description text and the status and effects
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class UI_EffectLongList : MonoBehaviour 
{
	public GameObject content;
	private BattleIcon bi;
	
	public UI_Effect_Long EffectPrefab;
	
	private List<UI_Effect_Long> effects;
	
	public Transform list;
	public GameObject header_none;
	public Image portrait;
	public Text unitLevel;
	public Text unitName;
	public Text health;
	public Text dodge;
	public Text shield;
	public Text time;
	public Text r_Energy;
	public Text r_Fire;
	public Text r_Cryo;
	public Text r_Chemical;
	public Text r_Nanite;
	public Text r_Void;

	public GameObject statusHeader;
	public GameObject effectsContent;
	public GameObject scrollbar;
	public Button infoButton;
	public Text unitDescription;
	public Button btn_close;
	public Button btn_unitClose;

	public ScrollMe scroller;
	
	public UI_EffectLongList () 
	{
		// The list is created here so the first Link call can loop over it before any rows exist.
		effects = new List<UI_Effect_Long>();
	}
	
	public virtual void Close () 
	{
		// The description is hidden first, so the next time the panel opens it starts on the stats
		// view.
		Button_HideUnitDescription();
		content.SetActive(false);
		CombatManager.GetInstance().SetIsInspecting(false);
		if(scroller)
			scroller.enabled = true;
	}

	public virtual void Button_ShowUnitDescription () 
	{
		// The view only switches when the linked unit has a description; otherwise the button does
		// nothing. Link must have set bi before this runs.
		if(bi.character.unitDescription != string.Empty)
		{
			btn_close.gameObject.SetActive(false);
			btn_unitClose.gameObject.SetActive(true);
			unitDescription.gameObject.SetActive(true);
			
			if(statusHeader)
				statusHeader.gameObject.SetActive(false);
			if(effectsContent)
				effectsContent.gameObject.SetActive(false);
			if(scrollbar)
				scrollbar.gameObject.SetActive(false);
		}
	}

	public virtual void Button_HideUnitDescription () 
	{
		btn_close.gameObject.SetActive(true);
		btn_unitClose.gameObject.SetActive(false);
		unitDescription.gameObject.SetActive(false);
		if(statusHeader)
			statusHeader.gameObject.SetActive(true);
		if(effectsContent)
			effectsContent.gameObject.SetActive(true);
		if(scrollbar)
			scrollbar.gameObject.SetActive(true);
	}
	
	public virtual void Link ( BattleIcon b ) 
	{
		// A missing icon or character returns early, which leaves the panel, the old rows and the
		// inspecting flag as they were.
		if (!b) return;
		if (!b.character) return;
		// Rows from the previous unit are destroyed and the list replaced, so rows never pile up
		// across calls.
		foreach (UI_Effect_Long effect in effects) {
			if (effect) {
				Destroy (effect.gameObject);
			}
		}
		effects = new List<UI_Effect_Long>();
		// Reset list placement
		float destination = 0; // position of list.localPosition.y to go to
		Vector3 result = list.localPosition;
		result.y = destination;
		list.localPosition = result;
		
		CombatManager.GetInstance().SetIsInspecting(true);
		
		// display character information
		bi = b;
		//setup text/picture
		content.SetActive(true);
		if(scroller)
			scroller.enabled = false;
		portrait.sprite = bi.portrait.sprite;
		unitName.text = bi.character.GetName();
		unitLevel.text = "Level : " + bi.character.GetLevel();
		
		// main stats
		if(HackingControl.GetInstance().PlayerIsHacking)
		{
			// While hacking, health is labeled Hardening Points, and only the player also gets
			// Masking Points, read from the player info keys.
			health.text = "Hardening Points : " + bi.character.GetCurrentHealth() + " / "+  bi.character.GetMaxHealth();
			if(bi.character.GetIsPlayer() == true)
				health.text +="\nMasking Points : " + Game.GetPlayerInfo().GetKey("HACK_MP").ToString() + " / " + Game.GetPlayerInfo().GetKey("HACK_MP_MAX").ToString();
		}
		else
			health.text = "Health : " + bi.character.GetCurrentHealth() + " / "+  bi.character.GetMaxHealth();
		
		if(!HackingControl.GetInstance().PlayerIsHacking)
		{
			shield.gameObject.SetActive(true);
			shield.text = "Shields : " + bi.character.GetShieldCapacity() + " / "+  bi.character.GetShieldMaxCapacity();
		}
		else
		{
			// The final else belongs to the GetIsMob check, so a unit that is not a mob hides the
			// shield box. A mob is tested for Security, Corruption, Deception, then Program, and
			// the first tag it has sets the text; a mob with none of these tags also hides the
			// box.
			if(bi.character.GetIsMob())
				if(bi.character.HasTag("TYPE_SECURITY"))
			{
				shield.gameObject.SetActive(true);
				shield.text = "Program Type : Security";
			}
			else if(bi.character.HasTag("TYPE_CORRUPTION"))
			{
				shield.gameObject.SetActive(true);
				shield.text = "Program Type : Corruption";
			}
			else if(bi.character.HasTag("TYPE_DECEPTION"))
			{
				shield.gameObject.SetActive(true);
				shield.text = "Program Type : Deception";
			}
			else if(bi.character.HasTag("TYPE_PROGRAM"))
			{
				shield.gameObject.SetActive(true);
				shield.text = "Program Type : Unknown";
			}
			else
				shield.gameObject.SetActive(false);
			else
				shield.gameObject.SetActive(false);
		}
		
		// The else belongs to the hacking check. The chance is clamped to 0–100, so a dodge of 130
		// shows "100% ". Nothing is written when the dodge box is missing.
		if(dodge)
			if(HackingControl.GetInstance().PlayerIsHacking)
				dodge.text = "Evade : " + Mathf.Clamp(bi.character.GetDodgeChance(), 0, 100) + "% ";
		else
			dodge.text = "Dodge : " + Mathf.Clamp(bi.character.GetDodgeChance(), 0, 100) + "% ";
		
		// The time units shown here are copied from the text already on the battle icon.
		time.text = "Time Units : " + bi.tu_text.text;
		CheckResistance(r_Energy, bi.character.GetResistance(ElementType.Energy), ElementType.Energy);
		CheckResistance(r_Fire, bi.character.GetResistance(ElementType.Fire), ElementType.Fire);
		CheckResistance(r_Cryo, bi.character.GetResistance(ElementType.Cryo), ElementType.Cryo);
		CheckResistance(r_Chemical, bi.character.GetResistance(ElementType.Chemical), ElementType.Chemical);
		CheckResistance(r_Nanite, bi.character.GetResistance(ElementType.Nanite), ElementType.Nanite);
		CheckResistance(r_Void, bi.character.GetResistance(ElementType.Void), ElementType.Void);
		
		// Hacking elements reuse the Energy, Fire and Chemical boxes and are checked only when
		// nonzero, so a unit with both kinds keeps the hacking value.
		if(bi.character.GetResistance(ElementType.Security) != 0)
			CheckResistance(r_Energy, bi.character.GetResistance(ElementType.Security), ElementType.Security);
		if(bi.character.GetResistance(ElementType.Deception) != 0)
			CheckResistance(r_Fire, bi.character.GetResistance(ElementType.Deception), ElementType.Deception);
		if(bi.character.GetResistance(ElementType.Corruption) != 0)
			CheckResistance(r_Chemical, bi.character.GetResistance(ElementType.Corruption), ElementType.Corruption);
		
		// The description is cleared and hidden on every link. "<BRK>" is replaced inside the
		// character's own field, so the change persists after the panel closes.
		unitDescription.text = string.Empty;
		unitDescription.gameObject.SetActive(false);
		if(bi.character.unitDescription != string.Empty)
		{
			infoButton.gameObject.SetActive(true);
			bi.character.unitDescription = bi.character.unitDescription.Replace("<BRK>", "\n");
			unitDescription.text = bi.character.unitDescription;
		}
		else
			infoButton.gameObject.SetActive(false);
		
		
		
		// setup effect list
		header_none.SetActive(false);
		bi = b;
		// The effects are gathered in display order: the malfunction, Armored and Stealth effects
		// (matched by internal name, whether or not they are enabled or hidden), then enabled
		// visible effects that are neither buff nor debuff, then buffs or show-as-buffs, then
		// debuffs or show-as-debuffs, then syndromes. The Contains checks keep each effect only in
		// the first group it matches, so an enabled visible effect with isBuff set goes in the
		// buff group and never appears again.
		List<Effect> new_effects = new List<Effect>();
		Effect[] build = bi.character.gameObject.GetComponents<Effect>();
		
		foreach ( Effect f in build )
			if (f && f.internal_name == "PROTOTYPE_MALFUNCTION" && !new_effects.Contains(f))
				new_effects.Add( f );
		
		foreach ( Effect f in build )
			if (f && f.internal_name == "Armored" && !new_effects.Contains(f))
				new_effects.Add( f );
		
		foreach ( Effect f in build )
			if (f && f.internal_name == "Stealth" && !new_effects.Contains(f))
				new_effects.Add( f );

		foreach ( Effect f in build )
			if (f && f.enabled == true && f.display_name != string.Empty && f.isHidden == false && !f.isBuff && !f.isDebuff && !new_effects.Contains(f))
				new_effects.Add( f );

		foreach ( Effect f in build )
			if (f && f.enabled == true && f.display_name != string.Empty && f.isHidden == false)
				if (f.isBuff == true || f.showAsBuff == true)
				if (!new_effects.Contains(f))
				new_effects.Add( f );

		foreach ( Effect f in build )
			if (f && f.enabled == true && f.display_name != string.Empty && f.isHidden == false)
				if (f.isDebuff == true || f.showAsDebuff == true)
				if (!new_effects.Contains(f))
				new_effects.Add( f );
	
		foreach ( Effect f in build )
			if (f && f.enabled == true && f.display_name != string.Empty && f.isHidden == false && f.isSyndrome == true)
				if (!new_effects.Contains(f))
				new_effects.Add( f );

		// display the effect list from index 0 to end
		if (new_effects.Count == 0)
			header_none.SetActive(true);
		else
			StartCoroutine ( CreateList ( new_effects, bi.character ) );
	}
	
	/// <summary>
	/// The resistance r is a fraction. For example, 0.25 shows "25% Fire Resistance", and -0.5
	/// shows "50% Fire Weakness" in red. Zero leaves the box hidden, and a null box is skipped.
	/// </summary>
	private void CheckResistance(Text box, float r, ElementType e)
	{
		if(box == null)
			return;
		
		box.gameObject.SetActive(false);
		if (r != 0) 
			if ( r > 0 ) 
		{
			box.text = Mathf.Round (r * 100) + "% " + e.ToString () + " Resistance";
			box.gameObject.SetActive(true);
		} 
			else if ( r < 0 ) 
		{
			box.text = "<color=#D03536>" + Mathf.Abs(Mathf.Round (r * 100)) + "% " +e.ToString () + " Weakness</color>";
			box.gameObject.SetActive(true);
		}
	}
	
	private IEnumerator CreateList ( List<Effect> e , Character c)
	{
		UI_Effect_Long instance;
		bool truein = true;
		foreach ( Effect effect in e ) 
			if (effect && effect.display_name != string.Empty) {
					// Each row is parented to the list while keeping its world position, then its
					// scale is reset and its z set to 0 so it sits flat inside the layout.
					instance = Instantiate(EffectPrefab);
					instance.transform.SetParent(list, true);
					instance.transform.localScale = Vector3.one;
					Vector3 position = instance.transform.localPosition;
					position.z = 0;
					instance.transform.localPosition = position;
					
					instance.shortName.text = effect.display_name;
					
					instance.description.text = effect.display_description;
					// type long text
					if (effect.internal_name == "PROTOTYPE_MALFUNCTION")
					{
						instance.shortName.text = "<color=#feaf35>" + effect.display_name + "</color>";
						instance.malfunctionIcon.SetActive(true);
					}
					else if (effect.internal_name == "Armored")
					{
						instance.shortName.text = "<color=#feaf35>" + effect.display_name + "</color>";
						instance.armorIcon.SetActive(true);
					}
					else if (effect.internal_name == "Stealth")
					{
						instance.shortName.text = "<color=#72caee>" + effect.display_name + "</color>";
						if(instance.stealthIcon)
							instance.stealthIcon.gameObject.SetActive(true);
					}
					else if (effect.isBuff == truein)
					{
						instance.shortName.text = "<color=#76ED39>" + effect.display_name + "</color>";
						instance.buffIcon.SetActive(true);
					}
					else if (effect.showAsBuff == truein)
					{
						instance.shortName.text = "<color=#76ED39>" + effect.display_name + "</color>";
						instance.showas_buffIcon.SetActive(true);
					}
					else if (effect.isDebuff == truein)
					{
						instance.shortName.text = "<color=#D03536>" + effect.display_name + "</color>";
						instance.debuffIcon.SetActive(true);
					}
					else if (effect.showAsDebuff == truein)
					{
						instance.shortName.text = "<color=#D03536>" + effect.display_name + "</color>";
						instance.showas_debuffIcon.SetActive(true);
					}
					else if (effect.isSyndrome == truein)
					{
						instance.shortName.text = "<color=#feaf35>" + effect.display_name + "</color>";
						instance.syndromeIcon.SetActive(true);
					}
					
					// The row is recorded so the next Link destroys it. Init then starts the row's
					// height adjustment, and the yield spreads row creation over frames, one row
					// per frame.
					effects.Add(instance);
					instance.Init();
					yield return null;
				}
	}

	/// <summary>
	/// GetInstance finds the first scene instance on first use and caches it, searching again only
	/// once the cached object is null or destroyed.
	/// </summary>
	private static UI_EffectLongList _instance;
	public static UI_EffectLongList GetInstance()
	{
		if (_instance == null) { _instance = (UI_EffectLongList)FindObjectOfType(typeof(UI_EffectLongList)); }
		return _instance;
	}
	
}
