/*
 * Implements a thrown-artifact combat ability. Execute spawns a visual artifact plus a combat NPC
 * placed at a random point in the turn order, and links that NPC's ability back to this object.
 * When the artifact later fires, ArtifactActivated picks one of eight class-themed effects, then
 * flips a coin between buffing allies (SomethingGood) and harming all mobs (SomethingBad); both
 * end in ArtifactCleanup. The artifactActive flag blocks a second toss while one is live. A
 * per-mission exhaustion roll, which grows with each use, can disable the ability until the next
 * MissionStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_BagOfWonders : Ability
{
	float _dazeAmount = 1.0f;
	float stunAmount = 1.0f;
	GameObject artifact;
	/// <summary>
	/// Prefab for the combat NPC that represents the artifact in the turn order; added through
	/// CombatManagerScript.AddNpc in Execute.
	/// </summary>
	GameObject m;
	/// <summary>
	/// Prefab for the thrown visual; each Execute instantiates it into artifact, whose Animator is
	/// kept in artAnim.
	/// </summary>
	GameObject art;
	Character artCharacter;
	Animator artAnim;
	GameObject obelisk;
	NPCA_Smuggler_Artifact abil;
	bool artifactActive = false;
	string _setErrorText = "Maximum of 1 active artifact";
	bool exhausted = false;
	/// <summary>
	/// Base exhaustion chance in percent; SetLeveledStats overwrites this and exhaustGrow with
	/// per-rank values.
	/// </summary>
	int exhaust = 30;
	int exhaustGrow = 40;
	/// <summary>
	/// ex holds the base chance and exStack the accumulated growth; their sum is the percent rolled
	/// against in Execute and shown in the tooltip.
	/// </summary>
	int ex = 0;
	int exStack = 0;
	string effect = string.Empty;
	List<string> effects = new List<string>();

	public bool DEBUG_ResetUses = false;
	public string DEBUG_TEST_POWER = string.Empty;
	public bool DEBUG_GOOD = false;
	public bool DEBUG_BAD = false;

	//Soldier
	float burnDmgSmuggler = 2.0f; int burnDur = 5;
	float soldierEnrage = 0.3f; int soldierEnrageDuration = 5; GameObject soldierParticle;
	float soldierCrit = 0.30f;

	//Void Psyker
	GameObject vFire;
	float vDmg = 5.0f; float vArmor = 0.5f;

	//Engineer
	int engiStun = 200;
	float engineerDmg = 0.15f;
	float engineerDmgReduction = 0.15f;
	int engineerDuration = 5;

	//Prototype
	int protoDaze = 200; float protoDmgReduction = 0.3f;
	int protoDuration = 5;

	//ForcePsyker
	int forceBlind = 30;
	int forceDuration = 5;

	//Hacker
	int hackerHaste = 50;
	int hackerSlow = 50;
	int hackerDuration = 5;
	int hackerCrazyHaste = 100;

	//Smuggler
	float smugglerHeal = 1.0f;
	float smugglerDmg = 5.0f;

	//Cyberninja
	int ninjaDodge = 50;
	int ninjaDuration = 5;

	public Ability_BagOfWonders()
	{

	}

	public override void CombatInit()
	{
		// Each prefab loads only once and is then reused by later combats.
		if(m == null)
			m = Resources.Load("Prefabs/Npcs/Combat/Smuggler_Artifact") as GameObject;

		if(art == null)
			art = Resources.Load("Prefabs/EFX/Effects/Abilities/Smuggler/BagOfWonders/Smuggler_Artifact") as GameObject;

		if (soldierParticle == null)
			soldierParticle = Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/Ram/Prototype_Berserk_BattleIcon") as GameObject;


		if (vFire == null)
			vFire = Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/Ignite/Ignite_BurnEffect") as GameObject;
	}

	public override void CombatStart()
	{
		// Drops any artifact left live from the previous combat and destroys its visual, so
		// RequirementsAreMet does not stay blocked.
		artifactActive = false;

		if (artAnim)
			Destroy(artAnim.gameObject);
	}

	public override void Init()
	{
		_name = "Bag of Wonders";
		_cooldown = 0;
		// Halves the weapon's TU cost in GetTuCost.
		_tuMod = 0.5f;

		_useReqMetText = "Maximum of 1 active artifact";
		_setErrorText = "Maximum of 1 active artifact";

		SetLeveledStats(PointsInvested());
	}

	public override void MissionStart()
	{
		// Resets exhaustion state per mission. With 2 points, the first toss rolls against 15 + 20
		// = 35%.
		exhausted = false;
		ex = exhaust;
		exStack = exhaustGrow;
	}

	public override void SetLeveledStats(int points)
	{
		// Only 0 to 3 points are handled; any other value logs an error and keeps the previous
		// exhaust and exhaustGrow, which start at 30 and 40.
		switch (points)
		{
			case 0:
				exhaust = 20;
				exhaustGrow = 30;
				break;
			case 1:
				exhaust = 20;
				exhaustGrow = 30;
				break;
			case 2:
				exhaust = 15;
				exhaustGrow = 20;
				break;
			case 3:

				exhaust = 10;
				exhaustGrow = 10;
				break;
			default:
				Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
				break;
		}
	}

	public override string GetDescriptiveText()
	{
		string s = string.Empty;

		s += "Toss a random artifact from your Bag of Wonders";

		// The rank-three stun clause appears only at 3 or more points, matching the stun branch in
		// Execute.
		if (PointsInvested() >= 3)
			s += " that will immediately " + stunWord + " all enemies for " + lC + Mathf.Round(stunAmount * 100) + "%" + lCe + " of the Time Unit value of your weapon.\n\n";
		else
			s += ". ";
		
		s += "When the artifact activates, it creates a positive effect for allies or a negative effect for enemies";

		if (PointsInvested() >= 2)
			s += " that adapts to your team.";
		else
			s += ".";

		s += "\n\n";

		s += "After use, there is a " + lC + exhaust + "%" + lCe + " chance you will have exhausted your supply for the rest of the mission." + "\n";
		s += "This chance increases " + lC + exhaustGrow + "%" + lCe + " with each use.";

		return s;
	}

	public override string GetMenuText()
	{
		string s = GetDescriptiveText();

		// Appends previews for the ranks not yet reached, below the current description.
		if (PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "Artifact powers adapt to complement your team." + lCe;

		if (PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "Stun all enemies for " + Mathf.Round(stunAmount * 100) + "% of the Time Unit value of your weapon when you deploy an artifact." + lCe;

		return s;
	}

	public override string GetMenuText_NextLevel()
	{
		string s = string.Empty;

		s += "After use, there is a " + lC + exhaust + "%" + lCe + " chance you will have exhausted your supply for the rest of the mission." + "\n";
		s += "This chance increases " + lC + exhaustGrow + "%" + lCe + " with each use.";

		// Shows only the text for the single rank that the next point would unlock.
		if(PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "Artifact powers adapt to complement your team." + lCe;

		if (PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "Stun all enemies for " + Mathf.Round(stunAmount * 100) + "% of the Time Unit value of your weapon when you deploy an artifact." + lCe;

		return s;
	}

	public override int GetTuCost()
	{
		// Rounds the scaled cost to a multiple of 5 before adding the caster modifier. Example:
		// TUCost 40 gives 40 / 5 * 0.5 = 4, then 4 * 5 = 20, plus _casterTuMod.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		// The cost is never below 5 TU, even with a negative caster modifier.
		if (tu < 5) tu = 5;
		return tu;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tu = -1;
		tu = GetTuCost();

		string hit = "?!?!";

		tooltip.text_TU.text = tu.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = "?!?! - ?!?!";
		tooltip.text_hit.text = hit;

		//Special Text
		tooltip.text_special.text = "Throw down a smuggled artifact";

		if (PointsInvested() >= 3)
			tooltip.text_special.text += " to stun all enemies for " + GetTuDaze(stunAmount) + " Time Units.";
		else
			tooltip.text_special.text += ".";

		// Shows the failure reason while an artifact is already on the field.
		if (artifactActive == true)
			AbilityFail(_setErrorText);

		if (exhausted == true)
			AbilityFail("You've run out of artifacts!");
		else
			tooltip.text_special.text += "\n" + "Chance to run out of artifacts: " + (ex + exStack) + "%";

		tooltipCreated = tooltip;
		// Targets every mob, because the stun and the bad outcomes hit all enemies.
		TargetAllMobs();

		return tu;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool state = false;

		// Debug toggle that clears itself after one use and restores availability. It zeroes both
		// counters, so the displayed chance reads 0 until the next toss resets ex.
		if (DEBUG_ResetUses)
		{
			DEBUG_ResetUses = false;

			exhausted = false;
			ex = 0;
			exStack = 0;
		}

		// Only one live artifact is allowed, and none once the supply is exhausted.
		if (artifactActive == true)
			state = false;
		else if (exhausted == true)
			state = false;
		else
			state = true;

		return state;
	}

	public virtual int GetTuDaze(float mod)
	{
		// Like GetTuCost but without the caster modifier. With stunAmount 1.0 and TUCost 40, this
		// gives 8 * 5 = 40 TU.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5);
		if (tu < 5) tu = 5;
		return tu;
	}

	public override IEnumerator Execute()
	{
		DoChromaEffect();
		PlaySound("event:/abilities/smuggler/bag_of_wonders_toss");

		artifact = Instantiate(art);
		artifact.transform.parent = CombatManagerScript.BattleBox.transform;
		// The child named "obelisk" is handed to the artifact NPC's ability further down.
		obelisk = artifact.transform.Find("obelisk").gameObject;

		yield return new WaitForSeconds(0.5f);

		DoScreenShake(0.01f, 1);
		// At rank three, every living mob is stunned once the artifact lands.
		if (PointsInvested() >= 3)
		{
			Character[] mobs = CombatManagerScript.GetMobArray();
			foreach (Character mob in mobs)
				if (mob)
				{
					EFFECT_Stun stun = mob.gameObject.AddComponent<EFFECT_Stun>();
					stun.Init(mob, _caster, GetTuDaze(stunAmount));
				}
		}

		yield return new WaitForSeconds(1.5f);

		// The artifact's turn slot is a random multiple of 5 up to the highest TU on the board.
		// Example: highest 47 gives 47 / 5 = 9, a roll of 1 to 9, and a slot of 5 to 45 TU.
		int highest = CombatManagerScript.BI_GetHighestTu(CombatManagerScript.BI_GetBattleIcons()).GetTu() / 5;
		int targetTu = Random.Range(1, highest + 1) * 5;
		// Keeps the slot at least 5 TU even if the highest icon is below 5.
		if (targetTu < 5)
			targetTu = 5;

		// Set before the NPC is added, so the ability stays unusable from the moment the artifact
		// exists.
		artifactActive = true;
		artCharacter = CombatManagerScript.AddNpc(m, targetTu, false);
		artCharacter.name = "Artifact";

		artAnim = artifact.gameObject.GetComponent<Animator>();
		abil = artCharacter.gameObject.GetComponent<NPCA_Smuggler_Artifact>();
		// Back-reference used by the artifact NPC; ArtifactActivated later reads abil and artAnim,
		// so they must be set here first.
		abil.reference = this;
		abil.obelisk = obelisk;

		// The ability relies on artifactActive and exhaustion to limit use, not on a cooldown.
		Override_IgnoreCooldown = true;
		ex = exhaust;

		// Unity's integer Random.Range excludes the upper bound, so roll is 1 to 100 and the check
		// succeeds with exactly (ex + exStack)% probability.
		int roll = Random.Range(1, 101);
		if (roll <= ex + exStack)
		{
			yield return new WaitForSeconds(1);

			if (_caster.Gender == "Female")
				CreateMessage(_caster.GetName() + " has exhausted her supply!", 2.0f);
			else
				CreateMessage(_caster.GetName() + " has exhausted his supply!", 2.0f);

			exhausted = true;

			yield return new WaitForSeconds(1);
		}
		
		// Growth accumulates whether or not the roll exhausted the supply. At 2 points the chance
		// goes 35%, 55%, 75% and so on.
		exStack += exhaustGrow;

		Complete(0.4f);
	}

	public virtual void ArtifactDestroyed()
	{
		artifactActive = false;
		// Applies the cooldown of 0 set in Init, then removes the NPC and the visual.
		SetCooldownRemaining(_cooldown);

		ArtifactCleanup();
	}

	public virtual IEnumerator ArtifactActivated()
	{
		// The list is rebuilt on each activation, so all eight outcomes are equally likely.
		effects = new List<string>();
		effects.Add("Soldier");
		effects.Add("Hacker");
		effects.Add("VoidPsyker");
		effects.Add("ForcePsyker");
		effects.Add("Engineer");
		effects.Add("Cyberninja");
		effects.Add("Prototype");
		effects.Add("Smuggler");

		// The ability becomes usable again as soon as the artifact fires, before its effect
		// resolves.
		artifactActive = false;
		SetCooldownRemaining(_cooldown);

		effect = string.Empty;
		effect = effects[UnityEngine.Random.Range(0, effects.Count)];

		// A non-empty debug name forces that effect. A name not matched in the switch statements
		// applies no effect, but cleanup still runs.
		if(DEBUG_TEST_POWER != string.Empty)
			effect = DEBUG_TEST_POWER;

		if (effect == string.Empty)
		{
			effect = "Soldier";
			Debug.Log("Effect name was blank! Using Soldier");
		}

		PlaySound("event:/abilities/smuggler/bag_of_wonders_activate");
		artAnim.Play("Smuggler_Artifact_Activate");

		// The pauses keep the particle and the effect in step with the activation animation.
		yield return new WaitForSeconds(1f);

		abil.DoParticle(effect);

		yield return new WaitForSeconds(0.5f);

		int roll = Random.Range(1, 101);
		
		// The debug flags bypass the 50/50 roll; GOOD wins if both are set.
		if (DEBUG_GOOD == true)
		{
			StartCoroutine(SomethingGood());
			yield break;
		}
		else if(DEBUG_BAD == true)
		{
			StartCoroutine(SomethingBad());
			yield break;
		}

		// A roll of 1 to 50 is good and 51 to 100 is bad, an even split.
		if (roll <= 50)
			StartCoroutine(SomethingGood());
		else
			StartCoroutine(SomethingBad());
	}

	IEnumerator SomethingGood()
	{
		// Includes allied NPCs, so the artifact NPC itself is excluded below.
		Character[] allies = CombatManagerScript.GetPlayerAndNpcArray();

		DoScreenShake(0.02f, 1);

		switch (effect)
		{
			case "Engineer":
				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
						ApplyUpgrade(ally);

				// From 2 points, each outcome also gives a bonus to a player of the matching
				// class.
				if (PointsInvested() >= 2)
					Special_Engineer();
				break;
			case "Soldier":

				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
						ApplyEnrage(ally, soldierEnrage, soldierEnrageDuration);

				if (PointsInvested() >= 2)
					Special_Soldier();
				break;
			case "Prototype":

				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
					ApplyShield(ally);

				if (PointsInvested() >= 2)
					Special_Prototype();
				break;
			case "ForcePsyker":

				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
						ApplyBarrier(ally);

				if (PointsInvested() >= 2)
					Special_ForcePsyker();
				break;
			case "VoidPsyker":

				// The void shell goes to player characters only, not to allied NPCs.
				foreach (Character ally in allies)
					if (ally && ally != artCharacter && ally.GetIsPlayer())
						ApplyVoidArmor(ally);

				if (PointsInvested() >= 2)
					Special_VoidPsyker();
				break;
			case "Hacker":

				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
						ApplyHaste(ally);

				if (PointsInvested() >= 2)
					Special_Hacker();
				break;
			case "Smuggler":

				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
						ApplyHeal(ally);

				if (PointsInvested() >= 2)
					Special_Smuggler();
				break;
			case "Cyberninja":

				foreach (Character ally in allies)
					if (ally && ally != artCharacter)
						ApplyDodge(ally);

				if (PointsInvested() >= 2)
					Special_Cyberninja();
				break;
		}

		yield return new WaitForSeconds(1.5f);
		// Cleanup runs only after the effect pause, so the visual remains during the effect.
		ArtifactCleanup();
		
		Complete(1.0f);
	}

	IEnumerator SomethingBad()
	{
		// Refills _targets with all mobs; the switch below relies on this list.
		TargetAllMobs(false);

		DoScreenShake(0.03f, 1);

		foreach (Character target in _targets)
			if (target)
			{
				target.DoFlinch();
			}

		switch (effect)
		{
			case "Engineer":
				
				foreach (Character target in _targets)
					ApplyStun(target);

				if (PointsInvested() >= 2)
					Special_Engineer();
				break;
			case "Soldier":
				
				foreach (Character target in _targets)
					ApplyBurner(target);

				if (PointsInvested() >= 2)
					Special_Soldier();
				break;
			case "Prototype":

				foreach (Character target in _targets)
					ApplyDaze(target);

				if (PointsInvested() >= 2)
					Special_Prototype();
				break;
			case "ForcePsyker":
				
				foreach (Character target in _targets)
					ApplyBlinda(target);

				if (PointsInvested() >= 2)
					Special_ForcePsyker();
				break;
			case "VoidPsyker":

				foreach (Character target in _targets)
					ApplyVoidBurn(target);

				if (PointsInvested() >= 2)
					Special_VoidPsyker();
				break;
			case "Hacker":

				foreach (Character target in _targets)
					ApplySlow(target);

				if (PointsInvested() >= 2)
					Special_Hacker();
				break;
			case "Smuggler":

				foreach (Character target in _targets)
					ApplyDoom(target);

				if (PointsInvested() >= 2)
					Special_Smuggler();
				break;
			case "Cyberninja":

				foreach (Character target in _targets)
					ApplyShadow(target);

				if (PointsInvested() >= 2)
					Special_Cyberninja();
				break;
		}

		yield return new WaitForSeconds(1.5f);
		ArtifactCleanup();

		Complete(1.0f);
	}

	void ArtifactCleanup()
	{
		// Each part is checked separately, so cleanup works if only one of them still exists.
		if (artCharacter)
			StartCoroutine(artCharacter.DoNpcDeconstruct());

		if (artifact)
			Destroy(artifact.gameObject);
	}

	private void ApplyBurner(Character t)
	{
		//INITIAL EFFECT
		float dmg = burnDmgSmuggler;
		// Damage comes from the shared damage range scaled by the effect's multiplier, with at
		// least 1 point per tick.
		_dmgMod = dmg;
		CalculateDamageRange(_dmgMod);
		float rng = Random.Range(dmgMin, dmgMax);
		if (rng < 1)
			rng = 1;

		t.DoFlinch();

		EFFECT_Burn[] burns = t.gameObject.GetComponents<EFFECT_Burn>();

		// Removes only the first earlier artifact burn, so repeated results refresh the burn
		// instead of stacking it.
		foreach (EFFECT_Burn burn in burns)
			if (burn && burn.internal_name == "ARTIFACT_BURN")
			{
				burn.RemoveEffect();
				break;
			}

		EFFECT_Burn burnEffect = t.gameObject.AddComponent<EFFECT_Burn>();
		burnEffect.reference = this;
		burnEffect.internal_name = "ARTIFACT_BURN";
		burnEffect.effectType = EffectType.Burn;
		burnEffect.display_name = "Artifact Fire";
		// Burns for burnDur, which is 5.
		burnEffect.Init(t, _caster, rng, burnDur);
	}

	void ApplyEnrage(Character t, float a, int d)
	{
		// Same replace-not-stack rule as the burn, keyed on its internal name.
		EFFECT_ModDamageCaused[] effects = t.gameObject.GetComponents<EFFECT_ModDamageCaused>();

		foreach (EFFECT_ModDamageCaused effect in effects)
			if (effect && effect.internal_name == "ARTIFACT_ENRAGE")
			{
				effect.RemoveEffect();
				break;
			}

		EFFECT_ModDamageCaused dmgBoost = t.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		dmgBoost.internal_name = "ARTIFACT_ENRAGE";
		dmgBoost.display_name = "Artifact Enrage";
		StartCoroutine(dmgBoost.SpawnParticle(soldierParticle, t.GetBattleIcon()));

		dmgBoost.Init(t, _caster, a, d);
	}

	void Special_Soldier()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		// Applies only to the first Soldier found. The loop breaks even when that Soldier is dead,
		// so no later Soldier is checked.
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "Soldier")
			{
				if (p.GetIsAlive() == true)
				{
					EFFECT_ModCrit crit = player.gameObject.AddComponent<EFFECT_ModCrit>();
					crit.display_name = "Artifact Insanity";
					// Self-cast crit bonus of 30% for 5, reusing the enrage duration.
					crit.Init(player, player, soldierCrit, soldierEnrageDuration);
					CreateMessage(player.GetName() + " has gone berserk! ", 3.0f);
				}

				break;
			}
		}
	}

	private void ApplyVoidBurn(Character t)
	{
		//INITIAL EFFECT
		float dmg = vDmg;
		_dmgMod = dmg;
		CalculateDamageRange(_dmgMod);
		float rng = Random.Range(dmgMin, dmgMax);
		if (rng < 1)
			rng = 1;

		t.DoFlinch();

		EFFECT_Burn[] burns = t.gameObject.GetComponents<EFFECT_Burn>();

		foreach (EFFECT_Burn burn in burns)
			if (burn && burn.internal_name == "ARTIFACT_VOIDBURN")
			{
				burn.RemoveEffect();
				break;
			}

		EFFECT_Burn burnEffect = t.gameObject.AddComponent<EFFECT_Burn>();
		burnEffect.reference = this;
		// Spawns the void fire particle on the target before the effect is configured and
		// initialized.
		burnEffect.SpawnParticle(vFire, t);
		burnEffect.internal_name = "ARTIFACT_VOIDBURN";
		burnEffect.display_name = "Artifact Voidfire";
		burnEffect.effectType = EffectType.Corrupt;
		burnEffect.elementType = ElementType.Void;
		// Lasts one duration unit and is typed as void corruption, unlike the fire burn.
		burnEffect.Init(t, _caster, rng, 1);
	}

	void Special_VoidPsyker()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "VoidPsyker")
			{
				if (p.GetIsAlive() == true)
				{
					// Grants a random 50 to 99 void energy, because the integer range excludes
					// 100. Nothing happens if no component handles the message.
					p.gameObject.SendMessage("SM_AddVoidEnergy", UnityEngine.Random.Range(50, 100), SendMessageOptions.DontRequireReceiver);
					CreateMessage(player.GetName() + " is infused with Void Energy! ", 3.0f);
				}

				break;
			}
		}
	}

	void ApplyVoidArmor(Character t)
	{
		EFFECT_VoidShell[] effects = t.gameObject.GetComponents<EFFECT_VoidShell>();

		// Any existing void shell stacks and returns, including one that did not come from an
		// artifact.
		foreach (EFFECT_VoidShell effect in effects)
			if (effect)
			{
				effect.Stack();
				return;
			}

		EFFECT_VoidShell dmgBoost = t.gameObject.AddComponent<EFFECT_VoidShell>();
		dmgBoost.display_name = "Artifact Void Shell";
		dmgBoost.caster = t;
		dmgBoost.target = t;
		// The negative value applies the armor change, with vArmor being 0.5.
		dmgBoost.Init(t, -vArmor);
	}

	private void ApplyStun(Character t)
	{
		// Calls the inherited three-argument ApplyStun with 200 stun TU.
		ApplyStun(t, _caster, engiStun);
	}

	void ApplyUpgrade(Character t)
	{
		EFFECT_Upgrade dmgBoost = t.gameObject.AddComponent<EFFECT_Upgrade>();
		dmgBoost.target = t;
		dmgBoost.caster = _caster;
		dmgBoost.level = 0;
		dmgBoost.dmgBoost = engineerDmg;
		dmgBoost.dmgShield = engineerDmgReduction;
		// A temporary upgrade with 15% damage boost and 15% damage reduction for 5.
		dmgBoost.isTemp = true;
		dmgBoost.duration = engineerDuration;
		dmgBoost.display_name = "Artifact Upgrade";
	}

	void Special_Engineer()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "Engineer")
			{
				if (p.GetIsAlive() == true)
				{
					// Adds 5 junk to the first Engineer found.
					p.gameObject.SendMessage("SM_AddJunk", 5, SendMessageOptions.DontRequireReceiver);
					CreateMessage(player.GetName() + " is infused with energy! ", 3.0f);
				}

				break;
			}
		}
	} 

	private void ApplyDaze(Character t)
	{
		// Pushes the target back 200 TU in the turn order.
		TuPushFast(t, protoDaze);
	}

	void ApplyShield(Character t)
	{
		EFFECT_ModDamageTaken damageBasedStatMod = t.gameObject.AddComponent<EFFECT_ModDamageTaken>();
		damageBasedStatMod.display_name = "Artifact Shield";
		// A negative modifier reduces damage taken by 30% for 5.
		damageBasedStatMod.Init(t, _caster, -protoDmgReduction, protoDuration);
	}

	void Special_Prototype()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "Prototype")
			{
				if (p.GetIsAlive() == true)
				{
					EFFECT_ModCrit crit = player.gameObject.AddComponent<EFFECT_ModCrit>();
					crit.display_name = "Artifact Insanity";
					// Reuses the Soldier crit values and the "Artifact Insanity" name for the
					// Prototype bonus.
					crit.Init(player, player, soldierCrit, soldierEnrageDuration);
					CreateMessage(player.GetName() + " has gone berserk! ", 3.0f);
				}

				break;
			}
		}
	}

	void ApplyBarrier(Character t)
	{
		// Allied NPCs receive no barrier.
		if(!t.GetIsPlayer())
		return;

		// The barrier equals the caster weapon's average damage, with a minimum of 1. A 10 to 20
		// weapon gives 15.
		int amt = (int)((_casterWeapon.DamageMin + _casterWeapon.DamageMax) / 2f);
		if(amt < 1) amt = 1;

		EFFECT_Barrier effect = t.gameObject.GetComponent<EFFECT_Barrier>();

		if(effect)
		{
			// An existing barrier grows by the new amount instead of being replaced.
			effect.amount = effect.amount + amt;
		}
		else
		{
			effect = t.gameObject.AddComponent<EFFECT_Barrier>();
			effect.amount = amt;
		}
		
		effect.Init();
	}

	void ApplyBlinda(Character t)
	{
		EFFECT_ModHitChance effect = t.gameObject.AddComponent<EFFECT_ModHitChance>();
		effect.display_name = "Artifact Blind";
		// Lowers hit chance by 30 for 5.
		effect.Init(t, _caster, -forceBlind, forceDuration);
	}

	void Special_ForcePsyker()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "ForcePsyker")
			{
				if (p.GetIsAlive() == true)
				{
					p.gameObject.SendMessage("SM_AddForceEnergy", 100, SendMessageOptions.DontRequireReceiver);
					CreateMessage(player.GetName() + " is infused with Force Energy! ", 3.0f);
				}

				break;
			}
		}
	}

	void ApplySlow(Character t)
	{
		EFFECT_ModTuCosts moddedTU = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		moddedTU.display_name = "Artifact Slow";
		// The positive value increases TU costs by 50; ApplyHaste uses the negative value.
		moddedTU.Init(t, _caster, hackerSlow, hackerDuration);
	}

	void ApplyHaste(Character t)
	{
		EFFECT_ModTuCosts moddedTU = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		moddedTU.display_name = "Artifact Haste";
		moddedTU.Init(t, _caster, -hackerHaste, hackerDuration);
	}

	void Special_Hacker()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "Hacker")
			{
				if (p.GetIsAlive() == true)
				{
					EFFECT_ModTuCosts moddedTU = player.gameObject.AddComponent<EFFECT_ModTuCosts>();
					moddedTU.display_name = "Artifact Warp";
					// Lowers TU costs by 100 for one duration unit.
					moddedTU.Init(player, _caster, -hackerCrazyHaste, 1);
					CreateMessage(player.GetName() + " is infused with speed! ", 3.0f);
				}

				break;
			}
		}
	} 

	void ApplyHeal(Character t)
	{
		// With smugglerHeal at 1.0, this restores the target's full maximum health.
		t.RestoreHealth((int)(t.GetMaxHealth() * smugglerHeal), _name);
	}

	void ApplyDoom(Character t)
	{
		float dmg = smugglerDmg;
		_dmgMod = dmg;
		CalculateDamageRange(_dmgMod);
		float rng = Random.Range(dmgMin, dmgMax);
		if (rng < 1)
			rng = 1;

		// Deals smuggler-scaled damage as the Meta element; ApplyShadow differs only in using
		// Void.
		InflictDamage(t, this._caster, rng, true, true, true, ElementType.Meta);
	}

	void Special_Smuggler()
	{
		if (_caster && _caster.GetIsAlive() == true)
		{
			// Clears exhaustion but keeps exStack, so the next exhaustion roll stays high.
			exhausted = false;
			CreateMessage("The artifact returns to " + _caster.GetName() + "! ", 3.0f);
		}
	} 

	void ApplyDodge(Character t)
	{
		EFFECT_ModDodge dodgeEffect = t.gameObject.AddComponent<EFFECT_ModDodge>();
		dodgeEffect.display_name = "Artifact Agility";
		dodgeEffect.Init(t, _caster, ninjaDodge, ninjaDuration);
	}

	void ApplyShadow(Character t)
	{
		float dmg = smugglerDmg;
		_dmgMod = dmg;
		CalculateDamageRange(_dmgMod);
		float rng = Random.Range(dmgMin, dmgMax);
		if (rng < 1)
			rng = 1;

		InflictDamage(t, this._caster, rng, true, true, true, ElementType.Void);
	}

	void Special_Cyberninja()
	{
		Character[] players = CombatManagerScript.GetPlayerArray();
		foreach (Character player in players)
		{
			PlayerCharacter p = player as PlayerCharacter;
			if (p && p.Class.InternalName.ToString() == "Cyberninja")
			{
				if (p.GetIsAlive() == true)
				{
					// Refills _targets so every living mob gets 5 combo points credited to the
					// Cyberninja.
					TargetAllMobs(false);

					foreach (Character m in _targets)
						if (m)
							AddComboPoint(m, player, 5);

					CreateMessage(player.GetName() + " is enlightened! ", 3.0f);
				}

				break;
			}
		}
	} 
}
