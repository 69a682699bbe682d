/*
 * Attack for a summoned helper. It targets a priority target if one is set; otherwise it targets
 * the mob with the lowest threat toward the caster, or a random mob as a fallback. It then rolls a
 * hit and launches a SlerpControl-driven effect. Damage is not dealt here: it happens when the
 * SlerpControl reports back through SM_SlerpControlComplete with tag BOLTYPUNCH. That callback
 * damages the target using _master's weapon, sends the effect back out tagged BOLTYPUNCH_OUTRO,
 * and destroys it when that flight ends. Execute returns an empty enumerator, so Complete is
 * started from the callback instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class NPCA_Shoot_Bolty : MobAbility_Combat {
	public  Character 				_master;
	public PASSIVE_SummonBolty		reference;
	public  Ability					refAbility;
	
	public  float minY				= 0.2f;
	
	private Character priorityTarget;
	
	//___________________________FX PREF CROSS REFERENCING___________________________
	// Summon FX PREFAB
	public GameObject attackParticle;
	
	// Impact FX PREFAB
	public GameObject impactParticle;
	
	public override void Start () {
		_cooldown		= 0;
	}
	
	/// <summary>
	/// The priority target stays set across executions until this method is called again.
	/// </summary>
	public virtual void SetPriorityTarget (Character t) {
		priorityTarget	= t;
	}
	
	public override IEnumerator Execute () {
		SM_Init();
		if (!_caster) _caster = gameObject.GetComponent<Character>();
		
		if (!priorityTarget) {
			mobs					= CombatManagerScript.GetMobArray();
			// Only a strictly lower threat replaces the current pick, so ties keep the earlier
			// mob. For threats 5, 3, 3, the second mob wins.
			float _threat 	= Mathf.Infinity;
			foreach (Character pc in mobs) {
				if (pc) {
					Enemy_AI_Battle _ai	= pc.GetMobBattleAi();
					int _val				= _ai.GetThreatForTarget(_caster);
					if (_val >= _threat) continue;
					_target	= pc;
					_threat	= _val;
				}
			}
		} else _target	= priorityTarget;
		
		// _target is not cleared before the search, so this fallback runs only when it was already
		// null and no mob replaced it.
		if (!_target) {
			Debug.Log("Unable to determine lowest threat mob - picking randomly");
			_target = CombatManagerScript.GetRandomMob();
		}
		
		// The hit result is stored on the SlerpControl as isHit and is read later in the
		// completion callback.
		bool hit = CombatManagerScript.HitCheck(mob, _target, _hitMod);
		if (hit) PlayPositionalFMODEvent("event:/abilities/engineer/bolty_zap_atk", _target, "hit", 1);
		else PlayPositionalFMODEvent("event:/abilities/engineer/bolty_zap_atk", _target, "hit", 0);
		DoAttackParticle(hit);
		return Enumerable.Empty<object>().GetEnumerator();
	}
	
	public override void SM_SlerpControlComplete(SlerpControl s) {
		// When the outro flight ends, the effect object is destroyed. The tag check on the next
		// line then returns.
		if (s.tagPhrase == "BOLTYPUNCH_OUTRO") Destroy(s.gameObject);
		if (s.tagPhrase != "BOLTYPUNCH") return;
		if (s.isHit) {
			// Damage is _master's equipped weapon range scaled by _dmgMod.
			dmgMin		= _master.GetEquippedWeaponDmg_Min();
			dmgMax		= _master.GetEquippedWeaponDmg_Max();
			dmgMin		*= _dmgMod;
			dmgMax		*= _dmgMod;
			float _dmg	= Random.Range(dmgMin, dmgMax);
			PlayPositionalFMODEvent("event:/abilities/engineer/bolty_rktelbow_hit", _target, "hit", 1);
			GameObject ps = Instantiate(impactParticle, s.transform.position, Quaternion.identity);
			ps.transform.parent	= CombatManagerScript.BattleBox.transform;
			
			bool did_crit = InflictDamage(_target, _caster, _dmg, _critChance, false, false);
			if (refAbility) refAbility.TrackDamageSpecial(_master, _dmg, did_crit, _target);
			ApplyShieldDamage(_target);
			
		} else CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
		
		// The return flight heads to the opposite side from where the effect entered. The arc is
		// mirrored, and the flight restarts from the effect's current position.
		if (s.startLoc.x >= 0) s.targetLoc.x = -2;
		else s.targetLoc.x = 2;
		s.arc				= -s.arc;
		s.startLoc			= s.gameObject.transform.position;
		s.SetBounce();
		s.Reset();
		s.tagPhrase			= "BOLTYPUNCH_OUTRO";
		s.go				= true;
		StartCoroutine( Complete(0.5f) );
	}
		
	public override void DoAttackParticle(bool isHit) {
		// The spawn position here is only the initial placement; the flight itself uses startLoc
		// and targetLoc.
		GameObject ps = Instantiate(attackParticle, new Vector3(-2, 0.5f, 0), Quaternion.identity);
		ps.transform.parent	= CombatManagerScript.BattleBox.transform;
		SlerpControl sl = ps.GetComponent<SlerpControl>();
		sl.tagPhrase		= "BOLTYPUNCH";
		sl.startLoc			= _target.myHitFx.transform.position;
		sl.startLoc.x		= 2;
		Vector3 scale		= ps.transform.localScale;
		scale.x				= 1;
		ps.transform.localScale	= scale;
		// A 50% roll starts the effect from the left and mirrors its scale. The arc flip on the
		// next line is a separate roll.
		if (Random.Range(0,100) < 50) {
			sl.startLoc.x	= -2;
			Vector3 flipped	= ps.transform.localScale;
			flipped.x		= -1;
			ps.transform.localScale	= flipped;
		}
		if (Random.Range(0,100) < 50) sl.arc	= -sl.arc;
		sl.Listener		= gameObject;
		sl.isHit		= isHit;
		sl.targetLoc	= _target.myHitFx.transform.position;
		sl.targetCharacter	= _target;
		
		// Start and target heights are both raised to minY. For example, a hit point at y 0.1
		// becomes 0.2 for both.
		if (sl.startLoc.y < minY) {
			sl.startLoc.y	= minY;
			sl.targetLoc.y	= minY;
		}
		sl.SetBounce();
	}
}
