/*
 * Implements a party-wide defensive ability. Executing it plays a sound, attaches a visual effect
 * to the caster's tab and adds an EFFECT_HitTheDeck component to every player character, carrying
 * this ability's reduction values. It then cuts each mob's threat toward every player other than
 * the caster. SetLeveledStats, which Init calls, sets the level-dependent values that the text and
 * tooltip builders read. EffectEnded later removes the component from each player.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Ability_HitTheDeck : Ability 
{
		//current values
		private float _dmgReduction;
		/// <summary>
		/// Fraction of each mob's threat that non-caster allies lose at cast time, e.g. 0.2 at rank
		/// 2.
		/// </summary>
		private float _threatReduction;
		private float _dmgNerf;
		
		//base values
		private float _dmgNerf_base = 0.8f;
		private float _dmgNerf_perPoint = -0.166f;
		
		/// <summary>
		/// Health cap passed to each effect as a fraction of max health; the rank 3 text shows it
		/// as 10%.
		/// </summary>
		private float _maxHealthAmount = 0.1f;

		override public void Init()
		{
				_name = "Hit the Deck!"; 
				_cooldown = 3;
				_dmgMod = 0;
				_tuMod = 1.0f;
				_duration = 1;
				// Runs last so the leveled values exist before any text or tooltip reads them.
				SetLeveledStats(PointsInvested());
		}
		
		override public void SetLeveledStats(int points)
		{
				// Ranks 0 and 1 share values; any other point count leaves the fields as they
				// were.
				switch (points)
				{
						case 0: 
								_dmgReduction = 0.1f;
								_threatReduction = 0.1f;
								_dmgNerf = 0.8f;
						break;
						case 1:
								_dmgReduction = 0.1f;
								_threatReduction = 0.1f;
								_dmgNerf = 0.8f;
						break;
						case 2:
								_dmgReduction = 0.3f;
								_threatReduction = 0.2f;
								_dmgNerf = 0.65f;	
						break;	
						case 3:
								_dmgReduction = 0.5f;
								_threatReduction = 0.3f;
								_dmgNerf = 0.50f;
						break;
				}
		}
		
		public override string GetDescriptiveText()
		{
				string ret = string.Empty;
				// Values are stored as fractions and shown as rounded percentages, e.g. 0.3
				// becomes 30%.
				ret += "All allies gain " + Mathf.Round(_dmgReduction * 100) + "% damage reduction, ";
				ret += "reduce their threat immediately by " + Mathf.Round(_threatReduction * 100) + "%, ";
				ret += "and cause " + Mathf.Round(_dmgNerf * 100) + "% less damage. ";
				if(PointsInvested() >= 3) ret += "Allies can not lose more than 10% of their max health while under the effects of " + _name + " ";
				ret += "Effect persists until the Soldier's next turn. ";
			
				return ret; 	
		}
		
		public override string GetMenuText()
		{
				string ret = string.Empty;
				ret += "All allies gain " + Mathf.Round(_dmgReduction * 100) + "% damage reduction, ";
				ret += "reduce their threat immediately by " + Mathf.Round(_threatReduction * 100) + "%, ";
				ret += "and cause " + Mathf.Round(_dmgNerf * 100) + "% less damage. ";
				if(PointsInvested() >= 3) ret += "Allies can not lose more than 10% of their max health while under the effects of " + _name + " ";
				ret += "Effect persists until the Soldier's next turn. \n";
			
				return ret; 	
		}
		
		public override string GetMenuText_NextLevel()
		{
				string ret = string.Empty;
				ret += "All allies gain " + lC + Mathf.Round(_dmgReduction * 100) + "%" + lCe +      " damage reduction, ";
				ret += "reduce their threat immediately by " + lC + Mathf.Round(_threatReduction * 100) + "%" + lCe + ", ";
				ret += "and cause " + lC + Mathf.Round(_dmgNerf * 100) + "%" + lCe + " less damage. ";
				ret += "Effect persists until the Soldier's next turn. ";
				// Shows the rank 3 health cap only when exactly 2 points are invested, i.e. when
				// the next point unlocks it.
				if(PointsInvested() == 2) ret += _rankThreeText + lC + "Allies can not lose more than 10% of their max health while under the effects of " + _name + lCe + " ";
				return ret; 	
		}
		
		public override int GetTuCost()
		{
				// Scales the weapon TU cost by _tuMod, rounds it to a multiple of 5, then adds the
				// caster's modifier. E.g. a 40 TU weapon with _tuMod 1 and modifier 0 gives 40/5 =
				// 8, then 8*5 = 40; results under 5 are raised to 5.
				int ret = (int)((Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5) + _casterTuMod);	
				if(ret < 5) ret = 5;
				return ret;
		}
		
		override public int GetTooltip(FloatingTooltipController tooltip)
		{
				int ret = -1;
				ret = GetTuCost();
				tooltip.text_TU.text = ret + " Time Units";
				tooltip.text_title.text = _name;
				
				string special = string.Empty;
				special += "Allies take " + Mathf.Round(_dmgReduction * 100) + "% reduced damage, ";
				special += "reduce Threat by " + Mathf.Round(_threatReduction * 100) + "%, ";
				special += "and cause " + Mathf.Round(_dmgNerf * 100) + "% less damage. \n";
				special += "Persists until the Soldier's next turn. ";

				tooltip.text_special.text = special;
	
				tooltipCreated = tooltip;
				
				return ret;	
		}

		override public IEnumerator Execute()
		{
				//play fmod event
				PlayPositionalFMODEvent("event:/abilities/soldier/hit_the_deck", _caster);
				//apply effect
				GameObject ob = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/HitTheDeck/HitTheDeck_Effect"),_caster.GetTab().gameObject.transform.position, Quaternion.identity);
				ob.transform.parent = _caster.GetTab().gameObject.transform;
				ob.transform.localPosition = Vector3.zero;
				//affect all player party members
				Character[] charar = CombatManagerScript.GetPlayerArray();
				// Every player gets its own new effect component, the caster included.
				foreach(Character c in charar) ApplyEffect(c);
				//reduce threat
				Character[] npcs = CombatManagerScript.GetMobArray();
				for(int i = 0; i < npcs.Length; i++)
				{
						foreach(Character c in charar)
						{
								// The caster's own threat is left untouched; only the other allies
								// shed threat.
								if(c != _caster)
								{
										int ThreatForChar = npcs[i].mobBattleAi.GetThreatTracker().GetThreatForTarget(c);
										int adjust = 0;
										if(ThreatForChar != 0)
										{
												// Truncation toward zero means small threat may not
												// change: 55 threat at 0.2 gives -11, but 7 at 0.1
												// gives (int)-0.7 = 0.
												adjust = (int)(ThreatForChar * -_threatReduction);
												npcs[i].mobBattleAi.GetThreatTracker().AdjustThreat(c, adjust);
										}
								}
						}
				}
				Complete(0.5f);
				// The method is not an iterator, so all the work above runs as soon as it is
				// called; callers iterating the result get no elements.
				return Enumerable.Empty<object>().GetEnumerator();
		}
		
		void ApplyEffect(Character target)
		{
				// A fresh component is added on each call, so the values set below belong to this
				// cast.
				EFFECT_HitTheDeck effect = target.gameObject.AddComponent<EFFECT_HitTheDeck>();
				effect.target = target;
				if(target == _caster) effect.isCaster = true;
				effect.reference = this;
				// Reductions are passed negated, so at rank 3 the effect receives -0.5 for 50%.
				effect._dmgReduction = -_dmgReduction;
				effect._dmgNerf = -_dmgNerf;
				effect.maxHealthAmount = _maxHealthAmount;
				// Init runs only after every field above is set.
				effect.Init();
		}
		
		public override void EffectEnded()
		{
				Character[] charar = CombatManagerScript.GetPlayerArray();
				foreach(Character c in charar) CancelEffect(c);
		}
		
		void CancelEffect(Character target)
		{
				EFFECT_HitTheDeck effect = target.gameObject.GetComponent<EFFECT_HitTheDeck>();
				// Characters without the component are skipped.
				if(effect != null) effect.RemoveEffect();
		}
}
