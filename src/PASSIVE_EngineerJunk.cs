/*
 * Tracks the character's junk, clamped between 0 and junk_max, and shows it on a shared meter
 * widget that opens at the start of this character's turn and closes when that turn ends.
 * SM_AddJunk and SM_LoseJunk change the count and push it to the meter; adding also notifies the
 * upgrade and overshield abilities. RegenJunk queues units that SM_EffectLateUpdate adds one at a
 * time, and a buff stays visible while any remain.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PASSIVE_EngineerJunk : Effect
{
	public int DEBUG_junkConstant;

	public int junk_max;

	public GameObject myMeter;

	public JunkMeterScript myMeterScript;

	public Character character;

	public int junk;

	public int junkRegenStack;

	private bool TRINKET_JunkBuddy;

	public Ability_PneumatoFist abil_pneumato;

	public Ability_RumblePack abil_rumble;

	public Ability_Railgun abil_railgun;

	public Ability_Overshield abil_overshield;

	public Ability_Upgrade abil_upgrade;

	public PASSIVE_EngineerJunk()
	{
		DEBUG_junkConstant = -1;
		junk_max = 5;
		junk = 5;
	}

	public override void Start()
	{
		if (!character)
		{
			character = gameObject.GetComponent<Character>();
		}
		Refresh();
		base.Start();
	}

	public override void SM_AbilityUse(Ability a)
	{
		if (!a)
		{
			return;
		}
		if ((bool)abil_pneumato && a != abil_pneumato)
		{
			abil_pneumato.Unused();
		}
		if ((bool)abil_rumble && a != abil_rumble)
		{
			abil_rumble.Unused();
		}
		if ((bool)abil_railgun && a != abil_railgun)
		{
			abil_railgun.Unused();
		}
		if ((bool)abil_overshield && a != abil_overshield)
		{
			abil_overshield.Unused();
		}
	}

	public override void SM_EffectLateUpdate()
	{
		if (junkRegenStack > 0)
		{
			// Each late update turns one queued unit into junk, so RegenJunk(3) gives one junk on
			// each of the next three late updates, after which Start hides the buff.
			junkRegenStack--;
			PlaySound("event:/combat/player/jigawatz_gained");
			SM_AddJunk(1);
			Start();
		}
	}

	public virtual void RegenJunk(int j)
	{
		junkRegenStack += j;
		Start();
	}

	private void Refresh()
	{
		if (junkRegenStack > 0)
		{
			showAsBuff = true;
			isHidden = false;
			display_name = "Jigawatz!";
			display_description = "Regenerating " + junkRegenStack + " Jigawatz. Generates 1 Jigawatz at the end of each turn.";
		}
		else
		{
			showAsBuff = false;
			isHidden = true;
		}
	}

	public override void Update()
	{
		// A non-negative DEBUG_junkConstant pins junk to that value every frame; the default of -1
		// turns this off.
		if (DEBUG_junkConstant > -1)
		{
			junk = DEBUG_junkConstant;
			UpdateMeter();
		}
	}

	public override void SM_Init()
	{
		junk = 5;
		myMeter = GameObject.Find("Junk_Widget");
		if (!myMeterScript)
		{
			myMeterScript = myMeter.GetComponent<JunkMeterScript>();
			myMeterScript.Init(this);
		}
		if (!character)
		{
			character = gameObject.GetComponent<Character>();
		}
		if ((bool)character)
		{
			if (character.HasItemTag("ENGINEER_JUNKBUDDY_1A"))
			{
				TRINKET_JunkBuddy = true;
			}
			else
			{
				TRINKET_JunkBuddy = false;
			}
		}
	}

	public override void SM_EndTurn()
	{
		if (!character)
		{
			character = gameObject.GetComponent<Character>();
		}
		// The meter closes when no previous active character is reported, or when that character
		// is this one.
		if (!CombatManager.GetInstance().GetPreviousActiveCharacter() || !(CombatManager.GetInstance().GetPreviousActiveCharacter() != character))
		{
			myMeterScript.Close();
		}
	}

	public virtual IEnumerator SM_StartTurn()
	{
		myMeterScript.Open();
		yield return null;
		UpdateMeter();
	}

	public override void RemoveEffect()
	{
		if ((bool)myMeterScript)
		{
			myMeterScript.Close();
		}
	}

	public virtual int GetJunk()
	{
		return junk;
	}

	public virtual void SM_AddJunk(int amount)
	{
		if ((bool)abil_upgrade)
		{
			abil_upgrade.GotJunk(amount);
		}
		if ((bool)abil_overshield)
		{
			abil_overshield.GotJunk(amount);
		}
		junk += amount;
		if (junk > junk_max)
		{
			junk = junk_max;
		}
		UpdateMeter();
	}

	public virtual void SM_LoseJunk(int amount)
	{
		// The junk-buddy trinket absorbs one loss in full and is then spent until SM_Init sets it
		// again.
		if (TRINKET_JunkBuddy)
		{
			TRINKET_JunkBuddy = false;
			return;
		}
		junk -= amount;
		if (junk < 0)
		{
			junk = 0;
		}
		UpdateMeter();
	}

	public override void UpdateMeter()
	{
		// If no meter has been set, it is fetched from JunkMeterScript.GetInstance and bound to
		// this effect before updating.
		if (!myMeterScript)
		{
			myMeterScript = JunkMeterScript.GetInstance();
			myMeter = myMeterScript.gameObject;
			myMeterScript.Init(this);
		}
		myMeterScript.UpdateJunk(junk);
	}
}
