/*
 * Runs a combat program whose damage, sounds, particles, damage-over-time and stun are all set
 * through public fields. SetLeveledStats turns invested points into _dmgMod and _dmgModAlt, which
 * GetDescriptiveText and GetTooltip then render as text. Execute builds the target list, may play
 * one shared particle, and then runs DoAttack on each target in turn. DoAttack repeats the hit
 * check, effects and damage PROG_attackCount times. DoDebuff and DoBuff are empty hooks for
 * subclasses, and the internal names DAZZLE, FLARES, CONTAGION, SAMPLE and TAZER get their own
 * handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;

[System.Serializable]
public class Program_Generic : Program
{
	public string PROG_Description          = "";

    public bool PROG_dealDmgOnAttack        = true;
    public float PROG_dmgBase;
    public float PROG_dmgMod;
    public float PROG_dmgBaseAlt;
    public float PROG_dmgModAlt;
    public float _dmgModAlt;
    public bool PROG_dmgRange;

    public string PROG_attackSound          = "";
    public string PROG_impactSound          = "";

    public Vector2 PROG_impactShake         = new Vector2(0,1);

    public bool PROG_soloParticle;
    public string PROG_camAnimation         = "";

	public GameObject[] PROG_attackParticles;
	public float PROG_attackParticleDelay   = .5f;

	public int PROG_attackCount             = 1;

    public float PROG_atkDelay              = 0f;

	public bool PROG_applyDOT;
	public GameObject PROG_DOT_Particle;
	public string PROG_DoTName              = "";

	public int PROG_StunMin                 = 0;
	public int PROG_StunMax                 = 0;

    public float PROG_SPEC_restoreMasking;

	public override void SetLeveledStats(int points)
	{
        // Points are clamped to at least 1. For example, base 0.5, per-point 0.25 and 3 points
        // give a modifier of 0.5 + 3 × 0.25 = 1.25.
        if (points < 1) { points = 1; }
        _dmgMod = PROG_dmgBase + (points * PROG_dmgMod);
        _dmgModAlt = PROG_dmgBaseAlt + (points * PROG_dmgModAlt);

        if(_internalName == "DAZZLE")
        {
            // Stun values are in units that are multiplied by 5 when rolled and displayed. DAZZLE
            // at 3 points gets a fixed 10, shown as 50.
            PROG_StunMin = 7 + points;
            PROG_StunMax = PROG_StunMin;
        }
        if(_internalName == "FLARES")
        {
            // FLARES at 2 points gets min 5 and max 15, so it rolls 25 to 75 after the ×5 scaling.
            PROG_StunMin = points * 5 - 5;
            PROG_StunMax = 5 + (points * 5);
        }
	}

	/// <summary>
	/// Swaps placeholder tags in the description for live values. None of the tags is a substring
	/// of another, so the order of replacements does not change the result.
	/// </summary>
	public override string GetDescriptiveText()
	{
		string desc = PROG_Description;
		desc = desc.Replace("<lC>", lC);
        desc = desc.Replace("<lCe>", lCe);
		desc = desc.Replace("<DMG>", GetProgramDamage(_dmgMod).ToString());
		desc = desc.Replace("<DMGMOD>", _dmgMod.ToString());
		desc = desc.Replace("<DMGMODPER>", Mathf.Round((_dmgMod * 100)).ToString());
        desc = desc.Replace("<DMGALT>", GetProgramDamage(_dmgModAlt).ToString());
        desc = desc.Replace("<DMGMODALT>", _dmgModAlt.ToString());
        desc = desc.Replace("<DMGMODALTPER>", Mathf.Round((_dmgModAlt * 100)).ToString());
        desc = desc.Replace("<TYPE>", TextFormatter.FormatElementColor(DamageType.ToString(), DamageType));
		desc = desc.Replace("<DUR>", _duration.ToString());
		desc = desc.Replace("<PER>", Mathf.Round((_dmgMod * 100)).ToString() + "%");
        desc = desc.Replace("<PERALT>", Mathf.Round((_dmgModAlt * 100)).ToString() + "%");

		desc = desc.Replace("<ATK>", PROG_attackCount.ToString());

		// The ×5 matches the scaling in DoAttack's stun roll, so the text shows the real stun
		// amount.
		desc = desc.Replace("<STUNMIN>", (PROG_StunMin * 5).ToString());
		desc = desc.Replace("<STUNMAX>", (PROG_StunMax * 5).ToString());

		
		return desc;
	}

	//For menuing
	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	public override string GetMenuText_NextLevel()
	{
		return GetDescriptiveText();
	}

	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	/// <summary>
	/// Fills the tooltip fields and returns the TU cost. Damage shows as a min–max pair when
	/// PROG_dmgRange is set.
	/// </summary>
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		bool tryit = true;
		int tuCost = GetTuCost();
        tooltip.text_TU.text = tuCost.ToString() + " Time Units";
        tooltip.text_title.text = GetName();
        tooltip.text_special.text = "";

		if(PROG_dealDmgOnAttack == tryit)
		{
            if (PROG_dmgRange == tryit)
            {
				tooltip.text_damage.text = GetProgramDamage(_dmgMod).ToString() + " - " + GetProgramDamage(_dmgModAlt);

			} else
			{
				tooltip.text_damage.text = GetProgramDamage(_dmgMod).ToString();
			}

			if (PROG_attackCount > 1)
            {
                tooltip.SetDamageHeader("DAMAGE PER HIT");
            }
            else
            {
                tooltip.SetDamageHeader("DAMAGE");
            }

            // A newline is added only when there is no cooldown, to separate the damage area from
            // the description that follows.
            if(GetCooldown() <= 0)
            tooltip.text_special.text += "\n";
        }

		else
		{
			tooltip.Hide_CritText();

			tooltip.SetDamageHeader("");
		}

        tooltip.text_special.text += GetDescriptiveText();
        tooltipCreated = tooltip;


        // Tooltip display also checks the target: SAMPLE fails on a target that already carries
        // the hidden SAMPLE marker that DoAttack adds. Otherwise the target ellipse is drawn.
        if (_internalName == "SAMPLE" && _target.HasEffect("SAMPLE"))
        {
            AbilityFail("Target already Sampled!");
        }
        else
        {
            CombatTargetingScript.CreateElipse(_target, true);
        }


        return tuCost;
	}

	public override IEnumerator Execute()
	{
		bool tryit = true;

		// The target list is rebuilt on every run, from either all mobs or the single chosen
		// target.
		_targets = new List<Character>();
		if(TargetsAllEnemies){ TargetAllMobs(true); }
		else { _targets.Add (_target); }

		// CONTAGION replaces that list with the primary target plus up to two more. One comes from
		// GetRandomMob, and one is picked at random from living mobs not already in the list.
		if(_internalName == "CONTAGION")
		{
			_targets = new List<Character>();
			_targets.Add (_target);

			if(CombatManagerScript.GetMobArray().Length > 1)
			{
				Character tempMob = CombatManagerScript.GetRandomMob(_target);
				if(tempMob != null){ _targets.Add (tempMob); }
				if(CombatManagerScript.GetMobArray().Length > 2)
				{
					List<Character> candidates = new List<Character>();
					foreach(Character m in CombatManagerScript.GetMobArray())
					{
						if(m && m != _target && !_targets.Contains(m) && m.GetIsAlive()){ candidates.Add (m); }
					}
					if(candidates.Count > 0){ _targets.Add (candidates[Random.Range(0, candidates.Count)]); }
				}
			}
		}
        
        if (PROG_camAnimation != "") { Game.PlayBattleCamAnim(PROG_camAnimation); }

		// In solo mode one particle plays at the BattleBox origin with one attack sound. DoAttack
		// then skips its per-hit sound and particle.
		if (PROG_soloParticle == tryit && PROG_attackParticles.Length > 0)
		{
			// Invested points choose the particle variant, capped at the array length and then
			// made zero-based. For example, 5 points with 3 particles gives index 2, and 2 points
			// gives index 1.
			int pointIndex = _pointsInvested;
			if (pointIndex > PROG_attackParticles.Length)
				pointIndex = PROG_attackParticles.Length;
			pointIndex--;

			GameObject particle = Instantiate(PROG_attackParticles[pointIndex]);
            particle.transform.SetParent(CombatManagerScript.BattleBox.transform);
			particle.transform.localPosition = new Vector3 (0, 0, 0);
            if(PROG_attackSound != ""){
							PlayPositionalFMODEvent(PROG_attackSound, _target, "hit", 1);
			}
            
			yield return new WaitForSeconds(PROG_attackParticleDelay);
		}
		// Targets are attacked one after another. Each DoAttack coroutine finishes before the next
		// one starts.
		foreach (Character t in _targets)
		{
			if(t && PROG_attackCount > 0)
				yield return StartCoroutine(DoAttack(t));
		}

		Complete(.1f);
	}

	/// <summary>
	/// Sets _target to t so that the helper calls below act on this target. Damage is computed once
	/// here, and the range roll replaces it on each hit.
	/// </summary>
	public virtual IEnumerator DoAttack(Character t)
	{


		bool tryit = true;

		_target = t;

		int atk = PROG_attackCount;
		float dmg = GetProgramDamage(_dmgMod);

		while(atk > 0)
		{
			atk--;

			//Check first
			bool hitResult = CombatManagerScript.HitCheck(_caster, _target, _hitMod);





			// The last argument is 1 on a hit and 0 on a miss, so the attack sound can vary with
			// the outcome.
			if(PROG_attackSound != "" && PROG_soloParticle == false){
				if(hitResult == tryit)
					PlayPositionalFMODEvent(PROG_attackSound, _target, "hit", 1);
				else
					PlayPositionalFMODEvent(PROG_attackSound, _target, "hit", 0);
				}

            if (PROG_soloParticle == false)
            {
                if (PROG_attackParticles.Length > 0)
                {
                    int pointIndex = _pointsInvested;
                    if (pointIndex > PROG_attackParticles.Length)
                        pointIndex = PROG_attackParticles.Length;
                    pointIndex--;

                    GameObject particle = Instantiate(PROG_attackParticles[pointIndex]);
                    particle.transform.SetParent(CombatManagerScript.BattleBox.transform);

                    // A bolt flies from a fixed start point to the target's hit point, jittered by
                    // up to 0.1 on each axis. Any other particle is placed straight at that point.
                    BoltControl bolt = particle.GetComponent<BoltControl>();

                    if (bolt != null){
                        bolt.startPos = new Vector3(0, 0.1f, 0);
                        bolt.targetPos = (_target.myHitFx.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0));
                        bolt.go = true;
                    }
                    else
                        particle.transform.position = (_target.myHitFx.transform.position);
                         

                    yield return new WaitForSeconds(PROG_attackParticleDelay);
                }
            }

            if (hitResult == tryit)
            {
                if (PROG_impactSound != "")
                    PlayPositionalFMODEvent(PROG_impactSound, _target);
                if (PROG_dmgRange)
                    dmg = Random.Range(GetProgramDamage(_dmgMod), GetProgramDamage(_dmgModAlt) + 1);

                if (dmg > 0)
                {
                    // SAMPLE leaves a hidden, persistent marker effect and restores masking by the
                    // alternate damage instead of a share of the damage dealt.
                    if(_internalName == "SAMPLE")
                    {
						Effect sampleEffect = _target.gameObject.AddComponent<Effect>();
						sampleEffect.isPersistent = true;
						sampleEffect.isHidden = true;
                        sampleEffect.internal_name = "SAMPLE";
                        _caster.RestoreMasking(GetProgramDamage(_dmgModAlt)); 
                    }
                    else if (PROG_SPEC_restoreMasking > 0 && PROG_SPEC_restoreMasking * dmg >= 1)
                        _caster.RestoreMasking(PROG_SPEC_restoreMasking * dmg);

                    // Programs flagged not to deal damage still run every other on-hit effect.
                    if (PROG_dealDmgOnAttack == tryit)
                        InflictDamage(_target, _caster, dmg, true, true, true);

                    
                }

                if (PROG_impactShake.x > 0)
                    DoScreenShake(PROG_impactShake.x, PROG_impactShake.y);



                if (PROG_applyDOT)
                    ApplyDOT(_target);

                // The debuff is skipped if the target died from this hit.
                if (_target != null && _target.GetIsAlive() == tryit)
                    DoDebuff(_target);

                DoBuff();

                

                if (PROG_StunMin != 0 || PROG_StunMax != 0)
                {
                    // The int Random.Range excludes its upper bound, so the +1 makes the maximum
                    // reachable. FLARES at 1 point rolls 0 to 10, which gives 0 to 50. A roll of
                    // zero applies no stun.
                    int stunner = Random.Range(PROG_StunMin, PROG_StunMax + 1) * 5;

                    if (stunner > 0)
                        ApplyStun(_target, _caster, stunner);
                }
            }
            else
            {
                // On a miss, non-damaging programs still apply their buff. The miss is reported
                // with the damage truncated to an int.
                if (PROG_dealDmgOnAttack == false)
                    DoBuff();
                DoAbility_Miss(_target, (int)dmg);
            }

			// The delay runs only between hits and never after the last one.
			if(atk > 0){
                if (PROG_atkDelay > 0)
                    yield return new WaitForSeconds(PROG_atkDelay);
            }
		}
	}



	/// <summary>
	/// Override point for subclasses. It is called only on a hit against a living target.
	/// </summary>
	protected virtual void DoDebuff(Character t)
	{
		
	}

	/// <summary>
	/// Override point for subclasses. It is called on every hit, and on misses when the program
	/// deals no damage.
	/// </summary>
	protected virtual void DoBuff()
	{
	
	}

	/// <summary>
	/// Refreshes a named damage-over-time effect. Existing effects with the same name are removed,
	/// and their remaining duration carries into the new one. An old duration of 2 with _duration 3
	/// gives 5. If several match, only the last one's duration is kept.
	/// </summary>
	private void ApplyDOT(Character t)
	{
		if(!t)
			return;

		if(!t.GetIsAlive())
			return;

        int extensionDuration = 0;
		EFFECT_Generic_DoT[] effs = t.gameObject.GetComponents<EFFECT_Generic_DoT>();
		foreach(EFFECT_Generic_DoT eff in effs)
		{
			if(eff && eff.internal_name == PROG_DoTName)
			{
                extensionDuration = eff.GetDuration();
				eff.RemoveEffect();
			}
		}

		EFFECT_Generic_DoT dot = t.gameObject.AddComponent<EFFECT_Generic_DoT>();

		dot.isDebuff = true;
		dot.display_name = PROG_DoTName;
		dot.internal_name = PROG_DoTName;
		dot.elementType = DamageType;
        if(PROG_DOT_Particle != null)
		    dot.myParticle = PROG_DOT_Particle;
		// Each tick of the DoT uses the alternate damage value.
		dot.Init(t, _caster, GetProgramDamage(_dmgModAlt), _duration + extensionDuration);

        if (_internalName == "TAZER")
            ApplyShockParticle(t, dot);

		t.DoFlinch ();
		
	}
}
