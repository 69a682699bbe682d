/*
 * Implements a charm ability, Root Hack, whose numbers depend on how many points are invested and
 * which builds its own menu and tooltip text. Execute rolls against SuccessChance, which falls as
 * the target's charm count rises and with elite or rare modifiers. On success, ApplyEffect raises
 * that count and attaches a one-turn confusion effect that points back to this ability. On a
 * resist, RootHackEnded runs at once, applying confusion for _duration and, from rank 2, blindness
 * and then, at rank 3, weapon damage. While Execute runs, the isRootHacking flag keeps
 * RootHackLoop pulsing the chroma effect.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class Ability_RootHack : Ability {
	/// <summary>
	/// Rich-text tags: c_numHighlight and c_end wrap numbers in the descriptions, and c_newText
	/// greys out previews of locked ranks.
	/// </summary>
	private string c_numHighlight = "<color=#76DC0F>";
	private string c_end = "</color>";
	private string c_newText = "<color=grey>";

	
	//The modifier to the enemy's Willpower
	int _resist;
	
	//The amount of damage required to break the status effect
	int _break;
	
	/// <summary>
	/// Set by Execute and read by RootHackLoop; clearing it ends the loop at its next 0.03 second
	/// check.
	/// </summary>
	bool isRootHacking = false;

	/// <summary>
	/// Init calls SetLeveledStats, which replaces these starting values for points 0 to 3.
	/// </summary>
	public Ability_RootHack(){
		//Resist of 30% means hit chance is reduced by 30% for each additional charm after the first (1st = 100%, 2nd = 70%, 3rd = 40%, etc.)
		_resist = 30;
		
		_break = 30;
	}
	
		/// <summary>
		/// The _duration of 1 set here only lasts until SetLeveledStats applies the value for the
		/// current rank.
		/// </summary>
		public override void Init(){
		_name 			= "Root Hack";
		_tuMod 			= 1.0f;
		_dmgMod 		= 2.00f;
		_cooldown 		= 5;
		_duration 		= 1;
		_abilityCanMiss = false;
		_abilityCanCrit = false;
		SetLeveledStats ( PointsInvested() );

	}

	/// <summary>
	/// Points 0 and 1 give the same values, and any count outside 0 to 3 leaves the fields as they
	/// were. At rank 3 the duration is 3 turns, resist 30 and break 10.
	/// </summary>
	public override void SetLeveledStats(int points){

		switch(points){
			case 0:
				_duration = 1;
				_resist = 90;
				_break = 50;
				break;
			case 1:
				_duration = 1;
				_resist = 90;
				_break = 50;
				break;
			case 2:
				_duration = 2;
				_resist = 60;
				_break = 30;
				break;
			case 3:
				_duration = 3;
				_resist = 30;
				_break = 10;
				break;
		}
	}

	/// <summary>
	/// Text grows with rank: blindness is described from 2 points and damage from 3, where a
	/// _dmgMod of 2.0 shows as 200%.
	/// </summary>
	public override string GetDescriptiveText(){
		string returnString = string.Empty;
		returnString += charmWord + " the target for 1 turn. ";
		returnString += "Each time a target is affected, resistance increases by " + c_numHighlight + _resist + "%" + c_end + ".\n\n";
		returnString += "When the effect ends or is resisted, the target is " + confuseWord + " for " + c_numHighlight + _duration + c_end + Turns(_duration);
		if (PointsInvested()>=2){
			returnString += " and " + blindWord + ", reducing hit chance " + c_numHighlight + blindAmount + "%" + c_end + " for " + blindDuration + " turns";
			if (PointsInvested()>=3)
				returnString += ", and takes " + c_numHighlight + (Mathf.Round(_dmgMod * 100)) +"%" + c_end + " weapon damage.";
			else
				returnString += ".";
		}else
			returnString += ".";
		return returnString;	
	}
	
	/// <summary>
	/// Adds greyed previews after the current description for ranks not yet reached.
	/// </summary>
	public override string GetMenuText()
	{
		string returnString = GetDescriptiveText();
		if (PointsInvested()<1)
			returnString += "\n" + _rankTwoTextPreview + c_newText + "When Charm ends or is resisted, Blind the target, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + c_end;
		if (PointsInvested()<2)
			returnString +="\n" + _rankThreeTextPreview + c_newText + "When Charm ends or is resisted, deal " + (Mathf.Round(_dmgMod * 100)) +"% weapon damage to the target." + c_end;
		return returnString;
	}
	
	/// <summary>
	/// Shows the current resist and duration, then the text for the next rank, only when exactly 1
	/// or 2 points are invested.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string returnString = string.Empty;
		
		returnString += "Resistance increases " + c_numHighlight + _resist + "%" + c_end + " with each use.\n";
		returnString += confuseWordAlt + " target for " + _duration + Turns(_duration) + ".";
	
		if (PointsInvested()==1)
			returnString +="\n" + _rankTwoText + c_numHighlight + "When Charm ends or is resisted, Blind the target, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + c_end;
		if (PointsInvested()==2)
			returnString +="\n" + _rankThreeText + c_numHighlight + "When Charm ends or is resisted, deal " + (Mathf.Round(_dmgMod * 100)) +"% weapon damage to the target." + c_end;
	
		return returnString;
	}
	
	public override int GetTuCost(){
		// Rounds to a multiple of 5: a weapon cost of 40 with _tuMod 1.0 gives 8 steps, so 40,
		// before _casterTuMod is added. Results under 5 are raised to 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (cost < 5)
			cost = 5;
		return cost;
	}

	/// <summary>
	/// Returns the TU cost it showed, fills in the success chance and draws the targeting ellipse
	/// on the target.
	/// </summary>
	public override int GetTooltip(FloatingTooltipController tooltip){

		Ability_RootHack passedInThis = this;
		
		int tuCost = -1;
		tuCost = GetTuCost();
		
		if (PointsInvested()>=3) //Only calculate range if it's going to be shown in the tooltip.
			CalculateDamageRange (_dmgMod);
			
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_special.text = "Charm the target to fight for you 1 turn. ";
		if (PointsInvested()>=2){
			tooltip.text_special.text += "When Charm ends or is resisted, Blind the target";
			if (PointsInvested()>=3)
				tooltip.text_special.text += " and deal heavy damage.";
			
			else
				tooltip.text_special.text += ".";
		}
		tooltipCreated = tooltip;
		tooltip.text_damage.text = GetHitString(passedInThis.SuccessChance());
		tooltip.SetDamageHeader("SUCCESS");
		
		CombatTargetingScript.CreateElipse(_target, true);
		
		return tuCost;
	}

	/// <summary>
	/// For example, at rank 3 (resist 30), a target with charm count 2 and no elite or rare
	/// component gets 100 - 60 = 40.
	/// </summary>
	private int SuccessChance(){
		int chance = 100;
		
		EFFECT_Elite elite = _target.gameObject.GetComponent<EFFECT_Elite>();
		if (elite)
		{
			chance -= elite._charmMod;
		}
		EFFECT_Rare rare = _target.gameObject.GetComponent<EFFECT_Rare>();
		if (rare)
		{
			chance -= rare._charmMod;
		}
		
		chance -= (_target.GetCharmCount() * (_resist));
		
		//Can't go below 0%
		if (chance < 0){
			chance = 0;
		}
		
		return chance;
	}

	IEnumerator RootHackLoop ()
	{
		while (isRootHacking)
		{
			DoChromaEffect();
			
			yield return new WaitForSeconds(0.03f); 
		}
		yield break;
	}


	public override IEnumerator Execute(){
		bool SUCCESS = true;
		isRootHacking = true;
		StartCoroutine(RootHackLoop());
		// Determine hit add resist mod
		// ----------------------------
		bool isSuccess = false;
		// Integer Random.Range excludes its upper bound, so the roll is 1 to 100: a chance of 100
		// always succeeds and 0 never does.
		int roll = Random.Range(1, 101); // 1 - 100
		int success = SuccessChance();
		if(roll <= success) {
			isSuccess = true;
		}
		
		if(isSuccess == SUCCESS) { 
			CreateParticle(isSuccess); 
			PlaySound("event:/abilities/hacker/root_hack", "hit", 1, _target);
		}else{
			CreateParticle(isSuccess); 
			PlaySound("event:/abilities/hacker/root_hack", "hit", 0, _target);
		}
		
		// Delay for particle anim...
		// --------------------------
		yield return new WaitForSeconds(0.0075f*120f);
		
		if(isSuccess == SUCCESS) {
			// Runs as its own coroutine, so Execute goes on to clear the flag and call Complete
			// without waiting for it.
			StartCoroutine ( ApplyEffect(_target) );
		}else{
			if (isSuccess == false){
				RootHackEnded(_target);
				CombatManagerScript.CreatePopUpMessageFloating(_target, "RESIST");
			}
		}
		isRootHacking = false;
		Complete(0.1f);
		yield break;
	}
	
	/// <summary>
	/// Does nothing for a null or dead target. Rank 3 recomputes the damage range and rolls damage
	/// between dmgMin and dmgMax.
	/// </summary>
	public virtual void RootHackEnded(Character t){
		if (!t)
			return;
	
		if (!t.GetIsAlive())
			return;
		
		EFFECT_Confusion confusionEffect = t.gameObject.AddComponent<EFFECT_Confusion>();
		confusionEffect.Init(t, _caster, _duration, false);
		
		if(PointsInvested()>=2){
			ApplyBlind(t, _caster);
			//MAX
			if (PointsInvested()>=3){
				CalculateDamageRange(_dmgMod);
				SetCasterAndTarget(_caster, t);
				float damage = Random.Range(dmgMin, dmgMax);
				InflictDamage(t, _caster, damage, false, false, true);
			}
		}
		
	}
	
	public override void CreateParticle(bool isHit)
	{
		// If no child named Head is found, the particle stays where it was created. Without a
		// HackerSpell component it is destroyed.
		GameObject p = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_RootHack", _target, false);
		Component[] bones = null;
		bones = _target.gameObject.GetComponentsInChildren(typeof(Transform));
		
		
		foreach (Transform child in bones)
		{
			if (child.name == "Head"){
				GameObject myBone = child.gameObject;
				p.transform.position = myBone.transform.position + new Vector3(0, 0, -0.1f);
				break;
			}
		}
		
		HackerSpell script = p.GetComponent<HackerSpell>();
		if(script)
			script.isHit = isHit;
		else
			Destroy(p);
	}
	
	public virtual IEnumerator ApplyEffect(Character target)
	{
		// Raising the charm count lowers SuccessChance for the next cast on this target by _resist
		// percent.
		target.ModCharmCount(1);
		
		EFFECT_Confusion effect = target.gameObject.AddComponent<EFFECT_Confusion>();
		effect._break = 0;
		effect.rootHack = this;
		// This one-turn confusion is given a break of 0 and a back-reference to this ability.
		effect.Init(_target, _caster, 1, true);
		
		// Create the particle effect...
		GameObject myParticle = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/RootHack/Hacker_charmedEffect", _target, false);
		Component[] bones = null;
		bones = _target.gameObject.GetComponentsInChildren(typeof(Transform));
		
		GameObject myBone = null;
		foreach (Transform child in bones)
		{
			if (child.name == "Head"){
				myBone = child.gameObject;
				myParticle.transform.parent = myBone.transform;
				
				myParticle.transform.localPosition = new Vector3(0, 0, 0);
				myParticle.transform.localScale = new Vector3(1, 1, 1);
				break;
			}
		}
		// myBone stays null if the target has no Head transform.
		myParticle.GetComponent<RootHackEffectController>().myFollowBone = myBone;
		
		yield return new WaitForSeconds(0.1f);
		
		//icon
		if (_target.SpeechBubble)
			_target.SpeechBubble.ShowIcon("Heart", 1.0f); 
			
		//Needed to delete particle if unit resists to charm.
		effect.spawnedParticle = myParticle;
		
		yield break;
	}

}
