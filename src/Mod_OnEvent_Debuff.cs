/*
 * Applies a configurable debuff or legendary effect when a chosen combat event fires for the item
 * carrying this mod. Activate attaches one event component, picked by the first set trigger flag,
 * and hands it this mod and the item. The Event_ overrides then check their trigger flag,
 * ClassCheck and RollCheck, store the item in tempItem and call TriggerDebuff. TriggerDebuff
 * targets either the given character or every mob, and DoDebuff builds whatever the DEBUFF_ flags
 * select. tempItem must be set before TriggerDebuff, because the burn, corrupt and blind paths
 * read the owner from it.
 */
using UnityEngine;


[System.Serializable]
public class Mod_OnEvent_Debuff : Mod
{
	/// <summary>
	/// Element used for the resistance change and for the direct damage dealt by DealDamage,
	/// Fallout and Ktulu.
	/// </summary>
	public ElementType ElementType = ElementType.Physical;

	/// <summary>
	/// Percent chance passed to RollCheck by the event handlers; 100 by default.
	/// </summary>
	public int Chance = 100;

	//events that can apply the debuff
	public bool OnHit = false;
	public bool OnCrit = false;
	public bool OnGetHit = false;
	/// <summary>
	/// Only read by Event_OnGetHit: when set, non-critical hits are ignored.
	/// </summary>
	public bool REQ_GetHitIsCritical = false;
	public bool OnCombatKickoff = false;
	public bool OnLoseShield = false;
	/// <summary>
	/// Has no branch in Activate; it only narrows OnLoseShield so the debuff fires when the shield
	/// is drained.
	/// </summary>
	public bool OnShieldDestroyed = false;
	/// <summary>
	/// ElementType.Null turns this trigger off; any other value fires on damage of exactly that
	/// element.
	/// </summary>
	public ElementType OnDealElementalDamage = ElementType.Null;
	//events that can apply the debuff ^

	//other events
	public bool OnDebuffed_Slow = false;
	public bool OnDebuffed_Blind = false;
	public bool OnDebuffed_Burn = false;
	//other events ^

	//the actual debuffs
	public bool DEBUFF_Stun = false;
	public bool DEBUFF_AmpCrit = false;
	public bool DEBUFF_Dmg = false;
	public bool DEBUFF_DmgTaken = false;
	public bool DEBUFF_Hit = false;
	public bool DEBUFF_Armor = false;
	public bool DEBUFF_Confuse = false;
	public bool DEBUFF_Threat = false;
	public bool DEBUFF_DealShieldDamage = false;
	public bool DEBUFF_DealWeaponDamage = false;
	public bool DEBUFF_ElementalResistance = false;
	/// <summary>
	/// The LEGENDARY flags replace the regular debuffs. Bleed, HealthDamage and DestroyShield are
	/// checked only in Event_OnCrit, and the two AllEnemies flags only in DoDebuff.
	/// </summary>
	public bool DEBUFF_LEGENDARY_Bleed = false;
	public bool DEBUFF_LEGENDARY_HealthDamage = false;
	public bool DEBUFF_LEGENDARY_DestroyShield = false;
	public bool DEBUFF_LEGENDARY_BurnDmgAllEnemies = false;
	public bool DEBUFF_LEGENDARY_CorruptDmgAllEnemies = false;
	//the actual debuffs ^

	//debuff particles
	public GameObject DEBUFF_Particle;
	//debuff particles ^

	//settings and info
	public bool REQ_Stun = false;
	/// <summary>
	/// Its meaning depends on the debuff: a flat effect amount, or a fraction of threat, armor, max
	/// health or weapon damage, or the upper bound of shield pips removed.
	/// </summary>
	public float debuff_amount = 0;
	public string debuff_displayName = string.Empty;
	/// <summary>
	/// When non-empty, effects with this internal name are removed from the target before a new one
	/// is added, so reapplying refreshes the effect instead of piling it up.
	/// </summary>
	public string debuff_internalName = string.Empty;
	public int debuff_duration = 1;
	public bool debuff_isPersistent = false;
	/// <summary>
	/// Makes TriggerDebuff ignore the passed character and walk the mob array instead.
	/// </summary>
	public bool debuffAllEnemies = false;
	//settings and info ^


	private CombatManager CM;

	//temp
	InventoryItem tempItem;
	//temp ^

