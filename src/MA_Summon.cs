/*
 * A mob ability that adds mobs to the battle, picking each by weighted chance from mobsToSummon.
 * CheckAvailability and GetWeight judge it by remaining uses, caster health and how many mobs are
 * present. Execute shows the cast, may wound, kill or hide the caster, and calls AddMob once per
 * summon, capped by free slots. Each summon walks in from the side or is hidden behind a teleport
 * effect and revealed by WarpIn. A successful run spends one use of useLimit, which SetStats fills
 * from summonLimit.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class MA_Summon : MobAbility_Combat
{
	public string summonTeleportSound = "event:/enemies/general/teleport_in";
	public int bonusWeight_openSlot = 50;

	public int summon_tuRange_min = 1;
	public int summon_tuRange_max = 30;
	
	public GameObject castParticle;
	public Transform castBone;
	public string castMessage = string.Empty;
	public bool prefixName = true;
	public float castDelay = 1f;

	public int mobCountToSummon = 1;
	public float multiSummonDelay = 0.2f;
		
	public List<SummonMob> mobsToSummon = new List<SummonMob>();
	public bool useCasterLevel = true;
	public int modCasterLevelBy;
	
	protected GameObject mobToSummon;
	public bool doTeleport = true;
	public GameObject teleportParticle;
	public bool doWalk;
	public float summonDelay = 0.5f;
	
	public string summonMessage = string.Empty;
	public string summonFailMessage = string.Empty;
	
	public bool summonInMySlot;
	public int summonSlot = -1;
	public int summonLimit = 1;
	public float completeDelay = 1f;
	
	public float OPT_DamageCaster;
	public bool OPT_CopyCasterHealth;
	public bool OPT_KillsCaster;
	
	public bool OPT_HideCaster;
	public bool doShoutOnSummon;
	protected int hideSlot;
	/// <summary>
	/// Set when an effect triggers the summon: Execute then skips the cast animation, the
	/// per-summon and final waits and Complete, and clears the flag when done.
	/// </summary>
	[HideInInspector]
	public bool executeFromEffect;
	
	public override int GetWeight()
	{
		// Weight rises as the battle empties: with three mobs and bonusWeight_openSlot 50 this
		// adds (5-3)*50 = 100, while more than five mobs lower it.
		var w = _weight;
		var mobArray = CombatManagerScript.GetMobArray();		
		w += (5-mobArray.Length) * bonusWeight_openSlot;
		
		return w;
	}
	
	public override void SetStats()
	{
		useLimit = summonLimit;
	}
	
	/// <summary>
	/// Each entry goes into the box weight times, so a uniform pick favours heavy entries: weights
	/// 3 and 1 give 75% and 25%. Entries with weight 0 or less never appear, and an empty box
	/// returns null.
	/// </summary>
	protected virtual GameObject ChooseSummonMob()
	{
		// Return a Summon Mob from the weighted box.
		var weightedBox = new List<GameObject>();
		foreach (SummonMob s in mobsToSummon)
		{
			var w = 0;
			while (w < s.weight)
			{
				weightedBox.Add(s.mob);
				w++;
			}
		}
		
		var chooseMob = null as GameObject;
		if (weightedBox.Count > 0)
		{
			chooseMob = weightedBox[Random.Range(0, weightedBox.Count)];
		}
		return chooseMob;
	}
	
	public override bool CheckAvailability()
	{
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		if (OPT_DamageCaster > 0) // Damaging Sacrifice
		{
			if (_caster.GetHealth() < 10)
			{
				return false;
			}
		}
		if (useLimit <= 0) return false;
		if (OPT_KillsCaster) return true;
		if (summonInMySlot || OPT_HideCaster) return true;
		
		// Equals five minus the mob count: four mobs leave one open slot, five leave none.
		var openSlots = 4-(CombatManagerScript.GetMobArray().Length-1); // This means myself as I have been hidden!
		if (openSlots > 0) return true;
		return false;
	}
	
	/// <summary>
	/// Uses the same summon count as Execute: mobCountToSummon 3 with four mobs present gives one
	/// summon, so 0.1 + 0.2 = 0.3 s with the default multiSummonDelay, plus 0.4 s when a cast
	/// message shows.
	/// </summary>
	public virtual float CalculateDelay()
	{
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		var summonCount = mobCountToSummon;
		if (summonCount < 1) summonCount = 1;
		
		var openSlots = 4-(CombatManagerScript.GetMobArray().Length-1); // This means myself as I have been hidden!
		if (OPT_KillsCaster || OPT_HideCaster)
		{
			summonCount = 1;
			openSlots = 1;
		}
		if (summonCount > openSlots) summonCount = openSlots;

		var preDelay = .1f + (summonCount*multiSummonDelay);
		if (castMessage != string.Empty)
		{
			preDelay += .4f;
		}

		return preDelay;
	}
	
	public override IEnumerator Execute()
	{		
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		if (!_caster) _caster = GetComponent<Character>();
		if (castMessage != string.Empty)
		{
			if (prefixName) CreateMobAbilityMessage(_caster.GetName()+" "+castMessage,1);
			else CreateMobAbilityMessage(castMessage,1);
			yield return new WaitForSeconds(0.4f);
		}
		
		if (!executeFromEffect)
		{
			PlayCastSound();
			DoAbilityAnimation();			
			yield return new WaitForSeconds(castDelay);
		}
		
		if (OPT_DamageCaster > 0)
		{
			// Takes the given fraction of current health, rounded up: 0.25 of 37 health costs 10.
			_caster.TakeDamage(_caster,Mathf.Ceil(_caster.GetHealth() * OPT_DamageCaster),DamageType);
		}
		if (doShoutOnSummon) DoShout();
		// Activate Mob Teleport-In
		var who = null as Character;
		
		// Calc how many mobs to summon.
		var amt = mobCountToSummon;
		if (amt < 1) amt = 1;
		
		// Calc empty slots
		var check = 4-(CombatManagerScript.GetMobArray().Length-1);
		if (OPT_KillsCaster || OPT_HideCaster)
		{
			amt = 1;
			check = 1;
		}
		// amt ends between 1 and the free slots; with no free slots it drops to zero or below and
		// the loop summons nothing.
		if (amt > check) amt = check;
		
		while (amt > 0)
		{
			amt--;
			mobToSummon = ChooseSummonMob();			
			if (mobToSummon != null)
			{
				// This overwrites summonSlot, so the caster's slot stays the target on later uses
				// too.
				if (summonInMySlot) summonSlot = CombatManagerScript.GetMobSlotByOccupant(_caster).SlotID;
				var summonPos = summonSlot;
				// Killing or hiding the caster empties its slot and moves it under BattleBox; only
				// the kill case puts the summon in the caster's slot.
				if (OPT_KillsCaster)
				{
					summonPos = CombatManagerScript.GetMobSlotByOccupant(_caster).SlotID;
					CombatManagerScript.GetMobSlotByOccupant(_caster).Unoccupy();
					_caster.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
				}
				if (OPT_HideCaster) // Divide: Split Self
				{
					hideSlot = CombatManagerScript.GetMobSlotByOccupant(_caster).SlotID;
					CombatManagerScript.GetMobSlotByOccupant(_caster).Unoccupy();
					_caster.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
				}
				// Random.Range with ints excludes the maximum, so the defaults give 1 to 29 times
				// five: 5 to 145 TUs after the caster's own.
				var randomTURangeForSummon = Random.Range(summon_tuRange_min,summon_tuRange_max)*5;

				if (!useCasterLevel)
				{
					// -1 is passed as the level when caster level is not used; otherwise the
					// caster's level plus modCasterLevelBy, floored at 1, is given.
					who = CombatManagerScript.AddMob(mobToSummon,_caster.GetTu()+randomTURangeForSummon,summonPos,-1);
				}
				else
				{
					var level_to_give = _caster.GetLevel()+modCasterLevelBy;
					if (level_to_give < 1) level_to_give = 1;
					who = CombatManagerScript.AddMob(mobToSummon,_caster.GetTu()+randomTURangeForSummon,summonPos,level_to_give);
				}
				if (who)
				{
					who.gameObject.AddComponent<EFFECT_Summoned>();
					if (doWalk && !doTeleport)
					{
						// Walk the summon in
						var marching_orders = who.gameObject.AddComponent<MarchingOrders>();
						// The end point is the slot position AddMob chose; SetSummonPosition then
						// moves the mob off to the side it marches in from.
						marching_orders.endPosition = who.transform.position;
						SetSummonPosition(who);
						marching_orders.startPosition = who.transform.position;
						marching_orders.StartMarch(who,this);
					}
					else if (doTeleport && teleportParticle)
					{
						PlaySound(summonTeleportSound,who);
						var tele_portal = Instantiate(teleportParticle);
						tele_portal.transform.parent = CombatManagerScript.BattleBox.transform;
						tele_portal.transform.position = who.transform.position;
						who.gameObject.SetActive(false); // Hide the mob before teleport coroutine displays it
					}
				
					if (!executeFromEffect)
					{
						yield return new WaitForSeconds(summonDelay);
					}
					if (doTeleport) StartCoroutine(WarpIn(who));
				}
			}
			if (amt > 0)
			{
				if (multiSummonDelay > 0)
				{
					yield return new WaitForSeconds(multiSummonDelay);
				}
			}
		}
		
		// Summon Complete
		if (who)
		{
			// who holds only the most recent AddMob result, so success and the spent use depend on
			// the last summon.
			if (summonMessage != string.Empty) CreateMobAbilityMessage(summonMessage,2);
			useLimit -= 1;
		}
		else
		{
			if (summonFailMessage != string.Empty) CreateMobAbilityMessage(summonFailMessage,2);
		}

		if (useLimit <= 0) NotSelectable = true;
		
		if (!executeFromEffect)
		{
			yield return new WaitForSeconds(completeDelay);
			// The killed caster gets a delayed doom effect only after completeDelay has passed.
			if (OPT_KillsCaster) 
			{
				var doom = _caster.gameObject.AddComponent<EFFECT_DEBUG_DOOM>();
				doom.delayDoom = true;
				doom.target = _caster;
			}
			StartCoroutine(Complete(0));
			if (OPT_HideCaster) CombatManagerScript.HideMob(_caster);
		}
		executeFromEffect = false;
	}
	
	/// <summary>
	/// Grows the summon's x scale from zero, stopping early if the caster is gone or dead; a full
	/// grow ends with x equal to y. A living caster then passes on its health and, for hacked
	/// Divide, its CORRUPTION_SURGE bonus, and the summon deploys; otherwise the summon is killed.
	/// </summary>
	protected virtual IEnumerator WarpIn(Character who)
	{
		// cm is always true, so the comparisons below test those flags for true.
		var cm = true;
		var timer = 0f;
		var targetScaleX = who.gameObject.transform.localScale.x;
		var startScale = who.gameObject.transform.localScale;
		startScale.x = 0;
		who.gameObject.transform.localScale = startScale;
		who.gameObject.SetActive(true);

		while (timer < 1)
		{
			timer += 0.3f / Time.deltaTime;
		
			var test_scaleX = Mathf.Lerp(0,targetScaleX,timer);
			var scale = who.gameObject.transform.localScale;
			scale.x = test_scaleX;
			who.gameObject.transform.localScale = scale;
			if (!_caster || !_caster.GetIsAlive())
			{
				break;
			}
			yield return null;
		}
		if (timer >= 1)
		{
			if (who != null)
			{
				var endScale = who.gameObject.transform.localScale;
				endScale.x = endScale.y;
				who.gameObject.transform.localScale = endScale;
			}
		}
		if (_caster != null)
		{
			if (_caster.GetIsAlive())
			{
				if (who != null)
				{
					if (isHacking == cm && _abilityName == "Divide")
					{
						var surgeCheck = _caster.GetEffect("CORRUPTION_SURGE") as EFFECT_ModDamageCaused;
						if (surgeCheck != null)
						{
							var surge = who.gameObject.AddComponent<EFFECT_ModDamageCaused>();
							surge.display_name = surgeCheck.display_name;
							surge.internal_name = surgeCheck.internal_name;
							surge.isBuff = true;
							surge.isPersistent = surgeCheck.isPersistent;
							surge.SpawnParticle(surgeCheck.GetSpawnedParticle());
							surge.Init(who,who,surgeCheck.amount,-1);
							var s = who.gameObject.AddComponent<ScaleOverTime>();
							s.percent = surgeCheck.amount;
							s.scaleSpeed = 1f;
							surge.AddScaleOverTime(s);
							
							Debug.Log("Coping ScaleOverTime from "+_caster+" to "+who+" : "+s.percent+" / "+s.scaleSpeed);
							who.UpdateTab();
						}
					}
					if (OPT_CopyCasterHealth == cm)
					{
						if (_caster.GetHealth() > 0)
						{
							who.SetHealth(_caster.GetHealth());
							who.UpdateTab();
						}
					}
					who.mobAnimControllerScript.PlayAnim("doDeploy");
				}
				
			}
			else
			{
				if (who != null) SafetyKill(who);
			}
		}
		else
		{
			if (who != null) SafetyKill(who);
		}
	}
	
	private void SafetyKill(Character who)
	{
		if (who)
		{
			Debug.Log("Doing safety kill on "+who.gameObject+" - caster is dead!");
			who.DoDeath();
		}
	}
	
	/// <summary>
	/// Puts the target 1.5 units right of its slot when its parent sits at positive local x,
	/// otherwise 1.5 left; the target must have a parent.
	/// </summary>
	private void SetSummonPosition(Character target)
	{
		var position = target.gameObject.transform.localPosition;
		if (target.gameObject.transform.parent.transform.localPosition.x > 0)
		{
			position.x = 1.5f;
		}
		else
		{
			position.x = -1.5f;
		}
		target.gameObject.transform.localPosition = position;
	}
	
	public override void MarchComplete(Character marcher)
	{
		// Do Nowt
	}
	
	/// <summary>
	/// With castBone and a FollowTransform the effect tracks the bone; otherwise it sits at the
	/// caster's hit effect point.
	/// </summary>
	private void DoCastParticle()
	{
		if (castParticle)
		{
			var p = Instantiate(castParticle);
			p.transform.parent = CombatManagerScript.BattleBox.transform;			
			if (castBone) 
			{
				var fT = p.GetComponent<FollowTransform>();
				if (fT) fT.targetTransform = castBone;
				else p.transform.position = _caster.myHitFx.transform.position;
			}
			else
			{
				p.transform.position = _caster.myHitFx.transform.position;
			}
		}
	}
	
	public override void CastEvent()
	{
		if (!IsActive) return;
		DoCastParticle();
	}
}
