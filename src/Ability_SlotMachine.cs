/*
 * Runs a three-reel slot machine attack that charges player credits, rolls symbols, and turns
 * matches into elemental damage and status effects. GetTooltip prices the move and, from rank 2,
 * stores the target's left and right neighbours. Execute later spends the credits, raises the
 * price, spawns the machine prefab, spins and resolves the reels, and hands the final faces to
 * AoeAttack. AoeAttack picks the damage element and combo title, then strikes the stored targets,
 * or on a triple every live entry in _targets. ComboEffectOn reads the shared comboTitle and
 * isSuperCombo fields to add burn, TU cost, damage-caused or vulnerability effects.
 */
using UnityEngine; 
using System.Collections; 
using Boo.Lang; 
[System.Serializable()]
public class Ability_SlotMachine
	: Ability
{
	/// <summary>
	/// Credit price of the next use. Execute raises it by costGrow after paying, so with the
	/// defaults successive uses cost 2, 3, 4 and so on, until CombatStart or CombatEnd sets it back
	/// to 2.
	/// </summary>
	private int credCost = 2;
	private int costGrow = 1;
	/// <summary>
	/// Set by GetTooltip and CalculateSecondaryTargets. AoeAttack checks the centre against reel
	/// 2's face, the left against reel 1's and the right against reel 3's.
	/// </summary>
	private Character target_center;
	private Character target_left;
	private Character target_right;
	private float fir = 0.2f;
	/// <summary>
	/// Magnitude given to the Ice Combo TU cost effect; a triple multiplies it by combo, so 75
	/// becomes 150.
	/// </summary>
	private int ice = 75;
	/// <summary>
	/// Value given to the Poison Combo damage-caused effect: -0.25 on a pair, or -0.5 on a triple.
	/// </summary>
	private float pos = -0.25f;
	/// <summary>
	/// Vulnerability for Death Combo. ApplyDeath always multiplies it by combo, giving 0.3 with the
	/// defaults.
	/// </summary>
	private float dea = 0.15f;
	private ElementType dmgType = ElementType.Physical;
	/// <summary>
	/// Added on top of a hit in a super combo as damage += damage * combo, so 2 makes a hit three
	/// times its base. megaCombo does the same for the extra jackpot pass.
	/// </summary>
	private float combo = 2f;
	private float megaCombo = 2f;
	/// <summary>
	/// Upper bound of the random damage multiplier; SetLeveledStats sets it together with _dmgMod.
	/// </summary>
	private float _dmgModMax;
	private int jackpotCreds = 100;
	/// <summary>
	/// Reel faces: 0 to 3 are the four colours, and 4 is the star, which can only be rolled at rank
	/// 3.
	/// </summary>
	private int slot01 = 0;
	private int slot02 = 0;
	private int slot03 = 0;
	private GameObject sm;
	public GameObject p_slotMachine;
	private Animator smAnim;
	private Animator reelAnim_01;
	private Animator reelAnim_02;
	private Animator reelAnim_03;
	public GameObject p_firAttack;
	public GameObject p_iceAttack;
	public GameObject p_deaAttack;
	public GameObject p_posAttack;
	public GameObject p_staAttack;
	public GameObject p_deathEffect;
	public GameObject p_poisonEffect;
	public GameObject p_star;
	public GameObject p_creds;
	private string comboTitle = string.Empty;
	private bool isSuperCombo;
	/// <summary>
	/// When x is above -1, Execute replaces all three rolls with x, y and z, each rounded and
	/// clamped. The default of -1 leaves the rolls random.
	/// </summary>
	public Vector3 DEBUG_ALWAYS = new Vector3(-1, -1, -1);
	private bool isChromaing;
	public override  void Init()
	{
		_name = "Slot Machine";
		_tuMod = 0.5f;
		_cooldown = 3;
		_duration = 5;
		_useReqMetText = ("Requires " + credCost) + " Credits";
		_abilityCanMiss = false;
		SetLeveledStats(PointsInvested());
	}
	public override  void CombatStart()
	{
		dmgType = ElementType.Physical;
		credCost = 2;
	}
	public virtual  void CombatEnd()
	{
		dmgType = ElementType.Physical;
		credCost = 2;
	}
	/// <summary>
	/// Ranks 0 and 1 share the lowest range. A points value outside 0 to 3 matches no case and
	/// keeps whatever _dmgMod and _dmgModMax already held.
	/// </summary>
	public override  void SetLeveledStats(int points)
	{
		int rank = points;
		switch (rank)
		{
			case 0:
			case 1:
			{
				_dmgMod = 1f;
				_dmgModMax = 1.5f;
			}
			break;
			case 2:
			{
				_dmgMod = 1.5f;
				_dmgModMax = 2f;
			}
			break;
			case 3:
			{
				_dmgMod = 2f;
				_dmgModMax = 3f;
			}
			break;
		}
	}
	public override  string GetDescriptiveText()
	{
		string t = string.Empty;
		t += "Pay " + credCost + " " + credsWord + " to play the slots, ";
		// The range shown is the multiplier range AoeAttack draws from; for example, rank 3 shows
		// 200 - 300%.
		t += "dealing " + lC + Mathf.Round(_dmgMod * 100) + " - " + Mathf.Round(_dmgModMax * 100) + "%" + lCe + " weapon damage";
		if (PointsInvested() >= 2)
		{
			t += " to up to 3 targets";
		}
		t += ". Get a combo ";
		if (PointsInvested() >= 3)
		{
			t += "or jackpot ";
		}
		t += "for a bonus effect!";
		t += "\n\n" + "Cost increases by " + costGrow + " " + credWord + " with each use.";
		return t;
	}
	public override  string GetMenuText()
	{
		string t = GetDescriptiveText();
		// Previews of the rank 2 and rank 3 upgrades are added only for ranks not yet reached.
		if (PointsInvested() < 1)
		{
			t += "\n" + _rankTwoTextPreview + lG + "Slot Machine also hits targets adjacent to the primary target." + lCe;
		}
		if (PointsInvested() < 2)
		{
			t += "\n" + _rankThreeTextPreview + lG + "Unlock star slots and Slot Machine can hit a jackpot." + lCe;
		}
		return t;
	}
	public override  string GetMenuText_NextLevel()
	{
		string t = string.Empty;
		t += ("Deals " + lC + Mathf.Round(_dmgMod * 100) + " - " + Mathf.Round(_dmgModMax * 100) + "%" + lCe + " weapon damage to each target.");
		// Only the text for the very next rank is appended.
		if (PointsInvested() == 1)
		{
			t += "\n" + _rankTwoText + lC + "Slot Machine also hits targets adjacent to the primary target." + lCe;
		}
		if (PointsInvested() == 2)
		{
			t += "\n" + _rankThreeText + lC + "Unlock star slots and Slot Machine can hit a jackpot." + lCe;
		}
		return t;
	}
	public override  int GetTuCost()
	{
		// Scales the weapon's TU cost by _tuMod, rounds to a multiple of 5, then adds
		// _casterTuMod. For example, TUCost 40 with _tuMod 0.5 gives 8 * 0.5 = 4, times 5 is 20,
		// plus the caster modifier. The result is never below 5.
		int cost = ((int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod));
		if (cost < 5)
		{
			cost = 5;
		}
		return cost;
	}
	public override  int GetTooltip(FloatingTooltipController tooltip)
	{
		int cost = -1;
		cost = GetTuCost();
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// Pairs the weapon minimum with the lowest multiplier and the maximum with the highest.
		// The shown range therefore spans every damage AoeAttack can roll on a hit without a
		// triple.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgModMax;
		dmgMin += (dmgMin * _casterDmgMod);
		dmgMax += (dmgMax * _casterDmgMod);
		hC = GetHitChance();
		string _hitString1 = GetHitString(hC);
		tooltip.text_TU.text = (System.Convert.ToString(cost) + " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = (System.Convert.ToString(Mathf.Round(dmgMin)) + " - " + System.Convert.ToString(Mathf.Round(dmgMax)));
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		tooltip.text_hit.text = _hitString1;
		string _newValue = string.Empty;
		_newValue += "Get a combo ";
		if (PointsInvested() >= 3)
		{
			_newValue += "or jackpot ";
		}
		_newValue += "for a bonus effect!\n";
		_newValue += "Cost increases by " + costGrow + " credit with each use.";
		tooltip.text_special.text = _newValue;
		tooltip.ShowCoinCost(credCost);
		tooltipCreated = tooltip;
		// With too few credits the ability is flagged as failed using _useReqMetText, but the cost
		// is still returned.
		if (Storyteller.GetPlayerCredits() < credCost)
		{
			AbilityFail(_useReqMetText);
		}
		// Targets are picked here, not in Execute: AoeAttack later uses target_center, target_left
		// and target_right exactly as this call leaves them. Below rank 2, only the primary target
		// is marked.
		if (PointsInvested() >= 2)
		{
			CalculateSecondaryTargets();
		}
		else
		{
			CombatTargetingScript.CreateElipse(_target, true);
			target_center = _target;
		}
		return cost;
	}
	private  void DoAnimParticleOn(GameObject a, GameObject p)
	{
		// Unity objects test false when missing or destroyed, so nothing spawns unless the prefab,
		// the anchor and the machine all exist. Parenting to the machine means the particle is
		// removed when Execute destroys it.
		if (p && a && sm)
		{
			GameObject g = MonoBehaviour.Instantiate(p);
			g.transform.parent = sm.transform;
			g.transform.localScale = Vector3.one;
			g.transform.position = a.transform.position;
		}
	}
	/// <summary>
	/// Only the credit balance is checked; the caster and target are ignored.
	/// </summary>
	public override  bool RequirementsAreMet(Character caster, Character target)
	{
		int c = Storyteller.GetPlayerCredits();
		if (c < credCost)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	/// <summary>
	/// Fires chroma effect 0 every 0.03 seconds until Execute clears isChromaing; the loop then
	/// ends at its next check.
	/// </summary>
	private  IEnumerator ChromaLoop()
	{
		while (isChromaing)
		{
			DoChromaEffect(0);
			yield return new WaitForSeconds(0.03f);
		};
	}
	/// <summary>
	/// Credits are taken and credCost grows before any wait, so the next tooltip already shows the
	/// higher price. The reels start half a second apart, and each PlaySlotAnim plays its stop
	/// sound one second after it starts.
	/// </summary>
	public override  IEnumerator Execute()
	{
		isChromaing = true;
		StartCoroutine(ChromaLoop());
		PlaySound("event:/abilities/smuggler/slots_onset");
		FMOD.Studio.EventInstance loop = PlaySound("event:/abilities/smuggler/slots_reel_loop");
		// AnteUp, if the caster has that component, is told the price actually paid, before the
		// price rises.
		Storyteller.AlterPlayerCredits(-credCost);
		PASSIVE_AnteUp f = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
		if (f)
		{
			f.AnteUp(credCost, this);
		}
		credCost += costGrow;
		isSuperCombo = false;
		sm = (MonoBehaviour.Instantiate(p_slotMachine));
		sm.name = "SlotMachine";
		smAnim = sm.transform.Find("bg").gameObject.GetComponent<Animator>();
		reelAnim_01 = sm.transform.Find("bg/SlotMachine_Reels/Reel_01").gameObject.GetComponent<Animator>();
		reelAnim_02 = sm.transform.Find("bg/SlotMachine_Reels/Reel_02").gameObject.GetComponent<Animator>();
		reelAnim_03 = sm.transform.Find("bg/SlotMachine_Reels/Reel_03").gameObject.GetComponent<Animator>();
		Camera cam = CombatManagerScript.BattleUi;
		sm.GetComponent<Canvas>().worldCamera = cam;
		RectTransform cRect = sm.GetComponent<RectTransform>();
		GameObject particle = null;
		int randomCap = 0;
		// Random.Range with ints excludes the upper bound, so the faces are 0 to 3, or 0 to 4 with
		// the star at rank 3.
		if (PointsInvested() >= 3)
		{
			randomCap = 1;
		}
		slot01 = UnityEngine.Random.Range(0, 4 + randomCap);
		slot02 = UnityEngine.Random.Range(0, 4 + randomCap);
		slot03 = UnityEngine.Random.Range(0, 4 + randomCap);
		// Only x decides whether the override applies; y and z are then clamped to 0 through 4 +
		// randomCap as they are.
		if (!(DEBUG_ALWAYS.x <= -1))
		{
			slot01 = (int)Mathf.Round(Mathf.Clamp(DEBUG_ALWAYS.x, 0, 4 + randomCap));
			slot02 = (int)Mathf.Round(Mathf.Clamp(DEBUG_ALWAYS.y, 0, 4 + randomCap));
			slot03 = (int)Mathf.Round(Mathf.Clamp(DEBUG_ALWAYS.z, 0, 4 + randomCap));
		}
		yield return new WaitForSeconds(1);
		StartCoroutine(PlaySlotAnim(reelAnim_01, slot01));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(PlaySlotAnim(reelAnim_02, slot02));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(PlaySlotAnim(reelAnim_03, slot03));
		yield return new WaitForSeconds(0.5f);
		if (loop != null) loop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		// Star resolution: a star on an outer reel copies the middle symbol, which guarantees at
		// least a pair with the middle. A star in the middle copies one outer reel at random, or
		// the non-star one when the other outer reel is a star too, unless both outer reels are
		// also stars, which keeps the three stars for the jackpot.
		if (slot02 != 4)
		{
			if (slot01 == 4)
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_star);
				yield return new WaitForSeconds(1);
				slot01 = slot02;
				StartCoroutine(PlaySlotAnim(reelAnim_01, slot01));
				yield return new WaitForSeconds(0.5f);
			}
			if (slot03 == 4)
			{
				DoAnimParticleOn(reelAnim_03.gameObject, p_star);
				yield return new WaitForSeconds(1);
				slot03 = slot02;
				StartCoroutine(PlaySlotAnim(reelAnim_03, slot03));
				yield return new WaitForSeconds(0.5f);
			}
		}
		else
		{
			if (slot01 == 4 && slot03 == 4)
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_star);
				DoAnimParticleOn(reelAnim_02.gameObject, p_star);
				DoAnimParticleOn(reelAnim_03.gameObject, p_star);
				yield return new WaitForSeconds(1);
			}
			else
			{
				DoAnimParticleOn(reelAnim_02.gameObject, p_star);
				yield return new WaitForSeconds(1);
				// Random.Range(0, 100) yields 0 to 99, so <= 50 covers 51 of the 100 values.
				// Example: reels (4, 4, 2) fail both tests and copy the right reel, giving (4, 2,
				// 2), and the left star stays a star.
				if ((UnityEngine.Random.Range(0, 100) <= 50 && slot01 != 4) || slot03 == 4)
				{
					slot02 = slot01;
					StartCoroutine(PlaySlotAnim(reelAnim_02, slot02));
					yield return new WaitForSeconds(0.5f);
				}
				else
				{
					slot02 = slot03;
					StartCoroutine(PlaySlotAnim(reelAnim_02, slot02));
					yield return new WaitForSeconds(0.5f);
				}
			}
		}
		// Chroma stops before the attack. The Vector3 carries the faces as floats for AoeAttack's
		// comparisons.
		isChromaing = false;
		Vector3 finalSlots = new Vector3(slot01 * 1, slot02 * 1, slot03 * 1);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(AoeAttack(finalSlots));
		yield return new WaitForSeconds(2);
		// The machine is dismissed 2 seconds after AoeAttack starts, not when it finishes.
		// AoeAttack keeps running, and its jackpot pass waits 0.2 seconds per target.
		smAnim.Play("Smuggler_SlotMachine_Dismiss");
		PlaySound("event:/abilities/smuggler/slots_finish");
		yield return new WaitForSeconds(0.2f);
		MonoBehaviour.Destroy(sm);
		Complete(0.1f);
	}
	/// <summary>
	/// Plays the reel animation for face i (0 red, 1 blue, 2 green, 3 purple, 4 star). Any other
	/// value plays no animation but still gets the stop sound a second later; a star also adds its
	/// own cue.
	/// </summary>
	private  IEnumerator PlaySlotAnim(Animator s, int i)
	{
		bool specialStar = false;
		int reel = i;
		switch (reel)
		{
			case 0:
			{
				s.Play("Smuggler_SlotMachine_Reel_Red");
			}
			break;
			case 1:
			{
				s.Play("Smuggler_SlotMachine_Reel_Blue");
			}
			break;
			case 2:
			{
				s.Play("Smuggler_SlotMachine_Reel_Green");
			}
			break;
			case 3:
			{
				s.Play("Smuggler_SlotMachine_Reel_Purple");
			}
			break;
			case 4:
			{
				s.Play("Smuggler_SlotMachine_Reel_Star");
				specialStar = true;
			}
			break;
		}
		yield return new WaitForSeconds(1);
		if (specialStar)
		{
			PlaySound("event:/abilities/smuggler/slots_2ndchance");
		}
		PlaySound("event:/abilities/smuggler/slots_reel_stop");
	}
	/// <summary>
	/// Clears the old markers, then picks neighbours by the primary target's slot id: ids 0 to 2
	/// get both sides, 3 gets only a left and 4 only a right. Both sides are nulled first, so a
	/// neighbour from an earlier target never carries over.
	/// </summary>
	private  void CalculateSecondaryTargets()
	{
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		int targetId = _target.GetSlotId();
		target_center = _target;
		target_left = null;
		target_right = null;
		int slotId = targetId;
		switch (slotId)
		{
			case 0:
			{
				CombatTargetingScript.CreateElipse(m1, false);
				target_right = m1;
				CombatTargetingScript.CreateElipse(m2, false);
				target_left = m2;
			}
			break;
			case 1:
			{
				CombatTargetingScript.CreateElipse(m3, false);
				target_right = m3;
				CombatTargetingScript.CreateElipse(m0, false);
				target_left = m0;
			}
			break;
			case 2:
			{
				CombatTargetingScript.CreateElipse(m0, false);
				target_right = m0;
				CombatTargetingScript.CreateElipse(m4, false);
				target_left = m4;
			}
			break;
			case 3:
			{
				CombatTargetingScript.CreateElipse(m1, false);
				target_left = m1;
			}
			break;
			case 4:
			{
				CombatTargetingScript.CreateElipse(m2, false);
				target_right = m2;
			}
			break;
		}
		CombatTargetingScript.CreateElipse(_target, true);
	}
	/// <summary>
	/// Decides the combo from the final faces, then applies damage. Triples are checked first, then
	/// pairs as left with middle, left with right, and finally middle with right. Example: (2, 3,
	/// 3) enters the x = 2 branch without a match, so the last block finds y = z = 3 and picks
	/// DEATH.
	/// </summary>
	private  IEnumerator AoeAttack(Vector3 f)
	{
		bool _isAlive = true;
		DoScreenShake(0.03f, 1);
		comboTitle = string.Empty;
		bool comboFound = false;
		if (f.x == f.y || f.y == f.z || f.z == f.x)
		{
			DoChromaEffect(1);
			Vector3 slots = f;
			if (slots == new Vector3(0, 0, 0))
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_firAttack);
				DoAnimParticleOn(reelAnim_02.gameObject, p_firAttack);
				DoAnimParticleOn(reelAnim_03.gameObject, p_firAttack);
				comboTitle = "FIRE_SUPER";
				dmgType = ElementType.Fire;
				comboFound = true;
				isSuperCombo = true;
				PlaySound("event:/abilities/smuggler/slots_match3");
			}
			else if (slots == new Vector3(1, 1, 1))
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_iceAttack);
				DoAnimParticleOn(reelAnim_02.gameObject, p_iceAttack);
				DoAnimParticleOn(reelAnim_03.gameObject, p_iceAttack);
				comboTitle = "ICE_SUPER";
				dmgType = ElementType.Nanite;
				comboFound = true;
				isSuperCombo = true;
				PlaySound("event:/abilities/smuggler/slots_match3");
			}
			else if (slots == new Vector3(2, 2, 2))
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_posAttack);
				DoAnimParticleOn(reelAnim_02.gameObject, p_posAttack);
				DoAnimParticleOn(reelAnim_03.gameObject, p_posAttack);
				comboTitle = "POISON_SUPER";
				dmgType = ElementType.Chemical;
				comboFound = true;
				isSuperCombo = true;
				PlaySound("event:/abilities/smuggler/slots_match3");
			}
			else if (slots == new Vector3(3, 3, 3))
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_deaAttack);
				DoAnimParticleOn(reelAnim_02.gameObject, p_deaAttack);
				DoAnimParticleOn(reelAnim_03.gameObject, p_deaAttack);
				comboTitle = "DEATH_SUPER";
				dmgType = ElementType.Void;
				comboFound = true;
				isSuperCombo = true;
				PlaySound("event:/abilities/smuggler/slots_match3");
			}
			else if (slots == new Vector3(4, 4, 4))
			{
				DoAnimParticleOn(reelAnim_01.gameObject, p_star);
				DoAnimParticleOn(reelAnim_02.gameObject, p_star);
				DoAnimParticleOn(reelAnim_03.gameObject, p_star);
				comboTitle = "JACKPOT";
				dmgType = ElementType.Meta;
				comboFound = true;
				isSuperCombo = true;
				PlaySound("event:/abilities/smuggler/slots_jackpot");
			}
			// After star resolution, a leftover pair here can only be of faces 0-3, because a pair
			// of stars is always resolved unless all three are stars.
			if (!comboFound)
			{
				if (f.x == 0)
				{
					if (f.y == 0)
					{
						DoAnimParticleOn(reelAnim_01.gameObject, p_firAttack);
						DoAnimParticleOn(reelAnim_02.gameObject, p_firAttack);
						comboTitle = "FIRE";
						dmgType = ElementType.Fire;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
					else
					{
						if (f.z == 0)
						{
							DoAnimParticleOn(reelAnim_01.gameObject, p_firAttack);
							DoAnimParticleOn(reelAnim_03.gameObject, p_firAttack);
							comboTitle = "FIRE";
							dmgType = ElementType.Fire;
							comboFound = true;
							PlaySound("event:/abilities/smuggler/slots_match2");
						}
					}
				}
				else if (f.x == 1)
				{
					if (f.y == 1)
					{
						DoAnimParticleOn(reelAnim_01.gameObject, p_iceAttack);
						DoAnimParticleOn(reelAnim_02.gameObject, p_iceAttack);
						comboTitle = "ICE";
						dmgType = ElementType.Nanite;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
					else
					{
						if (f.z == 1)
						{
							DoAnimParticleOn(reelAnim_01.gameObject, p_iceAttack);
							DoAnimParticleOn(reelAnim_03.gameObject, p_iceAttack);
							comboTitle = "ICE";
							dmgType = ElementType.Nanite;
							comboFound = true;
							PlaySound("event:/abilities/smuggler/slots_match2");
						}
					}
				}
				else if (f.x == 2)
				{
					if (f.y == 2)
					{
						DoAnimParticleOn(reelAnim_01.gameObject, p_posAttack);
						DoAnimParticleOn(reelAnim_02.gameObject, p_posAttack);
						comboTitle = "POISON";
						dmgType = ElementType.Chemical;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
					else
					{
						if (f.z == 2)
						{
							DoAnimParticleOn(reelAnim_01.gameObject, p_posAttack);
							DoAnimParticleOn(reelAnim_03.gameObject, p_posAttack);
							comboTitle = "POISON";
							dmgType = ElementType.Chemical;
							comboFound = true;
							PlaySound("event:/abilities/smuggler/slots_match2");
						}
					}
				}
				else
				{
					if (f.x == 3)
					{
						if (f.y == 3)
						{
							DoAnimParticleOn(reelAnim_01.gameObject, p_deaAttack);
							DoAnimParticleOn(reelAnim_02.gameObject, p_deaAttack);
							comboTitle = "DEATH";
							dmgType = ElementType.Void;
							comboFound = true;
							PlaySound("event:/abilities/smuggler/slots_match2");
						}
						else
						{
							if (f.z == 3)
							{
								DoAnimParticleOn(reelAnim_01.gameObject, p_deaAttack);
								DoAnimParticleOn(reelAnim_03.gameObject, p_deaAttack);
								comboTitle = "DEATH";
								dmgType = ElementType.Void;
								comboFound = true;
								PlaySound("event:/abilities/smuggler/slots_match2");
							}
						}
					}
				}
				if (!comboFound)
				{
					if (f.y == 0 && f.z == 0)
					{
						DoAnimParticleOn(reelAnim_02.gameObject, p_firAttack);
						DoAnimParticleOn(reelAnim_03.gameObject, p_firAttack);
						comboTitle = "FIRE";
						dmgType = ElementType.Fire;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
					else if (f.y == 1 && f.z == 1)
					{
						DoAnimParticleOn(reelAnim_02.gameObject, p_iceAttack);
						DoAnimParticleOn(reelAnim_03.gameObject, p_iceAttack);
						comboTitle = "ICE";
						dmgType = ElementType.Nanite;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
					else if (f.y == 2 && f.z == 2)
					{
						DoAnimParticleOn(reelAnim_02.gameObject, p_posAttack);
						DoAnimParticleOn(reelAnim_03.gameObject, p_posAttack);
						comboTitle = "POISON";
						dmgType = ElementType.Chemical;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
					else if (f.y == 3 && f.z == 3)
					{
						DoAnimParticleOn(reelAnim_02.gameObject, p_deaAttack);
						DoAnimParticleOn(reelAnim_03.gameObject, p_deaAttack);
						comboTitle = "DEATH";
						dmgType = ElementType.Void;
						comboFound = true;
						PlaySound("event:/abilities/smuggler/slots_match2");
					}
				}
			}
		};
		// With no pair at all, comboTitle stays empty, so the hits deal Energy damage and
		// ComboEffectOn adds nothing.
		if (!comboFound)
		{
			PlaySound("event:/abilities/smuggler/slots_minor");
			dmgType = ElementType.Energy;
		}
		yield return new WaitForSeconds(1);
		int target_center_id = _target.GetSlotId();
		target_center = _target;
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		float damage = default(float);
		// Below rank 2, the neighbours are dropped even if an earlier call set them.
		if (PointsInvested() < 2)
		{
			target_right = null;
			target_left = null;
		}
		// For pairs and misses, dead neighbours are skipped and each live target rolls its own
		// damage. Example: weapon 10-20 at rank 3 rolls 15, times a multiplier of 2.5 is 37.5, and
		// a 0.2 caster modifier brings it to 45.
		if (!isSuperCombo)
		{
			if (target_right != null)
			{
				if (!target_right.GetIsAlive())
				{
					target_right = null;
				}
			}
			if (target_left != null)
			{
				if (!target_left.GetIsAlive())
				{
					target_left = null;
				}
			}
			damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= UnityEngine.Random.Range(_dmgMod, _dmgModMax);
			damage += (damage * _casterDmgMod);
			// Each effect is checked against that target's own reel, and it is applied before the
			// damage. With faces (0, 0, 2) and FIRE, the centre and left burn but the right does
			// not.
			ComboEffectOn(target_center, slot02, damage);
			InflictDamage(target_center, _caster, damage, true, true, true, dmgType);
			if (target_left != null)
			{
				damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage *= UnityEngine.Random.Range(_dmgMod, _dmgModMax);
				damage += (damage * _casterDmgMod);
				ComboEffectOn(target_left, slot01, damage);
				InflictDamage(target_left, _caster, damage, true, true, true, dmgType);
			}
			if (target_right != null)
			{
				damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage *= UnityEngine.Random.Range(_dmgMod, _dmgModMax);
				damage += (damage * _casterDmgMod);
				ComboEffectOn(target_right, slot03, damage);
				InflictDamage(target_right, _caster, damage, true, true, true, dmgType);
			}
		}
		else
		{
			// Triples ignore the stored neighbours and strike each live entry of _targets instead.
			TargetAllMobs(false);
			// A jackpot adds jackpotCreds to the inventory and makes an extra pass using
			// megaCombo, 0.2 seconds per target, before the regular combo pass below. JACKPOT
			// matches no case in ComboEffectOn, so it adds no status effect.
			if (comboTitle == "JACKPOT")
			{
				DoShout();
				GameObject g = MonoBehaviour.Instantiate(p_creds, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
				g.GetComponentInChildren<ParticleSystem>().emissionRate = jackpotCreds;
				Game.GetPlayerInfo().Inventory.AdjustCredits(jackpotCreds);
				g.SetActive(true);
				foreach (Character n in _targets)
				{
					if (((bool)n))
					{
						if (n.GetIsAlive() == _isAlive)
						{
							damage = UnityEngine.Random.Range(dmgMin, dmgMax);
							damage *= UnityEngine.Random.Range(_dmgMod, _dmgModMax);
							damage += (damage * megaCombo);
							damage += (damage * _casterDmgMod);
							InflictDamage(n, _caster, damage, true, true, true, dmgType);
							yield return new WaitForSeconds(0.2f);
						}
					}
				}
			}
			foreach (Character m in _targets)
			{
				if (((bool)m))
				{
					if (m.GetIsAlive() == _isAlive)
					{
						damage = UnityEngine.Random.Range(dmgMin, dmgMax);
						damage *= UnityEngine.Random.Range(_dmgMod, _dmgModMax);
						// With combo 2, a rolled 10 becomes 30 before the caster modifier. On a
						// triple, slot02 equals every face.
						damage += (damage * combo);
						damage += (damage * _casterDmgMod);
						ComboEffectOn(m, slot02, damage);
						InflictDamage(m, _caster, damage, true, true, true, dmgType);
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns early when there is no combo, the target is missing or the target is dead. Pair
	/// titles apply only when id, the face on that target's reel, matches the pair; super titles
	/// apply to every target passed in.
	/// </summary>
	private  void ComboEffectOn(Character t, int id, float dmg)
	{
		if (comboTitle == string.Empty)
		{
			return;
		}
		if (!((bool)t))
		{
			return;
		}
		bool alive = t.GetIsAlive();
		if (!alive)
		{
			return;
		}
		string title = comboTitle;
		switch (title)
		{
			case "FIRE":
			{
				if (id == 0)
				{
					ApplyBurner(t, dmg);
				}
			}
			break;
			case "FIRE_SUPER":
			{
				ApplyBurner(t, dmg);
			}
			break;
			case "ICE":
			{
				if (id == 1)
				{
					ApplyFreeze(t);
				}
			}
			break;
			case "ICE_SUPER":
			{
				ApplyFreeze(t);
			}
			break;
			case "POISON":
			{
				if (id == 2)
				{
					ApplyPoison(t);
				}
			}
			break;
			case "POISON_SUPER":
			{
				ApplyPoison(t);
			}
			break;
			case "DEATH":
			{
				if (id == 3)
				{
					ApplyDeath(t);
				}
			}
			break;
			case "DEATH_SUPER":
			{
				ApplyDeath(t);
			}
			break;
		}
	}
	private  void ApplyBurner(Character t, float d)
	{
		t.DoFlinch();
		EFFECT_Burn b = null;
		if (isSuperCombo)
		{
			// Passes half the hit divided by burnDmgDuration, times combo on a triple. For
			// example, a 40 hit with burnDmgDuration 4 gives 5, or 10 on a triple.
			b = ApplyBurn(t, _caster, d * 0.5f * combo / burnDmgDuration, burnDmgDuration);
		}
		else
		{
			b = ApplyBurn(t, _caster, d * 0.5f / burnDmgDuration, burnDmgDuration);
		}
		if (b)
		{
			b.display_name = "Fire Combo";
		}
	}
	private  void ApplyFreeze(Character t)
	{
		t.DoFlinch();
		// Removes at most one earlier Ice Combo, found by internal_name, before adding a new one,
		// so a repeat hit replaces the effect instead of stacking it.
		EFFECT_ModTuCosts[] h = t.gameObject.GetComponents<EFFECT_ModTuCosts>();
		foreach (EFFECT_ModTuCosts c in h)
		{
			if (c)
			{
				if (c.internal_name == "SLOTMACHINE_ICE")
				{
					c.RemoveEffect();
					break;
				}
			}
		}
		EFFECT_ModTuCosts g = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		g.internal_name = "SLOTMACHINE_ICE";
		g.display_name = "Ice Combo";
		g.elementType = ElementType.Nanite;
		if (isSuperCombo)
		{
			g.Init(t, _caster, ice * combo, _duration);
		}
		else
		{
			g.Init(t, _caster, ice, _duration);
		}
	}
	private  void ApplyPoison(Character t)
	{
		t.DoFlinch();
		// Same replace-not-stack step as ApplyFreeze, keyed on the poison internal_name.
		EFFECT_ModDamageCaused[] i = t.gameObject.GetComponents<EFFECT_ModDamageCaused>();
		foreach (EFFECT_ModDamageCaused c in i)
		{
			if (c)
			{
				if (c.internal_name == "SLOTMACHINE_POISON")
				{
					c.RemoveEffect();
					break;
				}
			}
		}
		EFFECT_ModDamageCaused f = t.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		f.internal_name = "SLOTMACHINE_POISON";
		f.display_name = "Poison Combo";
		f.elementType = ElementType.Chemical;
		f.effectType = EffectType.Poison;
		f.SpawnParticle(p_poisonEffect, t);
		if (isSuperCombo)
		{
			f.Init(t, _caster, pos * combo, _duration);
		}
		else
		{
			f.Init(t, _caster, pos, _duration);
		}
	}
	private  void ApplyDeath(Character t)
	{
		// Unlike the other effects, vulnerability uses combo on pairs as well as on triples.
		ApplyVulnerable(t, _caster, dea * combo);
		t.DoFlinch();
	}
}