	public override void Activate(InventoryItem ite)
	{
		base.Activate(ite);
		//add the mod component that carries the events
		OnEventMod onEventMod = null;
		// Only the first set trigger in this else-if order gets a component, so setting two
		// triggers attaches just the earlier one.
		if(OnHit)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnHit");
		}
		else if(OnDebuffed_Slow)
		{
			// The three OnDebuffed variants share one component type and differ only in which flag
			// is set on it.
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnDebuffed");
			if(onEventMod){
				(onEventMod as OnEventMod_OnDebuffed).onSlow = true;
			}
		}
		else if(OnDebuffed_Blind)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnDebuffed");
			if(onEventMod){
				(onEventMod as OnEventMod_OnDebuffed).onBlind = true;
			}
		}
		else if(OnDebuffed_Burn)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnDebuffed");
			if(onEventMod){
				(onEventMod as OnEventMod_OnDebuffed).onBurn = true;
			}
		}
		else if(OnGetHit)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnGetHit");
		}
		else if(OnCombatKickoff)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnCombatKickoff");
		}
		else if(OnLoseShield)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnReducePips");
		}
		else if(OnDealElementalDamage != ElementType.Null)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnDealDamage");
		}
		else if(OnCrit)
		{
			onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnCrit");
		}
		//add the mod component that carries the events ^
		onEventMod.Reference = this;
		onEventMod.Item = _item;
	}
	public override void OnLoad(InventoryItem ite) // due to inheritance, need to redefine this
	{
		// Loading reuses Activate so a restored item gets its event component again.
		Activate(ite);
	}
	//events

	//other / used by OnEventMod_OnDebuffed
	public override void Event_OnDebuffed(InventoryItem item, Character target, Effect effect)
	{
		// When the roll passes, Cleanse is called on the incoming effect with the item's display
		// name; no DEBUFF_ effect is applied here.
		if(RollCheck(item, Chance))
		{
			if(effect != null)
			{
				tempItem = item;
				effect.Cleanse(tempItem.GetDisplayName());
			}
		}
	}
	//other / used by OnEventMod_OnDebuffed ^

	public override void Event_OnCrit(InventoryItem item, Character target, float damage)
	{
		//debug
		bool isDEBUGON = true;
		//debug


		if(!target){return;}
		// This handler acts only on mobs, and with REQ_Stun set the mob must also be stunned.
		if(!target.GetIsMob()){return;}

		if(REQ_Stun){
			if(!target.GetIsStunned()){return;}
		}

		if(OnCrit)
		{
			if(ClassCheck(item))
			{
				if(RollCheck(item, Chance))
				{
					tempItem = item;
					// isDEBUGON is always true, so each comparison just tests the flag. The first
					// set legendary flag wins, in the order Bleed, DestroyShield, HealthDamage;
					// otherwise the regular debuff runs.
					if(DEBUFF_LEGENDARY_Bleed == isDEBUGON)
					{
						BleedTarget(item, target);
					}
					else if(DEBUFF_LEGENDARY_DestroyShield == isDEBUGON)
					{
						DestroyShield(target);
					}
					else if(DEBUFF_LEGENDARY_HealthDamage == isDEBUGON)
					{
						print("Naz damage");
						HealthDamageTarget(item, target);
					}
					else
					{
						TriggerDebuff(target);
					}
				}
			}
		}
	}

	void Fallout()
	{
		// Without a CombatManager instance nothing happens.
		if(CombatManager.GetInstance()) //compatibility with shop
		{
			Ability abil;
			if(tempItem.GetOwner())
			{
				// An Ability on the owner is required because the burn is applied through it.
				abil = tempItem.GetOwner().gameObject.GetComponentInChildren<Ability>();
				if(!abil){return;}
			}
			else{return;}

			// Example: average weapon damage 20 and debuff_amount 1.5 give dmg 30. Each mob then
			// gets a burn of 10 (integer division by 3) with 3 as the last argument, followed by
			// 30 direct damage.
			int dmg = (int)(tempItem.GetOwner().Inventory.GetWeapon().GetAverageDamage() * debuff_amount);
			for (int i = 0; i < CombatManager.GetInstance().GetMobArray().Length; i++)
			{
				var tmob = CombatManager.GetInstance().GetMobArray()[i];
				if (tmob && abil)
				{
					abil.ApplyBurn(tmob, tempItem.GetOwnerCombatClone(), dmg / 3, 3);
					tmob.SetDamageSource(debuff_displayName);
					tmob.TakeDamage(tempItem.GetOwnerCombatClone(), dmg, ElementType);
				}
			}
		}
	}

	void Ktulu()
	{
		if(CombatManager.GetInstance()) //compatibility with shop
		{
			Ability abil;
			if(tempItem.GetOwner())
			{
				abil = tempItem.GetOwner().gameObject.GetComponentInChildren<Ability>();
				if(!abil){
					Debug.Log("no abil to use found on "+tempItem.GetOwner(), tempItem.GetOwner());
					return;
				}
			}
			else{
				Debug.Log("Could not find owner of "+tempItem, tempItem.gameObject);
				return;
			}

			// Same damage formula as Fallout, but each mob receives a corrupt effect instead of a
			// burn before the direct hit.
			int dmg = (int)(tempItem.GetOwner().Inventory.GetWeapon().GetAverageDamage() * debuff_amount);
			print(this+" deals "+debuff_displayName+" damage : "+dmg);
			for (int i = 0; i < CombatManager.GetInstance().GetMobArray().Length; i++)
			{
				var tmob = CombatManager.GetInstance().GetMobArray()[i];
				if (tmob && abil)
				{
					abil.ApplyCorrupt(tmob, tempItem.GetOwnerCombatClone());
					tmob.SetDamageSource(debuff_displayName);
					tmob.TakeDamage(tempItem.GetOwnerCombatClone(), dmg, ElementType);
				}
			}
		}
	}

	void DestroyShield(Character t)
	{
		if(!t){return;}
		if(!t.GetIsAlive()){return;}

		// Float Random.Range includes both ends and the cast truncates, so debuff_amount 4 removes
		// 1 to 3 pips, or 4 only on an exact maximum roll.
		t.RemoveShieldPips((int)UnityEngine.Random.Range(1f, debuff_amount));
	}
	void HealthDamageTarget(InventoryItem i, Character t)
	{
		// Only a weapon can deal this damage. It uses the weapon's element and the owner's combat
		// clone.
		var weapon = i as Item_Weapon;
		if(!weapon){return;}
		if(!t){return;}
		if(!t.GetIsMob()){return;}
		if(!t.GetIsAlive()){return;}

		tempItem = i;

		t.SetDamageSource(debuff_displayName);
		print(t+" takes "+Mathf.Round(t.GetMaxHealth() * debuff_amount)+" health damage");
		// Example: max health 200 and debuff_amount 0.05 deal 10 damage.
		t.TakeDamage(weapon.GetOwnerCombatClone(), t.GetMaxHealth() * debuff_amount, false, false, false, weapon.elementType);
	}
	void BleedTarget(InventoryItem i, Character t)
	{
		var weapon = i as Item_Weapon;
		if(!weapon){return;}
		tempItem = weapon;
		if(!t){return;}
		if(!t.GetIsAlive()){return;}
		if(!t.GetIsMob()){return;}

		float amount = t.GetMaxHealth() * debuff_amount;
		int stacks = 1;



		//get existing stacks and destroy them
		var effectsToMod = t.gameObject.GetComponents<EFFECT_Bleed>();
		// Existing Soulbleed stacks are merged into the new effect: their amounts and stack counts
		// are added and the old components removed. Example: one old bleed with amount 8 and 2
		// stacks, plus a new 5, gives damage 13 and 3 stacks.
		foreach (Effect effect in effectsToMod)
		{
			if(effect){
				if(effect.internal_name == "LEGENDARY_SLIVER_BLEED")
				{
					amount += effect.amount;
					stacks += effect.GetStackCount();
					effect.RemoveEffect();
				}
			}
		}


		// The merged bleed is rebuilt as one persistent Energy effect whose display name carries
		// the stack count as a numeral.
		var e = t.gameObject.AddComponent<EFFECT_Bleed>();
		e.caster = weapon.GetOwnerCombatClone();
		e.target = t;
		e.internal_name = "LEGENDARY_SLIVER_BLEED";
		e.showAsDebuff = true;
		e.elementType = ElementType.Energy;
		e.damage = amount;
		e.SetStackCount(stacks);
		e.display_name = "Soulbleed "+TextFormatter.IntToNumeral(e.GetStackCount());
		e.isPersistent = true;
		if(DEBUFF_Particle != null)
		{
			e.SpawnParticle(DEBUFF_Particle);
		}

		// The floor of 1 is applied after setup, so a target with tiny max health still bleeds.
		if(e.damage < 1){e.damage = 1;}
	}

	public override void Event_OnDealDamage(InventoryItem item, Character victim, float damage, bool isCritical, ElementType type)
	{
		if(OnDealElementalDamage != ElementType.Null)
		{
			if(OnDealElementalDamage == type)
			{
				if(ClassCheck(item))
				{
					if(RollCheck(item, Chance))
					{
						tempItem = item;
						TriggerDebuff(victim);
					}
				}
			}
		}
	}
	public override void Event_OnReducePips(InventoryItem item, Character target, float pips)
	{
		if(OnLoseShield)
		{
			if(ClassCheck(item))
			{
				if(RollCheck(item, Chance))
				{
					// The debuff goes to whoever last attacked the shield holder, so without one
					// there is nothing to do.
					if(target.lastAttacker)
					{
						if(OnShieldDestroyed)
						{
							if(item as Item_Shield)
							{
								// With OnShieldDestroyed the loss must drain the shield. Capacity
								// 3 and 3 pips lost gives 0 and triggers; losing 2 pips does not.
								if((item as Item_Shield).GetCurrentCapacity() - pips <= 0)
								{
									tempItem = item;
									TriggerDebuff(target.lastAttacker);
								}
							}
						}
						else
						{
							tempItem = item;
							TriggerDebuff(target.lastAttacker);
						}
					}
				}
			}
		}
	}
	public override void Event_OnHit(InventoryItem item, Character target, float damage)
	{
		if(OnHit)
		{
			if(ClassCheck(item))
			{
				if(RollCheck(item, Chance))
				{
					tempItem = item;
					TriggerDebuff(target);
				}
			}
		}
	}
	public override void Event_OnGetHit(InventoryItem item, Character target, float damage, bool isCritical, ElementType type)
	{
		//debug
		bool isDEBUGON = true;
		//debug

		if(OnGetHit)
		{
			if(!isCritical)
			{
				// isDEBUGON is always true, so non-critical hits are skipped exactly when
				// REQ_GetHitIsCritical is set.
				if(REQ_GetHitIsCritical == isDEBUGON)
				{
					return;
				}
			}

			if(ClassCheck(item))
			{
				if(RollCheck(item, Chance))
				{
					tempItem = item;
					TriggerDebuff(target);
				}
			}
		}
	}
	public override void Event_OnCombatKickoff(InventoryItem item, Character target)
	{
		if(OnCombatKickoff)
		{
			if(ClassCheck(item))
			{
				if(RollCheck(item, Chance))
				{
					tempItem = item;
					TriggerDebuff(target);
				}
			}
		}
	}

	void TriggerDebuff(Character c)
	{
		// With debuffAllEnemies set the passed character is ignored and every non-null mob is
		// handled in turn; the all-enemy legendary effects stop after the first living mob.
		if(debuffAllEnemies)
		{
			if(!CM){
				// The CombatManager is fetched once and cached in CM.
				CM = CombatManager.GetInstance();
			}
			Character[] mobArray = CM.GetMobArray();
			foreach (Character t in mobArray)
			{
				if(t)
				{
					bool wasLivingMob = t.GetIsMob() && t.GetIsAlive();
					DoDebuff(t);
					if(wasLivingMob && (DEBUFF_LEGENDARY_BurnDmgAllEnemies || DEBUFF_LEGENDARY_CorruptDmgAllEnemies))
					{
						break;
					}
				}
			}
		}
		else
		{
			DoDebuff(c);
		}
	}

	void DoDebuff(Character c)
	{
		//debug
		bool isDEBUGOFF = true;
		//debug

		if(c)
		{
			if(c.GetIsMob())
			{
				if(c.GetIsAlive())
				{
					// The all-enemy legendary effects already loop over every mob, so with
					// debuffAllEnemies set they run only once.
					if(DEBUFF_LEGENDARY_BurnDmgAllEnemies)
					{
						Fallout();
					}
					else if(DEBUFF_LEGENDARY_CorruptDmgAllEnemies == isDEBUGOFF)
					{
						Ktulu();
					}
					else
					{
						float amount = debuff_amount;

						var componentsOnTarget = c.gameObject.GetComponents<Effect>();
						Effect usedEffect = null;
						// An empty debuff_internalName skips this removal.
						if(debuff_internalName != string.Empty)
						{
							foreach (Effect efx in componentsOnTarget)
							{
								if(efx)
								{
									if(efx.internal_name != string.Empty)
									{
										if(efx.internal_name == debuff_internalName)
										{
											efx.RemoveEffect();
										}
									}
								}
							}
						}

						// The blind path goes through the owner's Ability and excludes every other
						// regular debuff in this call.
						if(DEBUFF_Hit)
						{
							//special case: send blind v

							if(tempItem.GetOwner())
							{
								Ability abil = tempItem.GetOwner().gameObject.GetComponentInChildren<Ability>();
								if(abil){
									abil.ApplyBlind(c, tempItem.GetOwnerCombatClone());
								}
								else
								{
									Debug.Log("no abil to use found on "+tempItem.GetOwner(), tempItem.GetOwner());
								}
							}
							else{
								Debug.Log("Could not find owner of "+tempItem, tempItem.gameObject);
							}

							//special case: send blind ^
						}
						else
						{
							if(DEBUFF_Stun)
							{
								var res = c.gameObject.AddComponent<EFFECT_Stun>();
								// The stunned character is passed as both of the first two
								// arguments, followed by debuff_amount and 1.
								res.Init(c, c, debuff_amount, 1);
								res = null;
							}
							// These flags are independent. Each effect flag below adds a component
							// and overwrites usedEffect, so only the last one assigned is
							// configured and initialised at the end.
							if(DEBUFF_ElementalResistance)
							{
								usedEffect = c.gameObject.AddComponent<EFFECT_ModResistance>();
								(usedEffect as EFFECT_ModResistance).ModResistanceTo(ElementType, debuff_amount);
								usedEffect.isDebuff = true;
							}
							if(DEBUFF_Dmg)
							{
								usedEffect = c.gameObject.AddComponent<EFFECT_ModDamageCaused>();
							}
							if(DEBUFF_DmgTaken)
							{
								usedEffect = c.gameObject.AddComponent<EFFECT_ModDamageTaken>();
							}
							if(DEBUFF_AmpCrit)
							{
								usedEffect = c.gameObject.AddComponent<EFFECT_ModCritResistance>();
							}
							if(DEBUFF_Confuse)
							{
								usedEffect = c.gameObject.AddComponent<EFFECT_Confusion>();
							}
							if(DEBUFF_Threat)
							{
								if(usedEffect){
									// Threat discards any effect added above, so the final Init
									// does not run on it.
									Destroy(usedEffect);
								}

								if(_item)
								{
									if(_item.GetOwnerCombatClone())
									{
										float th = c.mobBattleAi.GetThreatTracker().GetThreatForTarget(_item.GetOwnerCombatClone());
										// The threat change scales the owner's current threat on
										// this mob: 40 with debuff_amount 0.5 adds 20. With no
										// threat there is no change.
										if(th > 0)
										{
											th *= debuff_amount;
											c.ModThreat(_item.GetOwnerCombatClone(), (int)th);
										}
									}
								}
							}
							if(DEBUFF_Armor)
							{
								if(usedEffect){
									Destroy(usedEffect);
								}

								var armored = c.gameObject.GetComponent<EFFECT_Armored>();

								if(armored)
								{
									Item_Armor ar = armored.myArmor;
									if(ar)
									{
										// Reduction drops by the rounded-up fraction: 10 with
										// debuff_amount 0.25 loses ceil(2.5) = 3, leaving 7. The
										// armor is destroyed only when the result goes below 0,
										// not at exactly 0.
										float baseDamageReduction = ar.DamageReduction;
										float reductionIncrease = Mathf.Ceil(baseDamageReduction * amount);

										ar.DamageReduction -= reductionIncrease;

										if(ar.DamageReduction < 0)
										{
											ar.DamageReduction = 0;
											armored.DestroyArmor();
										}
									}

									armored.RefreshArmorRating();
								}
							}
							if(DEBUFF_DealShieldDamage)
							{
								// Shield damage needs this mod's own item to be a shield and uses
								// its absorb value for the owner; weapon damage likewise needs a
								// weapon and uses its average damage.
								var s = _item as Item_Shield;
								if(s)
								{
									DealDamage(c, _item, s.GetDamageAbsorb(_item.GetOwnerCombatClone()));
								}
							}
							if(DEBUFF_DealWeaponDamage)
							{
								var s = _item as Item_Weapon;
								if(s)
								{
									DealDamage(c, _item, s.GetAverageDamage());
								}
							}
							if(usedEffect)
							{
								// The remaining effect takes the configured names, persistence,
								// amount and duration, with the owner's combat clone as caster.
								usedEffect.internal_name = debuff_internalName;
								if(debuff_displayName != string.Empty){usedEffect.display_name = debuff_displayName;}
								usedEffect.isPersistent = debuff_isPersistent;
								usedEffect.Init(c, _item.GetOwnerCombatClone(), amount, debuff_duration);
							}
						}
					}
				}
			}
		}
	}
	void DealDamage(Character t, InventoryItem item, float damage)
	{
		float amount = debuff_amount * damage;
		// The floor of 1 applies before the target checks. Shield absorb 12 with debuff_amount 0.5
		// deals 6, and 0.01 still deals 1.
		if(amount < 1){amount = 1;}

		if(!t){return;}
		if(!t.GetIsAlive()){return;}

		t.SetDamageSource(debuff_displayName);
		t.TakeDamage(item.GetOwnerCombatClone(), amount, ElementType);
	}
}
