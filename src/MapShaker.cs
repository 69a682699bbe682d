/*
 * Periodically shakes the map camera, and outside the title screen the battle camera too, playing
 * a rumble sound each time.
 */
using UnityEngine;

[System.Serializable]
public class MapShaker : MonoBehaviour 
{
	public UI_CamEffectsController shaker;
	public BattleCamShaker battleShaker;
	public float shakeTimer = 10;

	float sT;
	public float shakeTimeRandomizer = 0;
	public float shakeIntensity = 0.2f;
	public float shakeDuration = 3;

	public bool doBattleShake = true;
	public float battleShakeDuration = 2;
	public float battleShakeIntensity = 0.05f;

	float shakeTime = 0;
	public string rumbleFMODevent = "event:/env/amb_base/train_job_rumbly";

	public bool isTitleScreen = false;

	// Use this for initialization
	public virtual void Awake () 
	{
		// sT is the current interval: shakeTimer plus a random extra of up to shakeTimeRandomizer.
		sT = shakeTimer;
		if(shakeTimeRandomizer > 0)
			sT += Random.Range(0, shakeTimeRandomizer);
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		shakeTime += Time.deltaTime;
		if(shakeTime >= sT){
			shakeTime = 0;
			// A new interval is drawn after each shake; for example, shakeTimer 10 and randomizer
			// 5 give a gap of 10 to 15 seconds.
			sT = shakeTimer;
			if(shakeTimeRandomizer > 0)
				sT += Random.Range(0, shakeTimeRandomizer);

			if(!shaker){shaker = UI_CamEffectsController.GetInstance();}
			if(shaker){
				shaker.CamShake(shakeIntensity, shakeDuration, rumbleFMODevent);
			}

			if(!isTitleScreen && doBattleShake){
				// The battle shaker is fetched lazily from CombatManager, so the battle shake is
				// skipped when no combat manager exists.
				if(!battleShaker && CombatManager.GetInstance()){ battleShaker = CombatManager.GetInstance().GetBattleCamShaker(); }
				if(battleShaker){
					battleShaker.ShakeIntensity = battleShakeIntensity;
					battleShaker.ShakeDuration = battleShakeDuration;
					battleShaker.DoShake(rumbleFMODevent);
				}
			}
		}
	}
}
