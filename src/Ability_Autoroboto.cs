/*
 * Lets the player toggle whether Bolty picks his own actions in combat. Execute flips the
 * Autoroboto flag. Turning it on adds a display-only buff to Bolty's AI object and waits 1.5
 * seconds. It then switches on autoroboto mode on the PASSIVE_SummonBolty, sets its autoHeal to
 * rezHealth, and hands the AI the Bolty abilities that GetLinks found. Turning it off goes through
 * EndAutoroboto, as do combat start, combat end and Bolty's death. Execute dereferences
 * boltyEffect without a check, so RequirementsAreMet must have cached it first.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Tasks.Actions;
using UnityStandardAssets.ImageEffects;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class Ability_Autoroboto : Ability {
	/// <summary>
	/// Rich-text tags: _st highlights numbers, _lockStartTxt greys out ranks not yet reached,
	/// _endTxt closes either.
	/// </summary>
	private string _st = "<color=#76DC0F>";
	private string _endTxt = "</color>";
	private string _lockStartTxt = "<color=grey>";

	private int junkRez;
	/// <summary>
	/// Fraction of health used as autoHeal while active and shown as a percentage, so 0.5 shows as
	/// "50%".
	/// </summary>
	private float rezHealth;
	/// <summary>
	/// Current on/off state; Execute toggles on it and EndAutoroboto clears it.
	/// </summary>
	bool Autoroboto;
	AI_Engineer_Bolty ai;

	/// <summary>
	/// Filled lazily from the caster in RequirementsAreMet or GetTooltip, which also register this
	/// ability as its AR.
	/// </summary>
	private PASSIVE_SummonBolty boltyEffect;
	private int _junkCost;
	public int junkCount;
	public PASSIVE_EngineerJunk junkScript;
	/// <summary>
	/// Buff with no effect of its own, added so Bolty shows the mode; each Execute removes it
	/// first.
	/// </summary>
	private Effect dummyEffect;

	/// <summary>
	/// Set by GetLinks; each is null when this ability's rank is too low or the engineer has no
	/// points in that ability.
	/// </summary>
	private Ability_RocketElbow_Bolty RE;
	private Ability_GunArm_Bolty GA;
	private Ability_Grapple_Bolty GR;
	private Ability_PowerDrain_Bolty PD;

	/// <summary>
	/// Keeps ChromaLoop running; true only while Execute is in progress.
	/// </summary>
	bool isChromaing;

	public Ability_Autoroboto()
	{
		junkRez = 1;
		rezHealth = 0.5f;
		_junkCost = 2;
	}

	public override void Init()
	{
		_name = "Mr. Autoroboto";

		// Scales the weapon's TU cost in GetTuCost.
		_tuMod = 0.25f;
		_cooldown = 0;
		_abilityCanCrit = false;
		// SetLeveledStats is empty here; rank only affects GetLinks and the text.
		SetLeveledStats(PointsInvested());
	}

	public override void RefreshDisplay()
	{
		// Both states use the default sprite, so only the name shows the toggle.
		if (!Autoroboto) {
			_name = "Activate: Autoroboto";
			_iconSprite = _defaultSprite;
		} else {
			_name="Deactivate: Autoroboto";
			_iconSprite = _defaultSprite;
		}

	}

	public override void CombatStart()
	{
		// Links are fetched first so that EndAutoroboto switches off the abilities found for this
		// combat.
		GetLinks();

		EndAutoroboto();

	}

	public override void CombatOver()
	{
		EndAutoroboto();
		// Init restores "Mr. Autoroboto", then RefreshDisplay replaces it with the "Activate"
		// name, since Autoroboto is now false.
		Init();
		RefreshDisplay();
	}

	public override void BoltyDied()
	{
		EndAutoroboto();
	}


	void EndAutoroboto()
	{
		Autoroboto = false;
		// Setting autoHeal to 0 keeps the revive tied to the active mode.
		if (boltyEffect) {
			boltyEffect.SetAutoroboto(false);
			if (boltyEffect && boltyEffect.boltyEffect)
				boltyEffect.boltyEffect.autoHeal = 0;
			// Only reached when boltyEffect exists; ai may still be unset if boltyEffect was cached first.
			if (ai) ai.SetAutoroboto(false);
		} 
		// Each cached Bolty ability is switched off whether or not boltyEffect exists.
		if (RE) RE.SetAutoroboto(false);
		if (GA) GA.SetAutoroboto(false);
		if (GR) GR.SetAutoroboto(false);
		if (PD) PD.SetAutoroboto(false);
	}


	void GetLinks()
	{
		// With no Engineer in the party, the four references keep whatever values they had before.
		Character engineer = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(CharacterClass.ClassName.Engineer);

		//set parent objects for default actions we'll need to use
		if (engineer) {
			Ability[] listOfEngieAbilities = engineer.gameObject.GetComponentsInChildren<Ability> ();
		
			RE = null;
			GA = null;
			GR = null;
			PD = null;


			// Rank gating: rank 1 links RE and GA, rank 2 adds GR, rank 3 adds PD.
			if (PointsInvested () >= 1) {
				foreach (Ability ab in listOfEngieAbilities) {
					if (ab) {
						// The cast yields null for other types. The first match with points
						// invested stops the scan, and a match with zero points is cleared, so the
						// field ends null when nothing qualifies.
						RE = ab as Ability_RocketElbow_Bolty;
						if (RE) {
							if (RE.PointsInvested () > 0) {
								break;
							} else
								RE = null;
						}
					}
				}

				foreach (Ability ab in listOfEngieAbilities) {
					if (ab) {
						GA = ab as Ability_GunArm_Bolty;
						if (GA) {
							if (ab.PointsInvested () > 0) {
								break;
							} else
								GA = null;
						}
					}
				}
			}

			if (PointsInvested () >= 2) {
				foreach (Ability ab in listOfEngieAbilities) {
					if (ab) {
						GR = ab as Ability_Grapple_Bolty;
						if (GR) {
							if (ab.PointsInvested () > 0) {
								break;
							} else
								GR = null;
						}
					}
				}
			}

			if (PointsInvested () >= 3) {
				foreach (Ability ab in listOfEngieAbilities) {
					if (ab) {
						PD = ab as Ability_PowerDrain_Bolty;
						if (PD) {
							if (ab.PointsInvested () > 0) {
								break;
							} else
								PD = null;
						}
					}
				}
			}
		}
	}

	public override void SetLeveledStats(int points)
	{
	}

	public override string GetDescriptiveText()
	{
		string txt= string.Empty;

		txt+= "Allow Bolty to choose his own actions in combat. Activate again to switch off.\n\n";
		txt += "While active, Bolty has access to unlocked abilities from this tree, they do not need to be equipped and cost 0 " + jigaWord + " when used by Bolty.\n\n";

		if (PointsInvested () >= 1)
			txt += "- Bolty can use Rocket Elbow and Strafe.\n";
		else
			txt += _lockStartTxt + "Rank 1 : Bolty can use Rocket Elbow and Strafe.\n" + _endTxt;

		if (PointsInvested () >= 2)
			txt += "- Bolty can use Shotblocker.\n";
		else
			txt += _lockStartTxt + "Rank 2 : Bolty can use Shotblocker.\n" + _endTxt;

		if (PointsInvested () >= 3) {
			txt += "- Bolty can use Power Drain and once per battle, ";
			// rezHealth 0.5 becomes Mathf.Round(50), so the text reads "50%".
			txt += "if killed, attempt to use 1 " + jigaWord + " to revive with " + _st + (Mathf.Round (rezHealth * 100)) + "%" + _endTxt + " health.";
		} else {
			txt += _lockStartTxt + "Rank 3 :  Bolty can use Power Drain and once per battle, " + "if killed, use 1 " + jigaWord + " to revive with " + Mathf.Round (rezHealth * 100) + "% health." + _endTxt;
		}

		return txt;
	}


	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	/// <summary>
	/// Only ranks 1 and 2 get next-rank text; any other rank returns an empty string.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string txt = string.Empty;
			
		if (PointsInvested () == 1) 
			txt += "\n" + _rankTwoText + _st + "Bolty can use Shotblocker." + _endTxt;

		if (PointsInvested () == 2) 
			txt += "\n" + _rankThreeText + _st + "Bolty can use Power Drain and once per battle, if killed, use 1 " + jigaWord + " to revive with " + Mathf.Round(rezHealth*100) + "% health." + _endTxt;
		
		return txt;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
	
		// Refreshed on every check so the name matches the current toggle state.
		RefreshDisplay();

		if (!junkScript)
			junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();

		// Cached on first use; GetComponent may return null here, which the null check below handles.
		if (!boltyEffect) {
			boltyEffect = caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
			if (boltyEffect) {
				boltyEffect.AR = this;
				ai = boltyEffect.GetBoltyAi();
			}
			
		}

		if (boltyEffect) {
			// Fails when the caster has no PASSIVE_SummonBolty or its BoltyCheck reports Bolty is
			// not available.
			if (!boltyEffect.BoltyCheck ()) {
				return false;
			}
		} else
			return false;

		return true;
	}

	public override int GetTuCost()
	{
		// Weapon cost is divided by 5, scaled by _tuMod, rounded, multiplied back by 5, then the
		// caster modifier is added. For example, TUCost 40 gives 8 × 0.25 = 2, so 10 plus the
		// modifier, with a floor of 5.
		int tuCost  = (int) (Mathf.Round ((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5) 
			tuCost = 5;

		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tu = -1;

		tu = GetTuCost();

		// Caches and registers boltyEffect like RequirementsAreMet, but does not fetch ai.
		if (!boltyEffect) {
			boltyEffect = _caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
			if (boltyEffect)
				boltyEffect.AR = this;
		}

		tooltip.text_TU.text = tu.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltipCreated = tooltip;

		tooltip.text_special.text = "Allow Bolty to choose his own actions.\n";
		tooltip.text_special.text += "Abilites cost 0 " + jigaWord + " when used by Bolty.\n";
		tooltip.text_special.text += "Activate again to switch off.";

		if (!BoltyCheck ())
			AbilityFail ("Requires Bolty active");

		return tu;
	}

	public override bool BoltyCheck()
	{
		// Returns false until boltyEffect has been cached.
		return boltyEffect? boltyEffect.BoltyCheck () : false;
	}

	IEnumerator ChromaLoop()
	{
		// Applies the chroma effect every 0.03 seconds until Execute clears the flag.
		while (isChromaing) {
			DoChromaEffect();
			yield return new WaitForSeconds(0.03f);
		}
	}

	public override IEnumerator Execute()
	{
		isChromaing =  true;
		StartCoroutine(ChromaLoop());

		// Clearing the old buff stops toggles from stacking it; when deactivating, it is simply
		// removed.
		if (dummyEffect)
			dummyEffect.RemoveEffect();

		if (!Autoroboto) {
			Autoroboto = true;
			CreateMessage ("Bolty has become self-aware!", 2);
			PlaySound ("event:/abilities/engineer/bolty_autoroboto");

			// The buff is added at once, while the real mode change waits for the 1.5-second delay
			// below.
			if (boltyEffect.GetBoltyAi()) {
				dummyEffect = boltyEffect.GetBoltyAi().gameObject.AddComponent<Effect>();
				dummyEffect.display_name = "Mr. Autoroboto";
				dummyEffect.display_description = "Bolty has become self-aware and will choose his abilities";
				dummyEffect.showAsBuff = true;
				dummyEffect.isPersistent = true;
			}

			yield return new WaitForSeconds(1.5f);

			if (boltyEffect) {
				boltyEffect.SetAutoroboto (true);
				if (boltyEffect.boltyEffect)
					boltyEffect.boltyEffect.autoHeal = rezHealth;
				// ai is re-read from boltyEffect, then given the links from GetLinks, any of which
				// may be null.
				ai = boltyEffect.GetBoltyAi ();
				ai.SetAutoroboto (true);

				ai.RE = RE;
				ai.GA = GA;
				ai.GR = GR;
				ai.PD = PD;
			}
			if (RE) RE.SetAutoroboto (true);
			if (GA) GA.SetAutoroboto (true);
			if (GR) GR.SetAutoroboto (true);
			if (PD) PD.SetAutoroboto (true);

		} else {
			CreateMessage ("Autoroboto deactivated!", 2);
			PlaySound ("event:/abilities/engineer/bolty_deploy");
			yield return new WaitForSeconds(1.5f);
			EndAutoroboto ();

		}
		// Both branches end here, stopping the chroma loop before completing.
		isChromaing = false;
		Complete(0.1f);
	}
}
