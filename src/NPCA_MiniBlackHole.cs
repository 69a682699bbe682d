/*
 * Combat ability that hits every living character in the combat manager's mob array for a fraction
 * of that character's max health, then makes itself stronger after each use. Execute initializes
 * once and spawns the portal effect only on the first run, then waits, calls Attack, and raises
 * the damage fractions, deathblow chance, portal size and spin. Attack calls DeathblowCheck on
 * each target it damages. A collapse roll whose chance rises by collapseChanceGrow after every run
 * can end the caster through DoNpcDeath. OnDestroy removes the spawned portal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NPCA_MiniBlackHole : MobAbility_Combat {
	
	/// <summary>
	/// Fractions of the target's max health. For example, max health 200 gives damage between 10
	/// and 20 on the first run, and between 20 and 40 after one growth step.
	/// </summary>
	public float minHealthDmg	= 0.05f;
	public float maxHealthDmg	= 0.1f;
	/// <summary>
	/// Compared in DeathblowCheck against Random.Range(0,101), so a value of 2 passes on rolls 0, 1
	/// or 2.
	/// </summary>
	public int	gibChance		= 2;
	
	public float minHealthGrow	= 0.05f;
	public float maxHealthGrow	= 0.1f;
	public int	gibChanceGrow	= 2;
	/// <summary>
	/// Starting at 0 means the first run can never collapse, because the roll requires a value
	/// above 0. Afterwards it becomes 1, then 2, and so on.
	/// </summary>
	public int	collapseChance	= 0;
	public int	collapseChanceGrow	= 1;
	
	private bool	init	= false;
	private GameObject particle;
	public string attackSound = "event:/abilities/engineer/junker_cropdust";
	
	public GameObject spawnParticle;
	private GameObject attackParticle;
	private GameObject attackParticleCore;
	private Spinner   attackParticleSpin;
	
	public float particleGrow		= 0.03f;
	public float spinGrow			= 5;
	
	private bool particleSpawned	= false;
	
	public override void Start () {
		_abilityName 		= "Gravity";
		_cooldown			= 0;
		TargetsOpponents	= true;
	}
	
	public override void OnDestroy() {
		if (Game.IsQuitting) return;
		if (attackParticle) Destroy(attackParticle);
		base.OnDestroy();
	}
	
	public override IEnumerator Execute () {
		// The guard makes SM_Init run only once per instance, not on every Execute.
		if (!init) {
			SM_Init();
			init	= true;
		}
		
		//Spawn portal
		if (!particleSpawned) {
			// particleSpawned is set even when spawnParticle is empty, so no spawn is tried later.
			// The core and spinner then stay null, and the growth steps skip them.
			if (spawnParticle) {
				attackParticle	= Instantiate(spawnParticle);
				Debug.Log("spawned " + attackParticle);
				CombatManagerScript.AddToBattleBox(attackParticle);
				attackParticle.transform.localScale		= Vector3.one;
				attackParticle.transform.localPosition	= Vector3.zero;
				
				// The prefab needs a child named PortalCore that carries a Spinner component.
				attackParticleCore				= attackParticle.transform.Find("PortalCore").gameObject;
				attackParticleCore.transform.localScale	= new Vector3(particleGrow,particleGrow,particleGrow);
				attackParticleSpin				= attackParticleCore.GetComponent<Spinner>();
				attackParticleSpin.spinSpeed	= spinGrow;
			}
			particleSpawned	= true;
		}
		PlaySound("event:/abilities/void_psyker/rifts_open");
		
		Game.PlayBattleCamAnim("BattleCam_Dablue_BlackHole");
		yield return new WaitForSeconds(1);
		
		Attack ();
		
		yield return new WaitForSeconds(0.8f);
		
		//Grow parameters
		CreateMobAbilityMessage(_caster.GetName() + " is growing stronger...", 1);
		// Growth is applied after Attack, so the larger values take effect from the next run.
		minHealthDmg	+= minHealthGrow;
		maxHealthDmg	+= maxHealthGrow;
		gibChance		+= gibChanceGrow;
		
		if (attackParticleCore) {
			// The three per-axis updates add particleGrow to each axis of the core's scale. With
			// 0.03, the scale goes from 0.03 to 0.06 after the first run.
			Vector3 localScale = attackParticleCore.transform.localScale;
			localScale.x	= attackParticleCore.transform.localScale.x + particleGrow;
			attackParticleCore.transform.localScale	= localScale;
			
			Vector3 localScale_1 = attackParticleCore.transform.localScale;
			localScale_1.y	= attackParticleCore.transform.localScale.y + particleGrow;
			attackParticleCore.transform.localScale	= localScale_1;
			
			Vector3 localScale_2 = attackParticleCore.transform.localScale;
			localScale_2.z	= attackParticleCore.transform.localScale.z + particleGrow;
			attackParticleCore.transform.localScale	= localScale_2;
		}
		if (attackParticleSpin) attackParticleSpin.spinSpeed	= attackParticleSpin.spinSpeed + spinGrow;
		
		// Random.Range(1,101) on ints yields 1 to 100, so a collapseChance of N collapses on N of
		// 100 rolls. On the second run N is 1.
		if (collapseChance > 0 && Random.Range(1,101) <= collapseChance) {
			yield return new WaitForSeconds(1);
			CreateMobAbilityMessage(_caster.GetName() + " has collapsed!", 1);
			Game.PlayBattleCamAnim("BattleCam_Dablue_BlackHole");
			yield return new WaitForSeconds(1);
			// On collapse, the core is set back to its starting size of particleGrow on every
			// axis.
			if (attackParticleCore) {
				Vector3 localScale_3 = attackParticleCore.transform.localScale;
				localScale_3.x	= particleGrow;
				attackParticleCore.transform.localScale	= localScale_3;
				
				Vector3 localScale_4 = attackParticleCore.transform.localScale;
				localScale_4.y	= particleGrow;
				attackParticleCore.transform.localScale	= localScale_4;
				
				Vector3 localScale_5 = attackParticleCore.transform.localScale;
				localScale_5.z	= particleGrow;
				attackParticleCore.transform.localScale	= localScale_5;
			}
			yield return new WaitForSeconds(0.5f);
			
			if (_caster) StartCoroutine(_caster.DoNpcDeath());
		}
		collapseChance += collapseChanceGrow;
		
		// Complete is started whether or not a collapse happened.
		StartCoroutine( Complete(0.1f) );
	}
	
	public virtual void Attack ()
	{
		// Because this is true, only targets that are still alive take damage.
		bool goodAttack	= true;
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		if (particle) Destroy(particle);
		if (attackSound != string.Empty) PlaySound(attackSound);
		Character[] mobArray	= CombatManagerScript.GetMobArray();
		foreach (Character pc in mobArray) {
			if (pc) {
				// Both target fields are set to each entry in turn, so after the loop they hold
				// the last non-null character.
				_target	= pc;
				target	= pc;
				if (_target.GetIsAlive() == goodAttack) {
					dmgMin	= _target.GetMaxHealth() * minHealthDmg;
					dmgMax	= _target.GetMaxHealth() * maxHealthDmg;
					float _dmg  = Random.Range(dmgMin, dmgMax);
					
					_target.SetDamageSource("Gravity");
					InflictDamage(_target, _caster, _dmg, _critChance, false, false);
					DeathblowCheck(_target);
				}
			}
		}
	}
	
	/// <summary>
	/// Only living, non-boss mobs without the Elite or Rare effect can be gibbed. The roll is an
	/// integer from 0 to 100.
	/// </summary>
	private void DeathblowCheck(Character t) {
		if (!t) return;
		if (!t.GetIsAlive()) return;
		if (!t.GetIsMob()) return;
		if (t.GetIsBoss()) return;
		
		EFFECT_Elite elite = t.gameObject.GetComponent<EFFECT_Elite>();
		if (elite) return;
		EFFECT_Rare rare  = t.gameObject.GetComponent<EFFECT_Rare>();
		if (rare) return;
		
		if (Random.Range(0,101) <= gibChance) {
			Debug.Log("Deathblow on " + t.GetName() + "!!!");
			// lastAttacker is cleared before DoDeath is called.
			t.lastAttacker = null;
			t.DoDeath();
		}
	}
}
