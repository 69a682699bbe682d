/*
 * Seek debuff that stays unselectable until SM_MasterDied unlocks it at a TU cost of 25 and a
 * cooldown of 2. Execute shows a target icon, announces the growl and animates. A successful
 * HitCheck then adds an EFFECT_ModDodge to the target, and a miss shows a floating MISS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_SpotSeek : MobAbility_Combat {
	/// <summary>
	/// Dodge change passed to the effect. The default of -20 lowers the target's dodge for
	/// dodgeDuration, which defaults to 3.
	/// </summary>
	public float dodgeNerf = -20;
	public int dodgeDuration = 3;
	
	public override void Start () {
		_abilityName = "Seek";
		_animString = "specialA";
		NotSelectable = true;
	}
	
	public override void SM_MasterDied () {
		NotSelectable = false;
		isFree = false;
		isTempFree = false;
		_tuCost = 25;
		_cooldown = 2;
	}
	
	public override IEnumerator Execute() {
		bool hit = true;
		if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Skull_Target", 1);
			yield return new WaitForSeconds(0.200f);
		CreateMobAbilityMessage(_caster.GetName() + " points at " + _target.GetName() + " and growls!", 1);
		yield return new WaitForSeconds(0.200f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(0.500f);
				
		if(CombatManagerScript.HitCheck(mob, target, 0) == hit) {
			CreateMobAbilityMessage(_target.GetName() + " becomes easier to hit", 1);
			ApplySeekEffect();
		}
		else CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");	
	
		if(!NotSelectable) StartCoroutine(Complete(0.100f));
		
	}
	
	private void ApplySeekEffect() {
		// Each successful Seek adds a further component instead of reusing an existing one.
		EFFECT_ModDodge c = _target.gameObject.AddComponent<EFFECT_ModDodge>();
		c.Init(_target, _caster, dodgeNerf, dodgeDuration);
	}
	
	public override void BarrageGather() {
		if(!IsActive) return;
	}
	
	public override void BarrageShootRight() {
		if(!IsActive) return;
	}
	
	public override void BarrageShootLeft() {
		if(!IsActive) return;
	}
}
