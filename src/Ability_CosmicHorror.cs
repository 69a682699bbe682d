/*
 * Implements a Void Psyker ability that spends stored tributes on a gamble with an old god named
 * by TextFormatter. Tributes build up through AddCharge to at most maxCharge (100), and they are
 * cleared at mission start and after every use. Execute turns the tributes into a percent chance,
 * then starts either Fail, which picks a penalty for the caster and completes the use itself, or
 * Win, which may grant a boon through Bless and then runs one of four elemental attack coroutines.
 * Each attack coroutine hands off to Resolve, which despawns the eyes and tentacles, rolls the
 * caster's growing madness chance and calls Complete. The eye and tentacle animator lists, the
 * summon object and the old god's name are shared across these coroutines, and leftover visuals
 * are destroyed at combat start and at the next Execute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.Internal;
using UnityScript.Lang;

[Serializable]
public class Ability_CosmicHorror : Ability
{
	/// <summary>
	/// Void energy passive on the caster. CombatStart sets its COSMIC field back to this ability,
	/// so the two are linked.
	/// </summary>
	private PASSIVE_VoidEnergy vee;

	/// <summary>
	/// Counts the bolts still to place in CallEnergy. It drops to zero as a slot is picked for each
	/// bolt.
	/// </summary>
	private int boltCount;

	public GameObject p_attack;

	public GameObject p_eyeball;

	/// <summary>
	/// Animators found under each spawned eye. Resolve plays their despawn, and CombatStart and
	/// Execute destroy the parent objects of any that are left over.
	/// </summary>
	private List<Animator> eyeAnims;

	public GameObject p_tentacle;

	public GameObject p_spawn;

	/// <summary>
	/// Animators on spawned tentacles. They are handled like eyeAnims, but each tentacle object is
	/// destroyed directly rather than through a parent.
	/// </summary>
	private List<Animator> tentacleAnims;

	/// <summary>
	/// Radius used twice in CallEnergy: as the random x and z offset of each bolt from its slot,
	/// and as the distance within which a living mob is struck.
	/// </summary>
	private float hitRange;

	public GameObject p_attackEnergy;

	public GameObject p_strike;

	public GameObject chemParticle;

	/// <summary>
	/// Void Energy granted on each use at rank 3. The same value is also shown in the menu and
	/// tooltip texts.
	/// </summary>
	private int voidGain;

	private PASSIVE_Misery MISERY;

	/// <summary>
	/// Tribute count, kept between 0 and maxCharge by AddCharge. It sets the odds in Execute and
	/// the label in the tooltip.
	/// </summary>
	public int charges;

	private int maxCharge;

	/// <summary>
	/// Test switches read by Execute. AlwaysFail forces a roll of 101, which beats any possible
	/// odds. It is checked before AlwaysWin, so it wins if both are set; AlwaysWin forces a roll of
	/// -1.
	/// </summary>
	public bool DEBUG_AlwaysFail;

	public bool DEBUG_AlwaysWin;

	/// <summary>
	/// When this is not Null, Win uses it in place of the randomly picked element.
	/// </summary>
	public ElementType DEBUG_Element;

	/// <summary>
	/// The four elements Win picks from. The pick decides both the attack coroutine and the boon
	/// that Bless grants.
	/// </summary>
	private ElementType[] oldGodElements;

	/// <summary>
	/// Written in Win before Bless reads it, so Bless must only run after that pick.
	/// </summary>
	private ElementType chosenElement;

	private PlayerCharacter pc;

	/// <summary>
	/// True from one second into Execute until Fail or Resolve ends the use. DoChromaEffectLoop
	/// keeps going while it stays true.
	/// </summary>
	private bool isExecutingComsicHorror;

	/// <summary>
	/// Fetched once per Execute and reused in every message, shout and effect name during that use.
	/// </summary>
	private string oldGodName;

	/// <summary>
	/// Summon visual created by Win and faded out by Resolve. Fail spawns its own local object
	/// instead and never touches this one.
	/// </summary>
	private GameObject pSummonObject;

	private Animator pSummonAnim;

	public Ability_CosmicHorror()
	{
		eyeAnims = new List<Animator>();
		tentacleAnims = new List<Animator>();
		hitRange = 0.3f;
		voidGain = 100;
		maxCharge = 100;
		DEBUG_Element = ElementType.Null;
	}

	/// <summary>
	/// Sets fixed stats: three times the weapon's time cost, a cooldown of 10, and no crits or
	/// misses. It also fills the pool of four elements the old god can favor.
	/// </summary>
	public override void Init()
	{
		_name = "Cosmic Horror";
		_tuMod = 3f;
		_cooldown = 10;
		SetLeveledStats(base.PointsInvested());
		_abilityCanCrit = false;
		_abilityCanMiss = false;
		_useReqMetText = "Apply Blind, Corrupt or Vulnerable for tributes";
		oldGodElements = new ElementType[4]
		{
			ElementType.Energy,
			ElementType.Fire,
			ElementType.Chemical,
			ElementType.Void
		};
		_dmgMod = 1f;
	}

	public override void SetLeveledStats(int points)
	{
	}

	/// <summary>
	/// Tributes never carry over from one mission to the next.
	/// </summary>
	public override void MissionStart()
	{
		charges = 0;
	}

	/// <summary>
	/// Adds one tribute, but only when at least one point is invested. The clamp caps the count at
	/// maxCharge, so at 100 tributes further calls change nothing.
	/// </summary>
	public virtual void AddCharge()
	{
		if (!(base.PointsInvested() < 1))
		{
			charges++;
			charges = Mathf.Clamp(charges, 0, maxCharge);
		}
	}

	/// <summary>
	/// Removes visuals left over from an earlier fight. Then, if the ability has points, it finds
	/// the caster and links the caster's void energy passive to this ability.
	/// </summary>
	public override void CombatStart()
	{
		// This runs whether or not points are invested. Destroyed animators convert to false and
		// are skipped.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(tentacleAnims);
		try
		{
			Animator animator;
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Animator))
				{
					current = RuntimeServices.Coerce(current, typeof(Animator));
				}
				animator = (Animator)current;
				if ((bool)animator)
				{
					UnityEngine.Object.Destroy(animator.gameObject);
					UnityRuntimeServices.Update(enumerator, animator);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		IEnumerator eyeEnumerator = UnityRuntimeServices.GetEnumerator(eyeAnims);
		try
		{
			Animator eyeAnimator;
			while (eyeEnumerator.MoveNext())
			{
				object eyeCurrent = eyeEnumerator.Current;
				if (!(eyeCurrent is Animator))
				{
					eyeCurrent = RuntimeServices.Coerce(eyeCurrent, typeof(Animator));
				}
				eyeAnimator = (Animator)eyeCurrent;
				if ((bool)eyeAnimator)
				{
					// Eye animators sit on a child of the spawned eye, so the parent is destroyed
					// to remove the whole eye.
					UnityEngine.Object.Destroy(eyeAnimator.gameObject.transform.parent.gameObject);
					UnityRuntimeServices.Update(eyeEnumerator, eyeAnimator);
				}
			}
		}
		finally
		{
			IDisposable eyeDisposable = eyeEnumerator as IDisposable;
			if (eyeDisposable != null)
			{
				eyeDisposable.Dispose();
			}
		}
		// The lists are only reset past this check. With no points invested, the destroyed entries
		// stay in the lists, and the bool checks above skip them on later passes.
		if (!(base.PointsInvested() <= 0))
		{
			tentacleAnims = new List<Animator>();
			eyeAnims = new List<Animator>();
			if (!CombatManagerScript)
			{
				CombatManagerScript = CombatManager.GetInstance();
			}
			// _caster is cleared first, so if no VoidPsyker is found it stays null and the passive
			// is not linked.
			_caster = null;
			if ((bool)CombatManagerScript)
			{
				Character[] playerArray = CombatManagerScript.GetPlayerArray();
				int i = 0;
				for (int length = playerArray.Length; i < length; i++)
				{
					// Takes the first existing player slot whose class is VoidPsyker, then leaves
					// the loop.
					if ((bool)playerArray[i] && (playerArray[i] as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.VoidPsyker)
					{
						_caster = playerArray[i];
						break;
					}
				}
			}
			// The passive is linked only if the caster was found and is alive when combat starts.
			if ((bool)_caster && _caster.GetIsAlive())
			{
				vee = _caster.gameObject.GetComponent<PASSIVE_VoidEnergy>();
				vee.COSMIC = this;
			}
		}
	}

	/// <summary>
	/// Stores the caster for the later coroutines. The ability is usable with any positive tribute
	/// count.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		_caster = caster;
		if (charges < 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Maps tributes to a label in steps of ten. For example, 0–9 tributes give bucket 0, 47 gives
	/// bucket 4 ("VERY LOW"), and 100 gives 10; anything outside 0–100 falls to the default. The
	/// label is coarser than the real chance in Execute, which is charges minus 10, so 47 tributes
	/// is really a 37% chance.
	/// </summary>
	private string GetOdds()
	{
		int bucket = charges / 10;
		string result = bucket switch
		{
			0 => "<color=red>HAHAHA! NO</color>", 
			1 => "<color=red>NO</color>", 
			2 => "<color=red>BASICALLY NO</color>", 
			3 => "<color=red>POOR</color>", 
			4 => "<color=#feaf35d>VERY LOW</color>", 
			5 => "<color=#feaf35d>LOW</color>", 
			6 => "<color=#feaf35d>SOME</color>", 
			7 => "<color=#feaf35d>FAIR</color>", 
			8 => "<color=#35FE58>PRETTY GOOD</color>", 
			9 => "<color=#35FE58>GOOD</color>", 
			10 => "<color=#35FE58>VERY GOOD?</color>", 
			_ => "<color=red>Hahaha! NO</color>", 
		};
		return result;
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("When you apply ", blindWord), ", "), corruptWord), ", or "), vulnerableWordAlt), ", add "), lC), "1"), lCe), " tribute. "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Activate to offer them to a ", vC), "Cosmic Horror"), lCe), "..."));
		// Rank 2 adds the boon sentence and rank 3 the void energy sentence, matching the rank
		// checks in Win and Execute.
		if (base.PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, "\n\nIf it accepts, something dire happens to your foes and you may be granted a boon.");
		}
		else
		{
			text = RuntimeServices.op_Addition(text, "\n\nIf it accepts, something dire happens to your foes.");
		}
		text = RuntimeServices.op_Addition(text, "\nIf rejected, something dire happens to you.");
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nMax ", lC), maxCharge), lCe), " tributes. Offering more tributes is safer*."));
		if (base.PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n*Contacting cosmic horrors may lead to madness, but it's SO invigorating, granting ", vC), voidGain), lCe), " "), voidWord), "."));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, "\n*Contacting cosmic horrors may lead to madness.");
		}
		return text;
	}

	/// <summary>
	/// Appends previews of higher ranks. With no points both previews show; with one point only the
	/// rank three preview shows, because both checks use "less than".
	/// </summary>
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (base.PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "If accepted, you may also gain a boon."), lCe));
		}
		if (base.PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "On use, gain "), voidGain), " Void Energy."), lCe));
		}
		return text;
	}

	/// <summary>
	/// Shows only the text for the very next rank, so it returns an empty string at zero points and
	/// at three or more.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		if (base.PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "If accepted, you may also gain a boon."), lCe));
		}
		if (base.PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "On use, gain "), voidGain), " Void Energy."), lCe));
		}
		return text;
	}

	/// <summary>
	/// Rounds the cost to a multiple of 5 before adding the caster modifier. For example, a weapon
	/// TUCost of 20 gives 20 / 5 = 4, times 3 is 12, times 5 is 60; then _casterTuMod is added and
	/// the result is truncated to an int. Any result under 5 becomes 5.
	/// </summary>
	public override int GetTuCost()
	{
		int tuCost = (int)((float)Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = GetTuCost();
		// Refreshes vee from whatever _caster currently holds.
		vee = GetVoidEnergy(_caster);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		// The success line shows the coarse label from GetOdds, not a percent.
		tooltip.text_damage.text = this.GetOdds();
		if (charges == 1)
		{
			tooltip.text_damage_header.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("CHANCE OF SUCCESS (", charges), " TRIBUTE)");
		}
		else
		{
			tooltip.text_damage_header.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("CHANCE OF SUCCESS (", charges), " TRIBUTES)");
		}
		tooltip.text_special.text = "Offer all tributes to invoke a Cosmic Horror.";
		if (base.PointsInvested() >= 3)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nGain ", voidGain), " Void Energy on use."));
		}
		tooltipCreated = tooltip;
		// The ability hits all mobs, so every mob is targeted. With no tributes, the tooltip marks
		// the use as failed, with the same hint as _useReqMetText.
		TargetAllMobs();
		if (charges < 1)
		{
			AbilityFail("Apply Blind, Corrupt or Vulnerable for tributes");
		}
		return tuCost;
	}

	/// <summary>
	/// Runs only while Chroma lighting is in use. It repeats effect 1 every 0.01 s until
	/// isExecutingComsicHorror turns false.
	/// </summary>
	private IEnumerator DoChromaEffectLoop()
	{
		if (!ChromaControl.Using())
		{
			yield break;
		}
		while (isExecutingComsicHorror)
		{
			DoChromaEffect(1);
			yield return new WaitForSeconds(0.01f);
		}
	}

	/// <summary>
	/// One use: shout, wait, clear old visuals, roll the gamble, start Win or Fail, and zero the
	/// tributes. Completing the ability is left to the coroutine that was started.
	/// </summary>
	public override IEnumerator Execute()
	{
		DoChromaEffect(0);
		// MISERY is looked up on the caster once and then kept.
		if (!MISERY)
		{
			MISERY = _caster.gameObject.GetComponent<PASSIVE_Misery>();
		}
		oldGodName = TextFormatter.GetOldGodName();
		pc = _caster as PlayerCharacter;
		DoShout();
		yield return new WaitForSeconds(1f);
		isExecutingComsicHorror = true;
		if (base.PointsInvested() >= 3)
		{
			// At rank 3 the void energy is given before the roll, so it is gained whether the old
			// god accepts or rejects.
			AddVoidEnergy(voidGain, null, true);
		}
		PlaySound("event:/abilities/void_psyker/cosmic_horror");
		// Clears visuals left by an earlier use, destroying eyes through their parent as in
		// CombatStart. Fresh lists are then started for this use.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(eyeAnims);
		try
		{
			Animator animator;
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Animator))
				{
					current = RuntimeServices.Coerce(current, typeof(Animator));
				}
				animator = (Animator)current;
				if ((bool)animator)
				{
					UnityEngine.Object.Destroy(animator.gameObject.transform.parent.gameObject);
					UnityRuntimeServices.Update(enumerator, animator);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		eyeAnims = new List<Animator>();
		IEnumerator tentacleEnumerator = UnityRuntimeServices.GetEnumerator(tentacleAnims);
		try
		{
			Animator tentacleAnimator;
			while (tentacleEnumerator.MoveNext())
			{
				object tentacleCurrent = tentacleEnumerator.Current;
				if (!(tentacleCurrent is Animator))
				{
					tentacleCurrent = RuntimeServices.Coerce(tentacleCurrent, typeof(Animator));
				}
				tentacleAnimator = (Animator)tentacleCurrent;
				if ((bool)tentacleAnimator)
				{
					UnityEngine.Object.Destroy(tentacleAnimator.gameObject);
					UnityRuntimeServices.Update(tentacleEnumerator, tentacleAnimator);
				}
			}
		}
		finally
		{
			IDisposable tentacleDisposable = tentacleEnumerator as IDisposable;
			if (tentacleDisposable != null)
			{
				tentacleDisposable.Dispose();
			}
		}
		tentacleAnims = new List<Animator>();
		// Chance in percent: only tributes above 10 count, so 10 or fewer give 0 and 100 give 90.
		// For example, 40 tributes give 30, and any roll from 1 to 30 out of 1–100 succeeds, a 30%
		// chance. At odds 0 no natural roll can succeed, because the roll is never below 1.
		int odds = charges - 10;
		if (odds <= 0)
		{
			odds = 0;
		}
		int roll = UnityEngine.Random.Range(1, 101);
		if (DEBUG_AlwaysFail)
		{
			roll = 101;
			Debug.Log("DEBUG_AlwaysFail is ON!");
		}
		else if (DEBUG_AlwaysWin)
		{
			roll = -1;
			Debug.Log("DEBUG_AlwaysWin is ON!");
		}
		// Both coroutines receive odds by value, so zeroing charges right after does not change
		// them.
		if (roll <= odds)
		{
			StartCoroutine(Win(odds));
		}
		else
		{
			StartCoroutine(Fail(odds));
		}
		charges = 0;
	}

	/// <summary>
	/// Rejection penalty. The odds are cut to tens (0–9), and a random outcome plus a bonus picks
	/// the penalty. Higher outcomes give lighter penalties, so more tributes lower the risk even
	/// when the old god rejects.
	/// </summary>
	private IEnumerator Fail(int odds)
	{
		odds /= 10;
		GameObject pAttackObject = UnityEngine.Object.Instantiate(p_attack);
		pAttackObject.transform.SetParent(CombatManagerScript.BattleBox.transform);
		Animator pAttackAnimator = pAttackObject.GetComponent<Animator>();
		yield return new WaitForSeconds(1f);
		string[] adjectives = new string[5] { "paltry", "meager", "pitiful", "trivial", "miserable" };
		CombatManagerScript.CreateMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(oldGodName, " rejects your "), adjectives[UnityEngine.Random.Range(0, adjectives.Length)]), " tribute!"), 1f);
		yield return new WaitForSeconds(1f);
		// Example: odds 50 become 5, so the outcome is 0–5 and the bonus from Range(0, 2) is 0 or
		// 1, giving 0–6. At odds 9 the sum can reach 9 + 3 = 12, which is clamped to 10. At odds 0
		// the outcome is always 0.
		int outcome = UnityEngine.Random.Range(0, odds + 1);
		int bonus = 0;
		if (odds > 0)
		{
			bonus = UnityEngine.Random.Range(0, odds / 2);
		}
		outcome += bonus;
		outcome = Mathf.Clamp(outcome, 0, 10);
		EFFECT_DEBUG_DOOM doom = null;
		// Outcomes 0–2 put a doom effect on the caster (delayed for 0 and 1). Outcomes 3 and 4
		// deal GetHealth() times 0.75 and 0.5 as self damage, and 5 is a coin flip for 0.25.
		// Outcomes 6–8 apply corrupt, shock or blind to the caster, and 9–10 only shout.
		switch (outcome)
		{
		case 0:
		case 1:
			DoShout(" . . . No! I can do better! I can-");
			yield return new WaitForSeconds(1f);
			doom = _caster.gameObject.AddComponent<EFFECT_DEBUG_DOOM>();
			doom.display_name = RuntimeServices.op_Addition("Doom of ", oldGodName);
			doom.display_nameShort = "Doom";
			doom.target = _caster;
			doom.caster = _caster;
			doom.delayDoom = true;
			break;
		case 2:
			DoShout(" . . . My fate is sealed! I can do better! I can-");
			yield return new WaitForSeconds(1f);
			doom = _caster.gameObject.AddComponent<EFFECT_DEBUG_DOOM>();
			doom.display_name = RuntimeServices.op_Addition("Doom of ", oldGodName);
			doom.display_nameShort = "Doom";
			doom.target = _caster;
			doom.caster = _caster;
			break;
		case 3:
			DoShout(" . . . Graahhhhhh!");
			yield return new WaitForSeconds(1f);
			_caster.SetDamageSource(RuntimeServices.op_Addition("Bane of ", oldGodName));
			StartCoroutine(_caster.TakeDamage(_caster, _caster.GetHealth() * 0.75f, false, true, true, true, ElementType.Meta));
			break;
		case 4:
			DoShout(" . . . Fire! Snakes! The agony!");
			yield return new WaitForSeconds(1f);
			_caster.SetDamageSource(RuntimeServices.op_Addition("Gaze of ", oldGodName));
			StartCoroutine(_caster.TakeDamage(_caster, _caster.GetHealth() * 0.5f, false, true, true, true, ElementType.Meta));
			break;
		case 5:
			DoShout(" . . . Be lenient! I beg you!");
			yield return new WaitForSeconds(1f);
			if (UnityEngine.Random.Range(1, 101) <= 50)
			{
				DoShout(" . . .  Graahhhhhh!");
				_caster.SetDamageSource(RuntimeServices.op_Addition("Touch of ", oldGodName));
				StartCoroutine(_caster.TakeDamage(_caster, _caster.GetHealth() * 0.25f, false, true, true, true, ElementType.Meta));
			}
			else
			{
				DoShout(" . . . Thank you! I will do better next time!");
			}
			break;
		case 6:
			DoShout(" . . . My skin crawls with your corruption! Yes! YES!");
			yield return new WaitForSeconds(1f);
			ApplyCorrupt(_caster, _caster);
			break;
		case 7:
			DoShout(" . . . Gnn-nnghh-ghhh-zzgggh!");
			yield return new WaitForSeconds(1f);
			ApplyShock(_caster, _caster);
			break;
		case 8:
			DoShout(" . . .  My eyes! They have taken my eyes!");
			yield return new WaitForSeconds(1f);
			ApplyBlind(_caster, _caster);
			break;
		case 9:
		case 10:
			DoShout(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" . . . ", oldGodName), " is lenitent! Oh, thank you! Thank you!"));
			yield return new WaitForSeconds(1f);
			break;
		}
		// Fades the rejection visual and lets ParticleCleaner remove it, then ends the use. This
		// path calls Complete itself because Resolve is never reached from Fail.
		if ((bool)pAttackAnimator)
		{
			pAttackAnimator.Play("Voidstorm_FadeAnim");
		}
		if ((bool)pAttackObject)
		{
			pAttackObject.GetComponent<ParticleCleaner>().enabled = true;
		}
		isExecutingComsicHorror = false;
		Complete(0.1f);
	}

	/// <summary>
	/// Grants a boon matching chosenElement, or does nothing if the caster is gone or dead.
	/// Chemical and Void both add a miasma with the same numbers and differ only in element and
	/// names.
	/// </summary>
	private void Bless()
	{
		if (!(!_caster) && _caster.GetIsAlive())
		{
			ElementType elementType = chosenElement;
			switch (elementType)
			{
			case ElementType.Energy:
			{
				EFFECT_ElectricSkin electricSkin = _caster.gameObject.AddComponent<EFFECT_ElectricSkin>();
				electricSkin.display_name = RuntimeServices.op_Addition("Skin of ", oldGodName);
				electricSkin.display_nameShort = "Electric Skin";
				electricSkin.Init(_caster, _caster, 50, 10, this);
				break;
			}
			case ElementType.Fire:
			{
				EFFECT_BurningAura burningAura = _caster.gameObject.AddComponent<EFFECT_BurningAura>();
				burningAura.display_name = RuntimeServices.op_Addition("Aura of ", oldGodName);
				burningAura.display_nameShort = "Burning Aura";
				burningAura.Init(_caster, _caster, 50, 10, this, 1f, 3);
				break;
			}
			case ElementType.Chemical:
			{
				EFFECT_Miasma miasma = _caster.gameObject.AddComponent<EFFECT_Miasma>();
				miasma.display_name = RuntimeServices.op_Addition("Stench of ", oldGodName);
				miasma.display_nameShort = "Foul Stench";
				miasma.abilityReference = this;
				miasma.Init(_caster, _caster, 0.3f, 10, ElementType.Chemical);
				break;
			}
			case ElementType.Void:
			{
				EFFECT_Miasma miasma = _caster.gameObject.AddComponent<EFFECT_Miasma>();
				miasma.display_name = RuntimeServices.op_Addition("Gaze of ", oldGodName);
				miasma.display_nameShort = "Dark Gaze";
				miasma.abilityReference = this;
				miasma.Init(_caster, _caster, 0.3f, 10, ElementType.Void);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Acceptance. Here odds is the full percent value (up to 90), not the tens value Fail works
	/// with.
	/// </summary>
	private IEnumerator Win(int odds)
	{
		pSummonObject = UnityEngine.Object.Instantiate(p_attack);
		pSummonObject.transform.SetParent(CombatManagerScript.BattleBox.transform);
		pSummonAnim = pSummonObject.GetComponent<Animator>();
		yield return new WaitForSeconds(1f);
		chosenElement = oldGodElements[UnityEngine.Random.Range(0, oldGodElements.Length)];
		if (DEBUG_Element != ElementType.Null)
		{
			chosenElement = DEBUG_Element;
		}
		CombatManagerScript.CreateMessage(RuntimeServices.op_Addition(oldGodName, " accepts your tribute!"), 1f);
		// At rank 2, a roll of 0–10 must not exceed odds. So odds of 10 or more always grant the
		// boon, while odds of 4 grant it 5 times in 11.
		if (base.PointsInvested() >= 2)
		{
			int roll = UnityEngine.Random.Range(0, 11);
			if (roll <= odds)
			{
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(roll, " <= "), odds), " - a blessing is applied!"));
				Bless();
			}
			else
			{
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(roll, " > "), odds), " - NO BLESSING FOR YOU"));
			}
		}
		yield return new WaitForSeconds(1f);
		// Any element not listed falls back to the void attack, including DEBUG_Element values
		// outside the pool.
		ElementType elementType = chosenElement;
		switch (elementType)
		{
		case ElementType.Void:
			StartCoroutine(CallVoid(odds));
			break;
		case ElementType.Energy:
			StartCoroutine(CallEnergy(odds));
			break;
		case ElementType.Chemical:
			StartCoroutine(CallChemical(odds));
			break;
		case ElementType.Fire:
			StartCoroutine(CallFire(odds));
			break;
		default:
			StartCoroutine(CallVoid(odds));
			break;
		}
	}

	/// <summary>
	/// A tentacle hit that lands about 1.33 s after the call, timed with three sounds. The target
	/// is checked again after the waits because it may have died in the meantime.
	/// </summary>
	private IEnumerator TentacleStrike(Character t)
	{
		PlaySound("event:/abilities/void_psyker/cosmic_tent_in", t);
		yield return new WaitForSeconds(1.1f);
		PlaySound("event:/abilities/void_psyker/rifts_tent_whoosh", t);
		yield return new WaitForSeconds(0.233f);
		PlaySound("event:/abilities/void_psyker/rifts_tent_smack", t);
		if ((bool)t && t.GetIsAlive())
		{
			// Damage uses the weapon's range, scaled by _dmgMod and then raised by _casterDmgMod.
			// For example, a roll of 10 with _dmgMod 1 and _casterDmgMod 0.2 gives 12.
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			float d = 0f;
			d = UnityEngine.Random.Range(dmgMin, dmgMax);
			d *= _dmgMod;
			d += d * _casterDmgMod;
			DoScreenShake(0.2f, 0.2f);
			if (CombatManagerScript.HitCheck(_caster, t, _hitMod))
			{
				InflictDamage(t, _caster, d, true, true, true, ElementType.Void);
				ApplyShieldDamage(t);
			}
			else
			{
				DoAbility_Miss(t, (int)d);
			}
		}
	}

	/// <summary>
	/// A lightning storm over random mob slots. The bolt count is 5 plus a fifth of odds, with odds
	/// raised to at least 5: odds 30 give 11 bolts and odds 90 give 23.
	/// </summary>
	private IEnumerator CallEnergy(int odds)
	{
		float strikeTimer = 0.5f;
		float shake = 0.01f;
		if (odds < 5)
		{
			odds = 5;
		}
		boltCount = 5 + odds / 5;
		Debug.Log(RuntimeServices.op_Addition("Total bolts : ", boltCount));
		GameObject pAttackEnergy = UnityEngine.Object.Instantiate(p_attackEnergy);
		pAttackEnergy.transform.SetParent(CombatManagerScript.BattleBox.transform);
		Animator pAttackAnimator = pAttackEnergy.GetComponent<Animator>();
		PlaySound("event:/abilities/void_psyker/voidstorm_onset");
		yield return new WaitForSeconds(1f);
		List<GameObject> strikeList = new List<GameObject>();
		List<CombatMobSlot> mobSlots = CombatManagerScript.GetMobSlots();
		while (boltCount > 0)
		{
			// Slots are picked with replacement, so one slot can take several bolts.
			strikeList.Add(mobSlots[UnityEngine.Random.Range(0, mobSlots.Count)].gameObject);
			boltCount--;
		}
		int index = 0;
		// Swaps each position with a random one to mix the order in which the bolts fall.
		while (index < strikeList.Count)
		{
			int swapIndex = UnityEngine.Random.Range(0, strikeList.Count);
			GameObject temp = strikeList[swapIndex];
			strikeList[swapIndex] = strikeList[index];
			strikeList[index] = temp;
			index++;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(strikeList);
		try
		{
			GameObject slotObject;
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is GameObject))
				{
					current = RuntimeServices.Coerce(current, typeof(GameObject));
				}
				slotObject = (GameObject)current;
				if (!slotObject)
				{
					continue;
				}
				PlaySound("event:/abilities/void_psyker/voidstorm_bolt");
				// The bolt lands up to hitRange off the slot on both x and z. Its distance from
				// the slot position can therefore reach about 0.42, which is more than hitRange,
				// so a bolt can strike nobody.
				GameObject strike = UnityEngine.Object.Instantiate(p_strike, slotObject.transform.position + new Vector3(UnityEngine.Random.Range(0f - hitRange, hitRange), 0f, UnityEngine.Random.Range(0f - hitRange, hitRange)), Quaternion.identity);
				UnityRuntimeServices.Update(enumerator, slotObject);
				DoScreenShake(shake, 0.5f);
				_targets = CombatManagerScript.GetMobList();
				float distance = 0f;
				IEnumerator targetEnumerator = UnityRuntimeServices.GetEnumerator(_targets);
				while (targetEnumerator.MoveNext())
				{
					object targetCurrent = targetEnumerator.Current;
					if (!(targetCurrent is Character))
					{
						targetCurrent = RuntimeServices.Coerce(targetCurrent, typeof(Character));
					}
					Character character = (Character)targetCurrent;
					// Each bolt damages at most the first living mob within hitRange, dealing
					// energy damage plus shock, and then stops searching.
					if (!character || !character.GetIsAlive())
					{
						continue;
					}
					distance = Vector3.Distance(strike.gameObject.transform.position, character.transform.position);
					UnityRuntimeServices.Update(targetEnumerator, character);
					if (!(distance > hitRange))
					{
						_target = character;
						UnityRuntimeServices.Update(targetEnumerator, character);
						CalculateDamageRange(_dmgMod);
						float d = UnityEngine.Random.Range(dmgMin, dmgMax);
						InflictDamage(_target, _caster, d, true, true, true, ElementType.Energy);
						ApplyShock(_target, _caster);
						break;
					}
				}
				// The delay shrinks by 0.1 s per bolt from 0.5 down to a floor of 0.1 (0.5, 0.4,
				// 0.3, 0.2, 0.1, 0.1 …), with up to 0.05 s of jitter. The shake grows by 0.01 per
				// bolt up to 0.05.
				yield return new WaitForSeconds(strikeTimer + UnityEngine.Random.Range(0f, 0.05f));
				strikeTimer -= 0.1f;
				strikeTimer = Mathf.Clamp(strikeTimer, 0.1f, 1f);
				shake += 0.01f;
				shake = Mathf.Clamp(shake, 0f, 0.05f);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if ((bool)pAttackAnimator)
		{
			pAttackAnimator.Play("Voidstorm_FadeAnim");
		}
		if ((bool)pAttackEnergy)
		{
			pAttackEnergy.GetComponent<ParticleCleaner>().enabled = true;
		}
		StartCoroutine(Resolve());
	}

	/// <summary>
	/// Hits every mob slot once with fire. The multiplier uses integer halving of odds: odds 30
	/// give 15 times _dmgMod, odds 3 give 1, and odds below 2 are raised to 2.
	/// </summary>
	private IEnumerator CallFire(int odds)
	{
		Character[] mobArray = CombatManagerScript.GetMobArray();
		yield return new WaitForSeconds(1f);
		int i = 0;
		int length = mobArray.Length;
		for (; i < length; i++)
		{
			if (!mobArray[i])
			{
				continue;
			}
			SetCasterAndTarget(_caster, mobArray[i]);
			if (odds < 2)
			{
				odds = 2;
			}
			CalculateDamageRange(_dmgMod * (odds / 2));
			float d = UnityEngine.Random.Range(dmgMin, dmgMax);
			InflictDamage(_target, _caster, d, true, true, true, ElementType.Fire);
			// Adds a burn worth a third of the hit.
			ApplyBurn(_target, _caster, d / 3f, 3);
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Resolve());
	}

	/// <summary>
	/// Same pattern as CallFire but with chemical damage. It also adds a damage-over-time effect
	/// worth a third of the hit, plus a particle if chemParticle is set.
	/// </summary>
	private IEnumerator CallChemical(int odds)
	{
		Character[] mobArray = CombatManagerScript.GetMobArray();
		yield return new WaitForSeconds(1f);
		int i = 0;
		int length = mobArray.Length;
		for (; i < length; i++)
		{
			if (!mobArray[i])
			{
				continue;
			}
			SetCasterAndTarget(_caster, mobArray[i]);
			if (odds < 2)
			{
				odds = 2;
			}
			CalculateDamageRange(_dmgMod * (odds / 2));
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			InflictDamage(_target, _caster, damage, true, true, true, ElementType.Chemical);
			EFFECT_Generic_DoT dot = _target.gameObject.AddComponent<EFFECT_Generic_DoT>();
			dot.elementType = ElementType.Chemical;
			dot.display_name = "Corrosive Mist";
			dot.Init(_target, _caster, damage / 3f, 3);
			if ((bool)chemParticle)
			{
				dot.SpawnParticle(chemParticle);
			}
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Resolve());
	}

	/// <summary>
	/// Summons tentacles at random targets, one per five odds with odds raised to at least 5: odds
	/// 30 pick 6 targets and odds 5 pick 1. Targets are drawn from _targets as it stands, with
	/// repeats allowed, and each pick may also spawn an eye on the battle canvas.
	/// </summary>
	private IEnumerator CallVoid(int odds)
	{
		List<Character> victims = new List<Character>();
		if (odds < 5)
		{
			odds = 5;
		}
		for (int boltCount = odds / 5; boltCount > 0; boltCount--)
		{
			Character victim = _targets[UnityEngine.Random.Range(0, _targets.Count)];
			victims.Add(victim);
		}
		float strikeTimer = 0.5f;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(victims);
		try
		{
			Character character;
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Character))
				{
					current = RuntimeServices.Coerce(current, typeof(Character));
				}
				character = (Character)current;
				if (!character)
				{
					continue;
				}
				_target = character;
				UnityRuntimeServices.Update(enumerator, character);
				// 65% chance of an eye. Its scale varies by up to 0.3 on x and y, its position by
				// up to 450 across and 200 up or down from the canvas center, and its tilt by -30
				// to 30 degrees.
				if (UnityEngine.Random.Range(1, 101) <= 65 && (bool)p_eyeball)
				{
					GameObject eye = UnityEngine.Object.Instantiate(p_eyeball);
					eye.transform.SetParent(CombatManagerScript.battleCanvas.transform);
					float scalar = UnityEngine.Random.Range(-0.3f, 0.3f);
					eye.transform.localScale = Vector3.one + new Vector3(scalar, scalar, 0f);
					eye.transform.localPosition = Vector3.zero;
					Vector3 eyePosition = eye.transform.localPosition;
					eyePosition.x = eyePosition.x + UnityEngine.Random.Range(-450, 450);
					eye.transform.localPosition = eyePosition;
					eyePosition = eye.transform.localPosition;
					eyePosition.y = eyePosition.y + UnityEngine.Random.Range(-200, 200);
					eye.transform.localPosition = eyePosition;
					Vector3 eyeAngles = eye.transform.localEulerAngles;
					eyeAngles.z = 0 + UnityEngine.Random.Range(-30, 31);
					eye.transform.localEulerAngles = eyeAngles;
					PlaySound("event:/abilities/void_psyker/cosmic_tent_in");
					eyeAnims.Add(eye.GetComponentInChildren<Animator>());
				}
				// The tentacle starts at the target, turned 180 degrees on y, with a fixed scale
				// of 0.033. Half the time it is moved 0.5–1 to the left and mirrored on x;
				// otherwise it is moved 0.5–1 to the right. It is then shifted 0–0.5 on z.
				if ((bool)p_tentacle)
				{
					GameObject tentacle = UnityEngine.Object.Instantiate(p_tentacle, _target.gameObject.transform.position, Quaternion.identity);
					tentacle.transform.SetParent(CombatManagerScript.BattleBox.transform);
					Vector3 tentacleAngles = tentacle.transform.localEulerAngles;
					tentacleAngles.y = 180f;
					tentacle.transform.localEulerAngles = tentacleAngles;
					tentacle.transform.localScale = new Vector3(0.033f, 0.033f, 0.033f);
					Vector3 tentaclePosition = tentacle.transform.localPosition;
					tentaclePosition.x = _target.gameObject.transform.position.x;
					tentacle.transform.localPosition = tentaclePosition;
					if (UnityEngine.Random.Range(1, 101) <= 50)
					{
						tentaclePosition = tentacle.transform.localPosition;
						tentaclePosition.x = tentaclePosition.x + UnityEngine.Random.Range(-1f, -0.5f);
						tentacle.transform.localPosition = tentaclePosition;
						Vector3 tentacleScale = tentacle.transform.localScale;
						tentacleScale.x = 0f - tentacleScale.x;
						tentacle.transform.localScale = tentacleScale;
					}
					else
					{
						tentaclePosition = tentacle.transform.localPosition;
						tentaclePosition.x = tentaclePosition.x + UnityEngine.Random.Range(0.5f, 1f);
						tentacle.transform.localPosition = tentaclePosition;
					}
					tentaclePosition = tentacle.transform.localPosition;
					tentaclePosition.z = tentaclePosition.z + UnityEngine.Random.Range(0f, 0.5f);
					tentacle.transform.localPosition = tentaclePosition;
					tentacleAnims.Add(tentacle.GetComponent<Animator>());
					if ((bool)p_spawn)
					{
						UnityEngine.Object.Instantiate(p_spawn, tentacle.transform.position, Quaternion.identity);
					}
					// The hit runs as its own coroutine, so more tentacles keep spawning while
					// earlier strikes are still pending.
					StartCoroutine(TentacleStrike(_target));
				}
				// Uses the same spacing as CallEnergy, shrinking from 0.5 s to 0.1 s.
				yield return new WaitForSeconds(strikeTimer + UnityEngine.Random.Range(0f, 0.05f));
				strikeTimer -= 0.1f;
				strikeTimer = Mathf.Clamp(strikeTimer, 0.1f, 1f);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Resolve());
	}

	/// <summary>
	/// Ends an accepted use: fades the summon, despawns eyes and then tentacles 0.05 s apart, rolls
	/// for madness, and calls Complete.
	/// </summary>
	private IEnumerator Resolve()
	{
		if ((bool)pSummonAnim)
		{
			pSummonAnim.Play("Voidstorm_FadeAnim");
		}
		if ((bool)pSummonObject)
		{
			pSummonObject.GetComponent<ParticleCleaner>().enabled = true;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(eyeAnims);
		try
		{
			Animator animator;
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Animator))
				{
					current = RuntimeServices.Coerce(current, typeof(Animator));
				}
				animator = (Animator)current;
				if ((bool)animator)
				{
					animator.Play("ElderEye_Despawn");
					UnityRuntimeServices.Update(enumerator, animator);
					PlaySound("event:/abilities/void_psyker/cosmic_tent_out");
					animator.gameObject.transform.parent.gameObject.GetComponent<ParticleCleaner>().enabled = true;
					UnityRuntimeServices.Update(enumerator, animator);
					yield return new WaitForSeconds(0.05f);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		IEnumerator tentacleEnumerator = UnityRuntimeServices.GetEnumerator(tentacleAnims);
		try
		{
			Animator tentacleAnimator;
			while (tentacleEnumerator.MoveNext())
			{
				object tentacleCurrent = tentacleEnumerator.Current;
				if (!(tentacleCurrent is Animator))
				{
					tentacleCurrent = RuntimeServices.Coerce(tentacleCurrent, typeof(Animator));
				}
				tentacleAnimator = (Animator)tentacleCurrent;
				if ((bool)tentacleAnimator)
				{
					PlaySound("event:/abilities/void_psyker/cosmic_tent_out");
					tentacleAnimator.SetTrigger("dying");
					UnityRuntimeServices.Update(tentacleEnumerator, tentacleAnimator);
					tentacleAnimator.gameObject.GetComponent<ParticleCleaner>().enabled = true;
					UnityRuntimeServices.Update(tentacleEnumerator, tentacleAnimator);
					yield return new WaitForSeconds(0.05f);
				}
			}
		}
		finally
		{
			IDisposable tentacleDisposable = tentacleEnumerator as IDisposable;
			if (tentacleDisposable != null)
			{
				tentacleDisposable.Dispose();
			}
		}
		yield return new WaitForSeconds(0.5f);
		// Madness risk builds on SpecialStat_A as a percent. At 0 it simply rises to 1. Otherwise,
		// a 1–100 roll at or under the value applies the COSMIC_HORROR syndrome and resets it to
		// 0; if not, it rises by 1. So the first use after a reset never triggers madness, and the
		// chance then grows by 1% per use.
		if ((bool)pc)
		{
			if (pc.SpecialStat_A > 0)
			{
				int chance = pc.SpecialStat_A;
				int madnessRoll = UnityEngine.Random.Range(1, 101);
				if (madnessRoll <= chance)
				{
					Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(madnessRoll, " <= "), chance), " FAILED!"));
					CombatManagerScript.CreateMessage(RuntimeServices.op_Addition(_caster.GetName(), " has slipped into madness!"), 2f);
					SyndromeManager.GetInstance().ApplySyndrome("COSMIC_HORROR", _caster);
					Sprite s = null;
					string gender = _caster.Gender;
					// Only "Female" and "Male" get a portrait; any other value leaves s null for
					// the shout.
					switch (gender)
					{
					case "Female":
						s = (_caster as PlayerCharacter).GetSpriteFor("event", true);
						break;
					case "Male":
						s = (_caster as PlayerCharacter).GetSpriteFor("event", false);
						break;
					}
					string message = RuntimeServices.op_Addition(oldGodName, "! I hear your call! N'vgasta! Ry'talar!");
					ShoutOut.GetInstance().CreateShout(_caster.GetName(), message, s, false, 2f);
					pc.SpecialStat_A = 0;
					yield return new WaitForSeconds(2.5f);
				}
				else
				{
					Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(madnessRoll, " > "), chance), " madness avoided. for now..."));
					pc.SpecialStat_A += 1;
				}
			}
			else
			{
				pc.SpecialStat_A += 1;
			}
		}
		isExecutingComsicHorror = false;
		Complete(0.1f);
	}
}
