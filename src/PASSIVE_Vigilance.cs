/*
 * Gives a ranged character a chance to shoot back when attacked. SM_Init must run first, because
 * it caches the character and the combat, text and particle managers. SM_Attacked is a coroutine
 * that checks the weapon and the alive states, then rolls against chance. On a pass it spawns a
 * marker on the caster's tab, waits a second, and passes caster and attacker to reference, which
 * fires the shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_Vigilance : MonoBehaviour {
	/*
	Chance to Vigilance Shoot the attacker if caster using ranged weapon.
	*/
	public int abilityLevel;
	public Character _caster;
	public Character _target;
	public float _caster_baseDmg;
	public float _dmgMod = 0.5f;
	private CombatManager CombatManagerScript;
	private FloatingCombatTextManager fctmScript;
	private ParticleManager ParticleManagerScript;
	public Ability_Vigilance reference;
	public int chance;
	public void SM_Init (){
		_caster = gameObject.GetComponent<Character>();
		CombatManagerScript = CombatManager.GetInstance();
		fctmScript = GameObject.Find("BattleBits").GetComponent<FloatingCombatTextManager>();
		ParticleManagerScript = ParticleManager.GetInstance();
	}
	public void SM_EffectLateUpdate () {}
	public void RemoveEffect () {}
	public IEnumerator SM_Attacked (Character attacker) { //Chance to counter the attacker
		if (abilityLevel <= 0) yield break;
		//'If using a ranged weapon';
		if (!_caster.Inventory.GetWeapon().isRanged){
			print(_caster + " is NOT using a ranged weapon and cannot counter with Vigilance!");
			yield break;
		}
		//If caster is alive
		if (_caster.GetIsAlive() && !_caster.GetIsStunned() && attacker.GetIsAlive()){
			//If passes RNG check
			int roll = Random.Range(1,100);
			// Integer Random.Range excludes its upper bound, so roll runs from 1 to 99. A chance
			// of 25 passes on 25 of 99 rolls, and 99 or more always passes.
			if (roll <= chance){
				GameObject particle = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Overwatch/Overwatch_EFX"),_caster.GetTab().gameObject.transform.position,Quaternion.identity);
				particle.transform.parent = _caster.GetTab().gameObject.transform;
				particle.transform.localPosition = Vector3.zero;
				yield return new WaitForSeconds(1);
				_target = attacker; //Target the recent attacker
				reference.SetCasterAndTarget(_caster, _target);
				//Counter them
				reference.DoVigilanceShoot(_target);
			}
		}
	}
}
