/*
 * Drives an MA_Summon on the same object, either every few turns or when the holder takes damage.
 * Both paths end in TriggerSummon, which sets summoned and starts the ability's Execute coroutine.
 * The late update can then raise the next summon count, up to 4, and clears summoned. The effect
 * removes itself if the ability or the caster is missing, or if the caster is dead.
 */
using UnityEngine;
using System;

public class EFFECT_SummonAura : Effect {

	public MA_Summon summonAbility;
	public int summonTurnDelay = 1;
	public bool mobSummonCountGrows = true;
	public bool isAura = true;
	public bool triggersOnDamage = false;
	public int triggerSummonMin = -1;
	public int triggerSummonMax = -1;
	public GameObject auraParticle;
	public GameObject mobParticle;
	private bool summoned = false;

	public override void Start () {
		if(!summonAbility) {
			summonAbility = gameObject.GetComponent<MA_Summon>();

		}

		if(!summonAbility) {
			Destroy (this);
			Debug.Log ("No MA_Summon found on "+gameObject+" to use "+this);
		}
		else {
			isBuff = true;

			// An aura is shown as a buff but is not counted as one.
			if(isAura) {
				isBuff = false;
				showAsBuff = true;
			}

			if(!spawnedParticle) {

				if (!caster) {
					caster = gameObject.GetComponent<Character> ();
				}

				if (caster) {
					if(caster.GetIsMob() && mobParticle) {
						SpawnParticle(mobParticle, caster);
					}
				}
			}

			base.Start();
		}


	}

	public override float EffectUpdate () {

		if (triggersOnDamage) {
			return 0f;
		}
		else if (summonAbility == null) {
			RemoveEffect ();
			return 0f;
		}
		else if (!caster) {
			RemoveEffect ();
			return 0f;
		}
		else if (!caster.GetIsAlive ()) {
			RemoveEffect ();
			return 0f;
		}
		else if (amount < summonTurnDelay) {
			amount++;
			return 0f;
		}
		else if (!summonAbility.CheckAvailability ()) {
			Debug.Log ("MA_Summon is not available to use this turn...");
			return 0f;
		}
		else {
			summoned = false;
			amount = 0;
			TriggerSummon ();
			return summonAbility.CalculateDelay();
		}
	}

	void TriggerSummon () {
		summoned = true;
		summonAbility.executeFromEffect = true;
		StartCoroutine(summonAbility.Execute());

	}

	public override void TookDamage (float d, ElementType e) {
		if (triggersOnDamage) {
			// summoned stays true until the next late update, so damage can trigger only one
			// summon before then.
			if (summoned) {
				return;
			}


			if (summonAbility == null) {
				RemoveEffect ();
			}
			else if (!caster) {
				RemoveEffect ();
			}
			else if (!caster.GetIsAlive ()) {
				RemoveEffect ();
			}
			else if (!summonAbility.CheckAvailability ()) {
				return;
			}
			else {
				if (triggerSummonMin > -1 && triggerSummonMax >= triggerSummonMin) {
					// The int form of Range excludes its max, which is why 1 is added. Example:
					// min 1 and max 3 give a count from 1 to 3.
					int summonCount = UnityEngine.Random.Range(triggerSummonMin, triggerSummonMax + 1);
					if (summonCount > 0) {
						summonAbility.mobCountToSummon = summonCount;
					}
					else {
						return;
					}
				}
				TriggerSummon ();
			}
		}
	}

	public override void SM_EffectLateUpdate () {
		if (summoned && summonAbility != null && mobSummonCountGrows) {
			summonAbility.mobCountToSummon++;
			if (summonAbility.mobCountToSummon > 4) {
				summonAbility.mobCountToSummon = 4;
			}
		}
		summoned = false;

	}
}
