/*
 * Drives one ability button in the combat UI. SetAbility binds an Ability and shows or hides its
 * cooldown counter. ActiveAbility and InactiveAbility form a pair that hands the ability to a
 * CombatTargeting and swaps the background sprite between highlight, default and disabled. Options
 * and hotswap icons also play a popup or cancel sound, and hotswap icons only toggle the
 * targeter's hotswap inspect. OnEnable restores the icon's layout, enlarged when the eye-tracking
 * combat preference is on. A spawned particle is kept as a child and destroyed when replaced or on
 * disable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AbilityIcon : MonoBehaviour
{
	public int slot;
	public Image icon;
	public Image bgIcon;
	public Ability ability;
	public CombatTargeting targeter;
	private bool doDelay;
	public Image cooldown_bg ;
	public Text cooldown_text ;
	
	public bool isOptionsIcon = false;
	public bool isHotswapIcon = false;

	public Sprite highlightSprite;
	public Sprite highlightSpriteHack;
	public Sprite defaultSprite;
	public Sprite disabledSprite;
	
	public Vector2 defaultCoordinates = new Vector2(0,0);

	public float eyexOffset = 0.5f;
	public float eyexScalar = 1.2f;
	public Transform myEyeXTooltipLoc;

	MusicPlayer mp;

	public GameObject myParticle;

	public virtual void OnEnable()
	{
		// Reset on every enable, so an enlarged layout from a previous enable never carries over;
		// the Vector2 converts with z 0.
		transform.localPosition = defaultCoordinates;
		transform.localScale = Vector3.one;

		// A missing PlayerPrefs key counts as off; only a stored 1 turns the enlarged layout on.
		if(EyeXCheck.UsingEyeTracking() && targeter && targeter.useEyeXSpacing && PlayerPrefs.HasKey("PREF_EYEX_combat") && PlayerPrefs.GetInt("PREF_EYEX_combat") == 1)
		{
			// Both axes move outward from the parent's origin by eyexOffset of their own value:
			// with defaultCoordinates (100,-50) and offset 0.5 the icon lands at (150,-75).
			transform.localPosition = new Vector3(defaultCoordinates.x + ( (defaultCoordinates.x) * eyexOffset), transform.localPosition.y, transform.localPosition.z);
			transform.localPosition = new Vector3(transform.localPosition.x, defaultCoordinates.y + ((defaultCoordinates.y) * eyexOffset), transform.localPosition.z);
        	
			transform.localScale = new Vector3(eyexScalar,eyexScalar,eyexScalar); 
        	
		}

		if(isOptionsIcon || isHotswapIcon)
			bgIcon.sprite = defaultSprite;
	}

	public virtual void SetAbility(Ability abil)
	{
		AbilityIcon instance = this;
		ability = abil;

		bgIcon.color = Color.white;

		if(CombatManager.GetInstance().GetIsHacking()  && ability != null)
		{
			// While hacking, the tint is looked up by the ability element's name as a string.
			bgIcon.color = HackingControl.GetInstance().GetHackColor(ability.GetElement().ToString());
		}
		
		ability.AbilityIcon_Enable (this);

		// The counter is shown only for a positive remaining cooldown; zero or less hides it.
		if(abil.CooldownRemaining() > 0)
			instance.ShowCooldown(abil.CooldownRemaining());
		else
			instance.HideCooldown();
	}
	public virtual void SetInactive (bool f)
	{
		if(f)
			bgIcon.sprite = disabledSprite;
		else
			bgIcon.sprite = defaultSprite;
	}

	public virtual void ActiveAbility()
	{
		bool Yup = true;

		if (!mp)
		{
			mp = MusicPlayer.GetInstance ();
		}
		
		if(isOptionsIcon == Yup || isHotswapIcon == Yup)
			mp.PlayUiSound("event:/ui/battle_attack_sub_popup");
		
		if(isHotswapIcon == Yup)
		{
			targeter.SetHotswapInspect(true);
			return;
		}
		// The targeter is told about the selection before the ability is checked, so it is
		// informed even when no ability is bound.
		targeter.SetActiveAbility(ability, this);
		if(ability)
		{
			// Highlight needs both the targeter's requirement flag and no cooldown; otherwise the
			// icon shows disabled and returns before AbilityIcon_Enter runs.
			if(targeter.useReqMet && ability.CooldownRemaining() <= 0)
			{
				if(CombatManager.GetInstance().GetIsHacking() == Yup)
					bgIcon.sprite = highlightSpriteHack;
				else
					bgIcon.sprite = highlightSprite;
			}
			else
			{
				bgIcon.sprite = disabledSprite;
		
				return;
			}
			ability.AbilityIcon_Enter (this);				
		}
	}

	void ShowCooldown(int amount)
	{
		if(cooldown_bg)
			cooldown_bg.gameObject.SetActive(true);
		if(cooldown_text)
			cooldown_text.text = amount.ToString();
	}

	void HideCooldown()
	{
		if(cooldown_bg)
			cooldown_bg.gameObject.SetActive(false);
	}

	public virtual void InactiveAbility ()
	{
		bool Yup = true;

		if (!mp)
		{
			mp = MusicPlayer.GetInstance ();
		}
		
		if(isOptionsIcon == Yup || isHotswapIcon == Yup)
			mp.PlayUiSound("event:/ui/battle_attack_sub_cancel");
		
		if(isHotswapIcon == Yup)
		{
			targeter.SetHotswapInspect(false);
			return;
		}
		targeter.ResetActiveAbility(ability);
		if(ability)
		{
			// Mirrors ActiveAbility: AbilityIcon_Exit is reached under the same condition that
			// lets ActiveAbility call AbilityIcon_Enter.
			if(targeter.useReqMet && ability.CooldownRemaining() <= 0)
				bgIcon.sprite = defaultSprite;
			else
			{
				bgIcon.sprite = disabledSprite;
				return;
			}
			
			ability.AbilityIcon_Exit(this);
		}
	}

	public virtual void OnDisable()
	{
		if(myParticle)
			UnityEngine.GameObject.Destroy(myParticle);
	}

	public virtual void SpawnParticle(GameObject particle)
	{
		if(!particle)
			Debug.Log("SpawnParticle on "+this+" - no particle defined");
		else
		{
			// Only one particle is kept per icon; the previous one is destroyed before the new one
			// is made.
			if(myParticle)
				UnityEngine.GameObject.Destroy(myParticle);

			myParticle = GameObject.Instantiate(particle, this.transform.position, Quaternion.identity);
			// After parenting, local position zero and scale one centre the effect on the icon
			// whatever the parent's scale.
			myParticle.transform.parent = this.transform;
			myParticle.transform.localScale = Vector3.one;
			myParticle.transform.localPosition = Vector3.zero;
		}
	}
}
