/*
 * Runs a repeating trap that alternates on and off phases by timer, toggling particle emission,
 * animation and sound at each switch. Phases advance only once SM_Activate sets isActive. While
 * the hazard is on, a player entering the trigger is damaged at once. A player occupying a damage
 * node is damaged repeatedly, paced by damageTimer.
 */
using UnityEngine;

[System.Serializable]
public class Hazard : Trap 
{
	public float onTime = 1;
	public float offTime = 1;
	public float damageOnStayTimef = 0.5f;
	float damageTimer = 0;
	public ParticleSystem[] particles;
	bool on = false;
	/// <summary>
	/// When true, the phase timer is frozen, so the hazard keeps its current on or off state
	/// indefinitely.
	/// </summary>
	public bool isPermOn;
	
	public bool activateOnStart = false;
	public bool attachNearestNode = false;

	float timer = 0;

	public Animator anim;
	public string On_PlayAnim = string.Empty;
	public string FMOD_On = string.Empty;

	public string Off_PlayAnim = string.Empty;
	public string FMOD_Off = string.Empty;

	public bool dealDamageOnce = false;
	public float DmgMod = 1;

	public override void Start(){
		if(!MP){MP = MusicPlayer.GetInstance();}
		base.Start();
		// Only sets the flag; HazardOn is not called, so no particles, animation or sound start
		// here.
		if(activateOnStart){on = true;}
		if(attachNearestNode){
			NavNode n = Game.GetMap().FindNearestNodeTo(transform.position);
			if(n && !damageNodes.Contains(n)){
				damageNodes.Add(n);
			}
		}
	}

	public virtual void SM_Activate(){
		isActive = true;
	}

	public virtual void SM_GameObjectOff(){
		this.gameObject.SetActive(false);
	}

	public override void OnTriggerEnter(Collider other){
		if(on){
			if(other.tag == "PlayerTrapCollider"){
				DamageParty();
			}
		}
	}

	public override void OnTriggerExit(Collider other){
		if(other.tag == "PlayerTrapCollider"){
			damageTimer = 0;
		}
	}

	void HazardOn(){
		if(!MP){MP = MusicPlayer.GetInstance();}
		if(particles.Length > 0){
			foreach(ParticleSystem p in particles){
				if(p){
					ParticleSystem.EmissionModule em = p.emission;
					em.enabled = true;
				}
			}
		}
		if(anim && On_PlayAnim != string.Empty){
			anim.Play(On_PlayAnim);
			if(MP != null && FMOD_On != string.Empty){
				MP.PlayAmbientEffect(FMOD_On, gameObject);
			}
		}
		//play FMOD SFX if there is one
		if(FMOD_triggerSound != string.Empty && MP != null){
			// A new event instance is created on every switch-on; HazardOff stops it with a
			// fade-out and releases it.
			FMODevent = FMODUnity.RuntimeManager.CreateInstance(FMOD_triggerSound);
			if(FMODevent != null){
				FMODevent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
				FMODevent.setVolume(MP.GetEffectVolume());
				FMODevent.start();
			}
		}
	}

	void HazardOff(){
		if(particles.Length > 0){
			foreach(ParticleSystem p in particles){
				if(p){
					ParticleSystem.EmissionModule em = p.emission;
					em.enabled = false;
				}
			}
		}
		if(anim && Off_PlayAnim != string.Empty){
			anim.Play(Off_PlayAnim);
			if(MP != null && FMOD_Off != string.Empty){
				MP.PlayAmbientEffect(FMOD_Off, gameObject);
			}
		}
		if(FMODevent != null){
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}
	}

	public override void Update(){
		if(!isActive){return;}
		if(!doUpdate){return;}
		if(!isPermOn){timer += Time.deltaTime;}
		if(on){
			CheckDamageNodes();
			// With onTime 1 and offTime 2, the hazard is on for one second and off for two, and so
			// on; each switch zeroes timer.
			if(timer >= onTime){
				on = false;
				timer = 0;
				HazardOff();
			}
		}else{
			if(timer >= offTime){
				on = true;
				timer = 0;
				HazardOn();
			}
		}
	}

	void CheckDamageNodes(){
		if(damageNodes.Count > 0){
			foreach(NavNode n in damageNodes){
				// PlayerIsInTrap runs once per occupied node, so two occupied nodes add two frame
				// times to damageTimer per frame.
				if(n && n.OccupancyCheck() == "player"){
					PlayerIsInTrap();
				}
			}
		}
	}

	public override void PlayerIsInTrap(){
		if(on){
			damageTimer += Time.deltaTime;
			// With damageOnStayTimef 0.5, a player standing on one node takes DmgMod-scaled damage
			// every half second while the hazard is on.
			if(damageTimer >= damageOnStayTimef){
				damageTimer = 0;
				DamageParty(DmgMod);
				if(dealDamageOnce){
					this.gameObject.SetActive(false);
				}
			}
		}
	}
}
