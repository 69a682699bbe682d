/*
 * Implements the Flare ability, which deals scaled weapon damage and marks the target so that
 * attacks on it hit more often, crit more often and face less dodge. Init sets base stats and then
 * calls SetLeveledStats, whose per-rank values feed both the text builders and the mark. Execute
 * plays sound and a flare particle, waits, rolls damage and on a hit attaches an
 * EFFECT_MarkedTarget carrying copies of acc, crit, dodge and duration, adding blind at rank 2 and
 * burn at rank 3. The spawned flare object is shared through flareEffect: DoAttackParticle creates
 * it, ApplyEffect hands it to the mark, and CombatStart destroys any leftover.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_MarkTarget : Ability
{
        public GameObject flareEffect;
        int acc;
        float crit;
        int dodge;
        /// <summary>
        /// The mark most recently added by ApplyEffect; the miss branch of Execute uses it to
        /// remove that mark.
        /// </summary>
        EFFECT_MarkedTarget effect;
                        
        public override void Init()
        {
        	_name = "Flare";
        	_cooldown = 3;
        	_dmgMod = 0.2f;	//starting dmgMod
        	_tuMod = (0.25f);
        	_duration = 4;
        	_hitMod = 30;
        	// Ranks 0 to 3 overwrite the starting _dmgMod of 0.2, so that value only stands for
        	// other point counts, which also leave crit, acc and dodge at zero.
        	SetLeveledStats(PointsInvested());
        }
        
        public override void SetLeveledStats(int points)
        {
        	switch (points)
        	{
        		// Ranks 0 and 1 share one stat set. For example, rank 2 gives +12 accuracy, 8%
        		// crit, -25 dodge and 35% weapon damage.
        		case 0:
				case 1:
        			crit = 0.05f;
        			acc = 8;
        			dodge = 15;
        			_dmgMod = 0.3f;
        			break;
				case 2:
					crit = 0.08f;
					acc = 12;
                    dodge = 25;
					_dmgMod = 0.35f;
					break;
				case 3:
					crit = 0.1f;
                    acc = 15;
                    dodge = 30;
					_dmgMod = 0.4f;
					break;
        	}
        }
        
        public override void CombatStart()
        {
        	if(flareEffect)
				Destroy(flareEffect);
        }
        
        public override string GetDescriptiveText()
        {
        	string str = string.Empty;
        	
        	// A fraction is shown as a percentage by rounding it times 100, so 0.35 becomes 35.
        	str = (str + ("Deal " + lC + Mathf.Round(_dmgMod * 100)) + "%" + lCe + " weapon damage and ");
        	
        	str = (str + ("mark the target, boosting hit chance of attacks on them " + lC + acc) + "%" + lCe + ", ");
        	str = (str + ("critical hit chance " + lC + Mathf.Round(crit * 100)) + "%" + lCe + ", ");
        	str = (str + ("and reducing dodge chance " + lC + dodge) + "%" + lCe + ". ");
        	
        	str = (str + ("\n\n" + _name + " has a bonus " + lC + "+" + _hitMod) + "%" + lCe + " hit chance. Lasts " + _duration + " turns.");
        	
        	if(PointsInvested() >= 2)
        	{
        		str = (str + ("\n\nTargets are also afflicted with " + blindWord + ", reducing hit chance " + lC + blindAmount) + "%" + lCe + " for " + blindDuration + " turns");
        		
        		if(PointsInvested() >= 3)
        			str = (str + (" and " + burnWord + " for " + lC + Mathf.Round(burnDmg * 100)) + "%" + lCe + " of damage over " + burnDmgDuration + " turns.");
        		else
        			str = (str + ".");        		
        	}
        	
			return str;
		}
        
        public override string GetMenuText()
        {
			string txt = GetDescriptiveText();
			
			// At rank 0 both the blind and the burn previews are appended, at rank 1 only the burn
			// preview, and from rank 2 on neither.
			if(PointsInvested() < 1)
        		txt = (txt + "\n" + _rankTwoTextPreview + lG + "Blind the target, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + lCe);
        	if(PointsInvested() < 2)
        		txt = (txt + "\n" + _rankThreeTextPreview + lG + "Burn the target for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe);
        	
        	return txt;
        }
        
        public override string GetMenuText_NextLevel()
        {
			string str = string.Empty;
			
			// Reads the current acc, crit and dodge fields, so the numbers are whatever
			// SetLeveledStats last set.
			str = (str + ("Accuracy increases to " + lC + acc) + "%" + lCe + ", ");
        	str = (str + ("critical hit chance to " + lC + Mathf.Round(crit * 100)) + "%" + lCe + ", ");
        	str = (str + ("and target dodge chance reduced by " + lC + dodge) + "%" + lCe + ". ");
        	
        	if(PointsInvested() == 1)
        		str = (str + "\n" + _rankTwoText + lC + "Blind the target, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + lCe);
        	if(PointsInvested() == 2)
        		str = (str + "\n" + _rankThreeText + lC + "Burn the target for " + Mathf.Round(burnDmg * 100) + "% of damage dealt " + burnDmgDuration + " turns." + lCe);
			
			return str;
        }
                
        void DoAttackParticle()
		{
			// Spawns the flare slightly above and in front of the target, then mirrors it when the
			// target's x scale is negative, so it faces the same way.
			flareEffect = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/MarkTarget/Soldier_FlareToss"), _target.transform.position + new Vector3(0, 0.02f, -0.1f), Quaternion.identity);
			
			if (_target.transform.localScale.x < 0)
			{
				Vector3 scale = flareEffect.transform.localScale;
				scale.x = -scale.x;
				flareEffect.transform.localScale = scale;
			}
			
			CombatManagerScript.AddToBattleBox(flareEffect);
		}
		
		public override int GetTuCost()
		{
			// Cost is the weapon cost divided into fives, scaled and rounded, then turned back
			// into fives before the caster modifier is added. For example, TUCost 40 with _tuMod
			// 0.25 gives 8 × 0.25 = 2, so 10 plus _casterTuMod, with a floor of 5.
			int cost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
			
			if (cost < 5)
			{
				cost = 5;
			}
			
			return cost;
		}
		
		public override bool RequirementsAreMet(Character caster, Character target)
		{
			if (target.gameObject.GetComponent<EFFECT_MarkedTarget>())
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		
    	public override int GetTooltip(FloatingTooltipController tooltip)
    	{
			int cost = -1;
			cost = GetTuCost();

			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			
			// Same scaling as Execute. For example, weapon damage 10–20 at 0.35 with a caster mod
			// of 0.1 gives 3.5–7, then 3.85–7.7, which is shown as "4 - 8".
			dmgMin = dmgMin * _dmgMod;
			dmgMax = dmgMax * _dmgMod;	
				
			if (_casterDmgMod != 0)
			{
				dmgMin += (dmgMin * _casterDmgMod);		
				dmgMax += (dmgMax * _casterDmgMod);
			}
			
			hC = GetHitChance();
			string hitTxt = GetHitString(hC);

			tooltip.text_TU.text = cost.ToString() + " Time Units";
	    	tooltip.text_title.text = _name;
	    	tooltip.text_hit.text = hitTxt;		
	    	tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			
			string txt = string.Empty;
			
			txt = txt + "Boost hit chance of attacks on target, crit chance, and reduce target dodge. ";
			
			if(PointsInvested() >= 2)
			{
				txt = (txt + "Blind ");
    			if(PointsInvested() >= 3)
    				txt = (txt + ("and Burn "));
    		
				txt = (txt + ("the target for 3 turns."));
			}
			
	    	tooltip.text_special.text = txt;
			
			tooltipCreated = tooltip;
			
			// The tooltip is still filled in, but an already marked target is flagged as a
			// failure, matching RequirementsAreMet.
			if(_target.gameObject.GetComponent<EFFECT_MarkedTarget>())
				AbilityFail("Target is already Flared");
			
            CombatTargetingScript.CreateElipse(_target, true);
			
			return cost;
    	}
    	
    	public override IEnumerator Execute()
        {
			PlaySound("event:/abilities/soldier/mark_target", _target);
			
			DoChromaEffect();			
			DoAttackParticle();
			// The pause lets the flare animation play before the hit resolves.
			yield return new WaitForSeconds(2.5f);
			
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			
			// Each cast rolls a value between min and max and applies the same modifiers the
			// tooltip shows.
			float damage = Random.Range(dmgMin, dmgMax);
			damage = damage * _dmgMod;			
			damage += (damage * _casterDmgMod);
			
			if (CombatManagerScript.HitCheck(_caster, _target, _hitMod))
			{	
				InflictDamage(_target, _caster, damage, true, true, true);
				ApplyEffect(_target);
				
				if (PointsInvested() >= 2)
				{
    				ApplyBlind(_target, _caster);
    				if (PointsInvested() >= 3)
    					ApplyBurn(_target, _caster, Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
				}
				
				ApplyShieldDamage(_target);
			}
			else
			{
				// On a miss, the mark is added and then removed through the stored effect
				// reference before the miss is reported.
				ApplyEffect(_target);
			
				if(effect)
					effect.RemoveEffect();
				
				DoAbility_Miss(_target, (int)damage);			
			}
			
			yield return new WaitForSeconds(0.5f);
			
           	Complete(0.1f);
        }
        
        void ApplyEffect(Character target)
        {
        	// A null or dead target gets no mark, and the effect field keeps its previous value.
        	if (!target)
        		return;
        	
        	if (target.GetIsAlive() == false)
        		return;
        	
        	// Any existing mark is removed first, so this path never stacks two marks on one
        	// target.
        	effect = target.gameObject.GetComponent<EFFECT_MarkedTarget>();
			
			if(effect != null)
       			effect.RemoveEffect();
			
        	effect = target.gameObject.AddComponent<EFFECT_MarkedTarget>();
        	effect.caster = _caster;
        	effect.target = target;
        	effect.acc = acc;
        	effect.crit = crit;
        	effect.dodge = dodge;
        	effect.flareEffect = flareEffect;
        	effect.duration = _duration;
        	effect.reference = this;
        	
			effect.SM_Init();
        }
}
