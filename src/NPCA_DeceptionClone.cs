/*
 * A mob combat ability that hands its attack to a Program_Dupe. It runs SM_Init once on first use,
 * passes its caster and target to referenceAbil, waits for that ability's DoAttack coroutine, and
 * then starts Complete.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NPCA_DeceptionClone : MobAbility_Combat
{
	public Character _master;
	public Ability reference;
	private bool init;
	public int attackDamage;
	public GameObject attackParticle;
	public string attackSound = string.Empty;
	public Program_Dupe referenceAbil;
	public override void Start()
	{
		// Zero cooldown lets the clone use this every turn against opponents.
		_cooldown = 0;
		TargetsOpponents = true;
	}

	public override System.Collections.IEnumerator Execute()
	{
		if (!init)
		{
			SM_Init();
			init = true;
		}
		referenceAbil.SetCasterAndTarget(_caster, _target);
		yield return StartCoroutine(referenceAbil.DoAttack(_target));
		StartCoroutine(Complete(0.1f));
	}
}
