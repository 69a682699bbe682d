/*
 * Mob ability that turns every mob's threat toward the chosen target, available only while more
 * than two mobs are in battle. Execute shows a message, plays the sound and animation, then adds a
 * random threat amount through each mob's EnemyThreatTracker, with a Taunt icon and a short pause
 * per mob, before calling Complete.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_MarkTarget : MobAbility_Combat
{
	public int ThreatMin;
	public int ThreatMax;
	public int ThreatDuration;
	public float EffectDelay;
	
	public GameObject PlayerMarker;
	public GameObject CastParticle; //green particle impact for caster
	
	public MA_MarkTarget()
	{
		ThreatMin = 100;
		ThreatMax = 200;
		ThreatDuration = 1;
		EffectDelay = 0.5f;
	}
	
	public override void SetStats()
	{
		
	}
	
	public override bool CheckAvailability()
	{
		return (CombatManagerScript.GetMobArray().Length > 2);
	}
	
	public override IEnumerator Execute()
	{
		
		IsActive = true;
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(),
			2.0f);
		yield return new WaitForSeconds(0.4f);
		
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(EffectDelay);
		
		//Increase threat here
		Character[] allies = CombatManagerScript.GetMobArray();
		foreach (Character ally in allies)
		{
			EnemyThreatTracker threat = ally.gameObject.GetComponent<Enemy_AI_Battle>().ThreatTracker;
			if (threat)
			{
				// The upper bound gets +1 because integer Random.Range excludes it, so 100 and 200
				// give 100 to 200 inclusive.
				int t = UnityEngine.Random.Range(ThreatMin, ThreatMax+1);
				threat.AdjustThreat(_target, t);
				if (ally.SpeechBubble)
					ally.SpeechBubble.ShowIcon("Taunt", 1.0f);
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		StartCoroutine(Complete(0f));
	}
	
	void DoCastParticle()
	{
		if (CastParticle)
		{
			GameObject go = Instantiate(CastParticle, _caster.myHitFx.transform.position, Quaternion.identity);
			go.transform.position = _caster.myHitFx.transform.position;
		}
	}
	
	public override void CastEvent()
	{
		// IsActive is set in Execute, so cast events that arrive outside a run spawn no particle.
		if (!IsActive)
			return;
		
		DoCastParticle();
	}
}
