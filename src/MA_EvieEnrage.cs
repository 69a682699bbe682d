/*
 * Stacking enrage ability. Each Execute raises a stack count and plays a sound, then Embiggen
 * multiplies the caster's current and maximum hit points by 1.5, lowers dodge by 20 and sets a
 * scale 0.15 larger that Update grows toward. The mob version sends SM_BoostNip on its own object
 * and, at the stack limit, sends SM_EvieMax to all mobs; the player version replaces a damage
 * modifier effect instead. SM_MasterDied gives the ability a cost and cooldown and makes it
 * selectable until the limit is reached.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class MA_EvieEnrage : MobAbility_Combat
{
	public float scaleCurrent;
	public float scaleTarget;
	bool doEmbiggen = false;
	float lerp = 0f;
	
	public ParticleSystem myEnrageEffect;
	
	int stackCount;
	int stackMax;
	
	string enrageEvent_01;
	string enrageEvent_02;
	string enrageEvent_03;
	
	
	public bool PlayerVersion;
	
	EFFECT_ModDamageCaused effect;
	
	public MA_EvieEnrage()
	{
		stackMax = 3;
		enrageEvent_01 = "event:/enemies/boss/riggo_dogbot/ab_evie_enrage_01";
		enrageEvent_02 = "event:/enemies/boss/riggo_dogbot/ab_evie_enrage_02";
		enrageEvent_03 = "event:/enemies/boss/riggo_dogbot/ab_evie_enrage_03";
	}
	
    public override void Start()
    {
		
		_abilityName = "Enrage";
		_animString = "castAttack";
		if (!PlayerVersion) NotSelectable = true;
			scaleCurrent = this.gameObject.transform.localScale.x;
			scaleTarget = scaleCurrent;
	}
	
    public override void SM_MasterDied()
    {
		NotSelectable = false;
		// Once three stacks have been used, the ability stays unselectable even after the master
		// dies.
		if (stackCount >= stackMax) NotSelectable = true;
		
		isFree = false;
		isTempFree = false;
		_tuCost = 25;	
		_cooldown =  2;
	}
	
	
    public override IEnumerator Execute()
    {	
			stackCount = stackCount +1;
			// Stack counts above three reuse the third sound.
			switch (stackCount)	
			{	
				case 1:
				PlaySound(enrageEvent_01, _caster);
				break;
				
				case 2:
				PlaySound(enrageEvent_02, _caster);
				break;
				
				case 3:
				PlaySound(enrageEvent_03, _caster);
				break;
				
				default:
				PlaySound(enrageEvent_03, _caster);
				break;
				
			}
			
			if (_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Skull", 1f);
			CreateMobAbilityMessage(_caster.GetName() + " becomes enraged!", 1);
			
			yield return new WaitForSeconds(0.4f);
			Embiggen();
			
			if (!PlayerVersion) DoAbilityAnimation();
			
			yield return new WaitForSeconds(2f);
			// At the moment of the third use the ability is still selectable, so Complete runs;
			// the limit check afterwards only blocks later uses.
			if (!NotSelectable)StartCoroutine(Complete(0.1f));
			if (stackCount >= stackMax)NotSelectable = true;	
		

	}
	public override void SM_Died()
	{
		if (myEnrageEffect)myEnrageEffect.enableEmission = false;
		
	
	}
	
	void Embiggen()
	{
		if (myEnrageEffect)myEnrageEffect.enableEmission = true;
		lerp = 0f;
		doEmbiggen = true;
		scaleTarget = scaleCurrent + 0.15f;
		
		if (PlayerVersion)
		{
			// An existing effect is removed before a new one is added; with no effect yet, the
			// count resets to 1 so the new effect starts from one stack.
			if (effect)
				effect.RemoveEffect();
			else
				stackCount = 1;
		}
		//Boost Nip
		if(!PlayerVersion)
			this.gameObject.SendMessage("SM_BoostNip", SendMessageOptions.DontRequireReceiver);
		else
		{
			effect = this.gameObject.AddComponent<EFFECT_ModDamageCaused>();	
			effect.display_name = "Enraged";
			effect.isPersistent = true;
			// The modifier grows with stacks: at two stacks with _dmgMod 0.25 the effect receives
			// 0.5.
			effect.Init(_caster, _caster, stackCount * _dmgMod, 999);
		}

		int oldHealth = _caster.hP_current;
		_caster.DodgeChance = _caster.DodgeChance - 20;
		// Example: 40 of 60 hit points becomes 60 of 90; the int casts truncate, so 41 becomes 61.
		_caster.hP_current =  (int)(_caster.hP_current * 1.5f);
		_caster.hP_max =  (int)(_caster.hP_max * 1.5f);
		_caster.UpdateTab();
		
		if (PlayerVersion) return;
		if (stackCount >= stackMax)
		{
				
				foreach (Character ui in CombatManagerScript.mobArray)	
				{ 
					if (ui != null)
					{
						ui.SendMessage("SM_EvieMax", SendMessageOptions.DontRequireReceiver);
					}
				}
		}
	}
	
	public override void Update()
    {
		if (PlayerVersion) return;
		if (doEmbiggen)
			{	
				// Doubling deltaTime makes the growth finish in about half a second.
				lerp += Time.deltaTime * 2f;
				
				float i = Mathf.Lerp(scaleCurrent, scaleTarget, lerp);
				this.gameObject.transform.localScale = new Vector3(i, i, i);
				if (lerp >= 1)
				{
					lerp = 0f;
					scaleCurrent = scaleTarget;	
					this.gameObject.transform.localScale = new Vector3(scaleCurrent, scaleCurrent, scaleCurrent);
					doEmbiggen = false;
				}
			}		
	}
	
	public override void CastBegin()
    {
	}
	
	public override void CastRelease()
    {
	}
	
	
}
