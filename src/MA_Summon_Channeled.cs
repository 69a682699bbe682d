/*
 * Spreads a summon over several turns. While turnCount is below channelTurnCount, Execute starts
 * the channel sound, shows a message, sets an animator bool and turns on particle emission, then
 * ends the turn without summoning. Once the count is reached, it undoes that state and runs the
 * base summon. The looping sound lives in FMOD_channelEvent and is stopped on death, on interrupt
 * and on the summoning turn. The hatch flags tie the mob to a final-boss reference, which closes
 * hatch A or B after death or when the mob hides.
 */
using System.Collections;
using Corale.Colore.Core;
using FMODUnity;
using UnityEngine;

[System.Serializable]
public class MA_Summon_Channeled : MA_Summon 
{
	public string channelingMessage = string.Empty;				//message to create during the "channeling" turn
	public float channelingDelay;								//delay from message to anim
	public string animBoolToSet = string.Empty;					//boolean to set when channeling
	public string hideAnim = string.Empty;
	public float hideDelay = 1;
	public ParticleSystem[] summoningParticles;					//array of particle systems to activate/deactivate during channeling turn
	public bool isHatchA;
	public bool isHatchB;
	public MA_Summon_FinalBoss reference;
	public float deathHatchCloseDelay = 1;
	public EFFECT_FinalBoss_Phase01 bossEffect;
	public bool isSummoning = false;

	public string FMOD_startChannel = string.Empty;
	public string FMOD_hide = string.Empty;

	public FMOD.Studio.EventInstance FMOD_channelEvent;

	/// <summary>
	/// Stops any earlier instance before creating a new one, so only one channel sound is held at a
	/// time. The volume comes from the MusicPlayer effect volume, and nothing plays if no
	/// MusicPlayer is found.
	/// </summary>
	private void PlayChannelEvent(string s)
	{
		if(string.IsNullOrEmpty(s)) return;

		if (s == string.Empty) return;

		if (!MP) MP = MusicPlayer.GetInstance();
		if (!MP)
		{
			Debug.Log("Could not find MusicPlayer!"); 
			return;
		}

		StopChannelEvent();

		FMOD_channelEvent = FMODUnity.RuntimeManager.CreateInstance(s);
		if(FMOD_channelEvent != null)
		{
			FMOD_channelEvent.setVolume(MP.EffectVolume);
			FMOD_channelEvent.start();
		}
	}

	/// <summary>
	/// Fades out, then releases the held instance.
	/// </summary>
	private void StopChannelEvent()
	{
		if (FMOD_channelEvent != null)
		{
			FMOD_channelEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMOD_channelEvent.release();
		}
	}

	public virtual void SM_HealthChanged(float hp) {
		if (bossEffect) bossEffect.UpdateHealth();
	}

	public override void SM_Died() {
		StopChannelEvent();
		if (bossEffect) bossEffect.UpdateHealth();
		// The hatch is closed from a coroutine so that the close waits deathHatchCloseDelay
		// seconds after death.
		if (isHatchA || isHatchB) StartCoroutine(DeathHatchDelay());
	}

	IEnumerator DeathHatchDelay() {
		yield return new WaitForSeconds(deathHatchCloseDelay);
		if (reference) {
			if (isHatchA) reference.CloseHatch(true);
			if (isHatchB) reference.CloseHatch(false);
		}
	}

	override public IEnumerator Execute() {
		// Example: with channelTurnCount 2, the first two turns channel (turnCount goes 0 to 1 to
		// 2), and the third turn summons and resets turnCount to 0.
		if (turnCount < channelTurnCount) {
			// isSummoning stays true across channel turns, so the sound starts only on the first
			// one.
			if(!isSummoning) PlayChannelEvent(FMOD_startChannel);

			if (channelingMessage != string.Empty) {
				if (channelingMessage != string.Empty) 
					CreateMobAbilityMessage(_caster.GetName() + " " + channelingMessage + "!", 1);
				if (channelingDelay > 0) yield return new WaitForSeconds(channelingDelay);
			}
			if (animBoolToSet != string.Empty) SetBool(animBoolToSet, true);
			foreach (var summoningParticle in summoningParticles) {
				if (!summoningParticle) continue;
				var summoningParticleEmission = summoningParticle.emission;
				summoningParticleEmission.enabled = true;
			}
			turnCount++;
			isSummoning = true;
			StartCoroutine(Complete(0.1f)); // don't wait to execute this time; just complete the animation, messages, etc
		} else {
			StopChannelEvent();
			isSummoning = false;
			turnCount = 0;
			if (animBoolToSet != string.Empty) SetBool(animBoolToSet, false);
			foreach (var summoningParticle in summoningParticles) {
				if (!summoningParticle) continue;
				var summoningParticleEmission = summoningParticle.emission;
				summoningParticleEmission.enabled = false;
			}
			// The base summon runs as its own coroutine, so this Execute returns without waiting
			// for it.
			StartCoroutine(base.Execute());
		}
	}

	/// <summary>
	/// Waits hideDelay before closing the matching hatch. It then fetches the CombatManager if it
	/// is not yet set, and asks it to hide the mob.
	/// </summary>
	override public IEnumerator DoHide(Character c) {
		PlaySound(FMOD_hide, c);
		if (hideAnim != string.Empty) PlayAnimImmediate(hideAnim);
		yield return new WaitForSeconds(hideDelay);
		if (reference) {
			if (isHatchA) reference.CloseHatch(true);
			if (isHatchB) reference.CloseHatch(false);
		}
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		CombatManagerScript.HideMob(c);
	}

    public override void Interrupt()
    {
		// Clearing isSummoning means the next Execute starts the channel sound again.
		if (animBoolToSet != string.Empty) SetBool(animBoolToSet, false);
		isSummoning = false;
		StopChannelEvent();

        base.Interrupt();
    }
}
