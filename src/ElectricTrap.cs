/*
 * Runs a timed electric-beam trap: once triggered, it deploys its pylons and then loops through
 * delay, beams-on and beams-off phases, taking each phase's length from the next entry in timers.
 * Update advances the phases, while BeamsOn, BeamsOff and BeamDelayCheck switch the beams, light,
 * damage trigger and FMOD sounds. A player is hurt on entering the box trigger, and again after
 * each second spent on the nearby damage node. Every one-shot sound and the steady loop are
 * tracked so they can be stopped and released together on beams-off, disable and destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using FMOD.Studio;

[System.Serializable]
public class ElectricTrap : Trap
{
	/// <summary>
	/// Each entry sets one delay, on and off phase, and entries are used in order, wrapping at the
	/// end; when the list is empty, Update never runs the cycle.
	/// </summary>
	public List<ElectricTrapTimer> timers = new List<ElectricTrapTimer>();
	/// <summary>
	/// Starts at -1 so that the first SetNewTiming call loads entry 0.
	/// </summary>
	private int timerIndex = -1;
	public bool beamsOn;
	private bool delaying = true;
	private float timer;
	private float onTime;
	private float offTime;
	private float delayTime;
	/// <summary>
	/// Seconds a player must stay on a damage node between repeat hits.
	/// </summary>
	private int damageOnStayTime = 1;
	private float damageTimer;
	
	
	protected BoxCollider myDamageTrigger;
	public List<Animator> myPylons = new List<Animator>();
	private bool pylonsDeployed;
	private bool deploying;
	public List<GameObject> myBeams = new List<GameObject>();
	
	public Light myLight;
	
	private EventInstance electricLoop;
	private List<EventInstance> FMODevents = new List<EventInstance>();
	
	
	[System.Serializable]
	public class ElectricTrapTimer
	{
		public float DelayTime;
		public float TimeOn = 3f;
		public float TimeOff = 3f;
	}
	
	public ElectricTrap()
	{
		damageOnStayTime = 1;
	}
	
	/// <summary>
	/// Each one-shot event is tracked in FMODevents so that ReleaseFMODEvents can cut it off early,
	/// and DelayCleanUp stops and releases it after 10 seconds in any case.
	/// </summary>
	void PlaySound(string s)
	{
		EventInstance e = RuntimeManager.CreateInstance(s);
		
		if(e != null)
		{
			FMODevents.Add(e);
			if(!MP) MP = MusicPlayer.GetInstance();
			e.setVolume(MP.Get_AmbientVolume());
			FMOD.ATTRIBUTES_3D attributes = RuntimeUtils.To3DAttributes(gameObject);
			e.set3DAttributes(attributes);
			e.start();
			StartCoroutine(DelayCleanUp(e));
		}
	}
	
	/// <summary>
	/// Stops and releases any previous loop first, so only one steady hum plays at a time.
	/// </summary>
	void StartElectricLoop()
	{
		if(electricLoop != null)
		{
			electricLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			electricLoop.release();
		}
		
		electricLoop = RuntimeManager.CreateInstance("event:/env/props/trap/elec_steady");
		
		if(electricLoop != null)
		{
			FMODevents.Add(electricLoop);
			if(!MP) MP = MusicPlayer.GetInstance();
			electricLoop.setVolume(MP.Get_AmbientVolume());
			FMOD.ATTRIBUTES_3D attributes = RuntimeUtils.To3DAttributes(gameObject);
			electricLoop.set3DAttributes(attributes);
			electricLoop.start();
		}
	}

	public override void OnDestroy()
	{
		if(Game.IsQuitting) return;
		StopAllCoroutines();
		ReleaseFMODEvents();
	}

	/// <summary>
	/// Clears the list once every event is stopped, so the same instances are not stopped again
	/// later.
	/// </summary>
	public override void ReleaseFMODEvents()
	{
		foreach(EventInstance e in FMODevents)
		{
			if(e != null)
			{
				e.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
				e.release();
			}
		}
		if(electricLoop != null)
		{
			electricLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			electricLoop.release();
		}
		FMODevents = new List<FMOD.Studio.EventInstance>();
	}

	public virtual IEnumerator DelayCleanUp(FMOD.Studio.EventInstance e)
	{
		yield return new WaitForSeconds(10);
		if(e != null)
		{
			e.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			e.release();
		}
	}
	
	/// <summary>
	/// While the switch runs, isLoadingTrap is still set, so a shutdown replayed from saved data
	/// skips the mission objective adjustment in SM_ShutDown.
	/// </summary>
	public override void LoadFrom(TrapData data)
	{
		base.LoadFrom(data);

		State = (TrapState)data.trapState;

		switch (data.trapState)
		{
		case 4:
		case 0:
			if (data.trapOn)
			{
				TriggerTrap();
			}
			break;
		case 1:
			break;
		case 2:
			SM_ShutDown();
			break;
		case 3:
			 break;
		}
		
		isLoadingTrap = false;
	}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		myDamageTrigger = GetComponent<BoxCollider>();
		myDamageTrigger.enabled = false;
		if(myLight) myLight.gameObject.SetActive(false);
		
		// Traps with no timer entries are marked in their name, since the beams never cycle for
		// them.
		if(timers.Count == 0) this.gameObject.name += "_Perm";
		
		damageNodes = new List<NavNode>();
		// Takes only the first room node within 1 unit of the trap, so damageNodes holds at most
		// one node.
		foreach(NavNode node in myRoom.GetNavNodes())
		{
			if(node)
			{
				float dist = Vector3.Distance(transform.position, node.transform.position);
				if(dist < 1)
				{
					damageNodes.Add(node);
					break; // note: only 1 node for damage for electric trap?
				}
			}
		}
	}

	/// <summary>
	/// Builds new entries instead of sharing the helper's objects, so later edits to the helper do
	/// not change this trap.
	/// </summary>
	public virtual void CopyTiming(ElectricTrapHelper from)
	{
		timers = new List<ElectricTrapTimer>();
		
		int count = from.timers.Count;
		for(int i = 0; i < count; i++)
		{
			ElectricTrapTimer t = new ElectricTrapTimer();
			timers.Add(t);
			t.DelayTime = from.timers[i].DelayTime;
			t.TimeOn = from.timers[i].TimeOn;
			t.TimeOff = from.timers[i].TimeOff;
		}
	}
	
	void CheckDamageNodes()
	{
		if(damageNodes.Count > 0)
		{
			foreach(NavNode n in damageNodes)
			{
				if(n)
					if(n.OccupancyCheck() == "player") PlayerIsInTrap();
			}
		}
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		if(!doUpdate) return;
		
		// While pylons are deploying, the cycle is paused and the timer does not advance.
		if(isActive && timers.Count > 0 && !deploying)
		{
			timer += Time.deltaTime;
			
			
			//Time to delay the next opening of beams
			if(delaying)
			{
				if(beamsOn) BeamsOff();
				// Example: with DelayTime 2, the beams start 2 seconds after the delay phase
				// begins. Control then falls through to the on-phase check with the timer at 0.
				if(timer >= delayTime)
				{
					beamsOn = true;
					delaying = false;
					timer = 0;
					
					StartCoroutine(BeamsOn());
				}
				else return;
			}
			
			
			//Beams are on, wait to turn them off
			if(beamsOn)
			{
				// Example: with TimeOn 3 and TimeOff 3, the beams stay on for 3 seconds and then
				// off for 3 seconds before the next entry is loaded.
				if(timer >= onTime)
				{
					beamsOn = false;
					timer = 0;
					BeamsOff();
					return;
				}
			}
			
			
			//Beams are off, wait to turn them on again
			else
			{
				if(timer >= offTime)
				{
					beamsOn = true;
					timer = 0;
					
					// Loads the next entry and then either starts the beams now or goes back into
					// a delay phase.
					SetNewTiming();
					BeamDelayCheck();
					return;
				}
			}	
		}
		
		if(beamsOn) CheckDamageNodes();
		
	}
	
	
	/// <summary>
	/// Example: with 2 entries, the index runs 0, 1, 0, 1 and so on.
	/// </summary>
	void SetNewTiming()
	{
		if(timers.Count > 0)
		{
			timerIndex++;
			if(timerIndex >= timers.Count) timerIndex = 0;
			
			delayTime = timers[timerIndex].DelayTime;
			onTime = timers[timerIndex].TimeOn;
			offTime = timers[timerIndex].TimeOff;
		}
	}
	
	
	public override void TriggerTrap()
	{
		// Only a trap in the Active state that is present in the scene can fire, so triggering it
		// again once it is Triggered does nothing.
		if(State == TrapState.Active && gameObject.activeInHierarchy)
		{
			State = TrapState.Triggered;
			isActive = true;
			if(!pylonsDeployed) StartCoroutine(FirstTimeDeploy());
			trapOn = true;
		}
	}

	/// <summary>
	/// Loads the first timing before the pylons start deploying. After 1 second, each beam gets a
	/// random local X rotation from 0 to 359 degrees.
	/// </summary>
	IEnumerator FirstTimeDeploy()
	{
		SetNewTiming();
		StartCoroutine(DeployPylons());
		
		yield return new WaitForSeconds(1);
		
		foreach(GameObject g in myBeams) 
		{
			int randAngle = Random.Range(0, 360);
			
			Vector3 angles = g.transform.localEulerAngles;
			angles.x = randAngle;
			
			g.transform.localEulerAngles = angles;
		}
	}

	/// <summary>
	/// The deploying flag blocks Update for the 1-second animation, and then the first beam phase
	/// is chosen.
	/// </summary>
	public virtual IEnumerator DeployPylons()
	{
		pylonsDeployed = true;
		deploying = true;
		foreach(Animator anim in myPylons)
		{
			anim.Play("Deploy");
		}
		
		yield return new WaitForSeconds(1);
		
		deploying = false;
		BeamDelayCheck();
	}

	/// <summary>
	/// With no delay, the beams switch on at once; otherwise Update counts out the delay first.
	/// </summary>
	void BeamDelayCheck()
	{	
		if(delayTime > 0) delaying = true;
		else
		{
			delaying = false;
			StartCoroutine(BeamsOn());
		}
	}
	
	/// <summary>
	/// When a trap that is already on is re-enabled, it skips the deploy animation and restarts the
	/// cycle from its timing list.
	/// </summary>
	public override void OnEnable()
	{
		if(trapOn == true)
		{
			StartElectricLoop();

			foreach(Animator anim in myPylons)
			{
				anim.Play("DeployedIdle");
			}
		
			timer = 0;
			// SetNewTiming advances the index straight after this reset, so the cycle resumes at
			// entry 1, or at entry 0 when there is only one entry.
			timerIndex = 0;
			pylonsDeployed = true;
			deploying = false;
		
			SetNewTiming();
			BeamDelayCheck();
		}
	}

	public virtual void RedeployPylons()
	{
		BeamsOff();
		pylonsDeployed = false;
		
		foreach(Animator anim in myPylons)
		{
			anim.Play("Redeploy");
		}
	}

	/// <summary>
	/// beamsOn is set at once, but the damage trigger is enabled only after every beam is lit.
	/// Example: 3 beams take 0.6 seconds.
	/// </summary>
	public virtual IEnumerator BeamsOn()
	{
		beamsOn = true;
		if(myLight) myLight.gameObject.SetActive(true);
		foreach(GameObject beam in myBeams)
		{
			beam.SetActive(true);
			PlaySound("event:/env/props/trap/elec_on");
			yield return new WaitForSeconds(0.2f);
		}
		
		StartElectricLoop();
		
		myDamageTrigger.enabled = true;
	}

	public virtual void OnDisable()
	{
		if(electricLoop != null)
		{
			electricLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			electricLoop.release();
		}
	}
	
	/// <summary>
	/// Releasing the events first silences the steady loop before the off sound plays.
	/// </summary>
	public virtual void BeamsOff()
	{
		ReleaseFMODEvents();
		PlaySound("event:/env/props/trap/elec_off");
		
		beamsOn = false;
		if(myLight) myLight.gameObject.SetActive(false);
		foreach(GameObject beam in myBeams)
		{
			if(beam)
			{
				beam.SetActive(false);
			}
		}
		
		myDamageTrigger.enabled = false;
	}
	
	
	/// <summary>
	/// Stopping coroutines halts any BeamsOn still in progress, so it cannot re-enable beams or the
	/// trigger after shutdown.
	/// </summary>
	public override void SM_ShutDown()
	{
		if(!isLoadingTrap && Game.GetMission()) Game.GetMission().AdjustObjectiveAmount("PAR_TRAP", 1);
		StopAllCoroutines();
		if(pylonsDeployed) RedeployPylons();
		isActive = false;
		foreach(GameObject beam in myBeams)
		{
			beam.SetActive(false);
		}
		if(beamsOn) PlaySound("event:/env/props/trap/elec_shutdown");
		trapOn = false;
		myDamageTrigger.enabled = false;
		State = TrapState.Destroyed;
	}
	
	public override void SM_Prep()
	{
		isActive = false;
		// Fetches the collider here as well, since this can run before Start has cached it.
		myDamageTrigger = GetComponent<BoxCollider>();
		myDamageTrigger.enabled = false;
		foreach(GameObject beam in myBeams)
		{
			beam.SetActive(false);
		}
		foreach(Animator pylon in myPylons)
		{
			if(pylon)pylon.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Entering while the beams are on deals one hit at once; staying on the node is handled by
	/// PlayerIsInTrap.
	/// </summary>
	public override void OnTriggerEnter(Collider other)
	{
		if(beamsOn)
		{
			if(other.tag == "PlayerTrapCollider")
			{
				this.DamageParty();
			}
		}
	}

	public override void OnTriggerExit(Collider other)
	{
		if(other.tag == "PlayerTrapCollider")
		{
			damageTimer = 0;
		}
	}

	/// <summary>
	/// Called each frame from CheckDamageNodes, so deltaTime adds up to 1 second before each hit.
	/// Leaving the trigger resets the count.
	/// </summary>
	public override void PlayerIsInTrap()
	{
		if(beamsOn)
		{
			damageTimer += Time.deltaTime;
			if(damageTimer >= damageOnStayTime)
			{
				Debug.Log("Player is hanging out in electric trap " + this, gameObject);
				damageTimer = 0;
				DoDamage();
			}
		}
	}
	
	void DoDamage()
	{
		DamageParty();
	}

}
