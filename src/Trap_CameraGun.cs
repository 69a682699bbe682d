/*
 * Runs a camera trap that also shoots. A scan marker is swept along an ordered list of scan nodes,
 * and the camera turns to face the marker each frame. While the trap is Active, Update moves
 * through the Idle, Scanning, Locked and Hunting modes. Shoot and DoAlert lock the camera on, the
 * lock falls back to DoHunt once it times out, and a long enough hunt ends in DoReset and a return
 * to Idle. A Hacked state stops the scanning for a set time. Colors go through SetColors, and FMOD
 * instances are tracked so they can be released later. Start, DoReset and SetColors use
 * myScanMarker, so SpawnMaker must run before Start on an active trap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Trap_CameraGun : Trap {

	#region Variables

		/// <summary>
		/// Ordered scan path. Start and SpawnMaker read Nodes[0], so an active trap needs at least
		/// one node. In PingPong style SelectNextNode also reads Nodes[Count-2] and Nodes[1].
		/// </summary>
		public List<ScanNode> Nodes = new List<ScanNode>();
	public Trap_CameraGun.ScanStyleSetting ScanStyle = Trap_CameraGun.ScanStyleSetting.PingPong;
		public float ScanConeLength = 10.0f;

		//State machine-like variables
		public enum ScanMode {Idle, Scanning, Locked, Hunting} //ScanMode - idle is resting between sweeps. scanning is the scanner active mode. locked is sped up search. hunting is briefly focused view
		/// <summary>
		/// Mode only drives Update while State is Active; while Hacked it is ignored.
		/// </summary>
		public Trap_CameraGun.ScanMode Mode = Trap_CameraGun.ScanMode.Idle;
		protected bool alertTriggered = false;
		public ScanNode LookingAtNode;
		/// <summary>
		/// Index into Nodes of the current target. SelectNextNode moves it by adjust.
		/// </summary>
		protected int nodeCounter = 0; //index trakcer to save cycling through the list each time
		/// <summary>
		/// Both timers are added up in Update and compared with the current node's IdleTimeOnTarget
		/// and TimeToTarget.
		/// </summary>
		protected float idleTime = 0f;	//how long to idle for before moving on to next node
		protected float scanTime = 0f; //how long the move to next node takes
		protected Vector3 lastRotation = new Vector3(0.0f, 0.0f, 0.0f);
		protected Vector3 nextRotation = new Vector3(0.0f, 0.0f, 0.0f);
		protected Vector3 currentRotation = new Vector3(0.0f,0.0f,0.0f);
		protected Vector3 velocity = Vector3.zero;
		/// <summary>
		/// Distance per second that the marker moves toward its target in Locked mode.
		/// </summary>
		protected float lockSpeed = 100f;
		protected float lockTimer = 0f;
		/// <summary>
		/// Seconds spent in Locked, with no player found on any node, before DoHunt runs.
		/// </summary>
		public float lockTimeMax = 5f;
		protected float huntTimer = 0f;
		/// <summary>
		/// Hunting is only checked against this at the end of each leg, so it can run past this
		/// limit.
		/// </summary>
		public float huntTimeMax = 10f;

		/// <summary>
		/// Set by SM_Hacked, this keeps hackTimer at zero so the hack never expires. SM_BeginHack
		/// clears it.
		/// </summary>
		protected bool permHack = false;

		protected Trap_CameraScanMarker myScanMarker;
		protected float markerTime = 0f;
		/// <summary>
		/// Start point of the Scanning and Hunting lerps. SelectNextNode sets it to the position of
		/// the node being left.
		/// </summary>
		protected Vector3 lastPosition = new Vector3(0.0f, 0.0f, 0.0f);

		public GameObject myEye;
		public ParticleSystem myEyeParticle;
		public Material myEyeMat;
		[HideInInspector]
		public Light myLight;
		/// <summary>
		/// Saved when the marker is spawned. Hunting fades the light, and DoReset restores this
		/// value.
		/// </summary>
		protected float cachedLightIntensity = 0f;
		/// <summary>
		/// Filled on first use in SetColors and destroyed in OnDestroy.
		/// </summary>
		protected List<Material> myConeMats = new List<Material>();
	public	ParticleSystem myLensFlare;
		public Color myScanColor;
		public Color myHuntColor;
		public Color myAlertColor;
		/// <summary>
		/// With 13 s the colors switch to myHuntColor as a warning from 7.8 s (60%), and the hack
		/// ends at 13 s.
		/// </summary>
		protected float hackTimeMax = 13f;
		public SineWaveBounce mySineWaveBounce;
		protected float cachedBounceSpeed = 2f;
		public GameObject deathEffect;
		protected GameObject eventObject;
		protected float hackTimer;
		public GameObject scanCone;
		public GameObject coneA;
		public GameObject coneB;
		public GameObject coneC;

		/// <summary>
		/// Step direction for nodeCounter, either +1 or -1.
		/// </summary>
		protected int adjust = 1;

		protected FMOD.Studio.EventInstance alarmEvent;
		protected FMOD.Studio.EventInstance hackedEvent;
		/// <summary>
		/// Instances made by PlaySound, kept so that ReleaseFMODEvents can stop and release them.
		/// </summary>
		protected List<FMOD.Studio.EventInstance> FMODevents = new List<FMOD.Studio.EventInstance>();

		protected bool DrawNodes = false;

		public GameObject shootBeam_01;
		public GameObject shootParticle_01;
		public GameObject shootLight_01;
		public GameObject shootBeam_02;
		public GameObject shootParticle_02;
		public GameObject shootLight_02;

		[HideInInspector]
		public TrapTriggerControl trapControl;
		/// <summary>
		/// Makes TriggerTrap notify trapControl only once. Nothing in this class clears it.
		/// </summary>
		protected  bool notified = false;

		#endregion

	public virtual void ToggleNodeDraw ()
	{
	DrawNodes = !DrawNodes;
	}


	#region System Functions

	// Constructor
	public Trap_CameraGun () {
	}

	/// <summary>
	/// Restores State from the saved integer. Value 2 runs SM_ShutDown and so Die, which needs
	/// myScanMarker. Value 3 keeps the hacked State that was just assigned.
	/// </summary>
	public override void LoadFrom (TrapData data)
	{
	base.LoadFrom(data);
	
	this.State = (Trap.TrapState)data.trapState;


	switch (data.trapState) {
	case 2://destroyed
		SM_ShutDown ();
		break;
	case 3://hacked
		break;
	}
	}

	/// <summary>
	/// In the editor, draws a line to each node and an icon named by its index, such as "number_0",
	/// 20 units above it.
	/// </summary>
	public virtual void OnDrawGizmos () {
	if (!Application.isEditor)
		return;
	if (DrawNodes) {
		foreach (ScanNode node in Nodes) {
			if (node != null && node.MyNavNode) {
				Gizmos.color = Color.green;
				Gizmos.DrawLine (transform.position, node.MyNavNode.transform.position);
				Gizmos.DrawIcon (node.MyNavNode.transform.position + new Vector3 (0f, 20f, 0f), "number_" + Nodes.IndexOf (node), true);
			}
		}
	}
	}

	public override void OnEnable ()
	{
	// The first beam stands as the presence check for all six effect objects.
	if(this.shootBeam_01){//check if this is a frankengun?
	this.shootBeam_01.SetActive(false);
	this.shootParticle_01.SetActive(false);
	this.shootLight_01.SetActive(false);
	
	this.shootBeam_02.SetActive(false);
	this.shootParticle_02.SetActive(false);
	this.shootLight_02.SetActive(false);
	}
	}
	
	public override void Start () {
		base.Start ();

		// Finds trapControl among the parent's children, detaches eventObject, puts the scan
		// colors back and starts at node 0 to match nodeCounter.
		if (isActive) {

		if(!this.trapControl)
			this.trapControl = this.transform.parent.gameObject.GetComponentInChildren<TrapTriggerControl> ();
	
		if (eventObject) {
			eventObject.transform.parent = null;
		}
		DoReset ();
		LookingAtNode = Nodes[0];
		LookingAtNode.MyNavNode = Nodes[0].MyNavNode;
		nodeCounter = 0;

		//Set up some materials
		myEyeMat = myEye.GetComponent<Renderer> ().material;
		// Makes the cone scale toward the marker.
		if (scanCone)
			scanCone.GetComponent<LookAtScale> ().target = myScanMarker.gameObject;
	if(coneC)
		coneC.SetActive(false);

		foreach (ScanNode node in Nodes) {
			if (node == null)
				Debug.Log (this + " has a nullref in it's Node array - FIX IT!");
		}
		}
	}

	/// <summary>
	/// Makes new ScanNode objects and copies three fields into each, so the two lists share NavNode
	/// references but no ScanNode instances. The source must have at least one node.
	/// </summary>
	public virtual void CopyNodes (Trap_CameraGun from)
	{
	Nodes=new List<ScanNode>();//Clear the node list before copying?
		int count =from.Nodes.Count;
		for(int i =0;i<count;i+=1){
		ScanNode n = new ScanNode();
		this.Nodes.Add(n);
		n.MyNavNode=from.Nodes[i].MyNavNode;
		n.TimeToTarget=from.Nodes[i].TimeToTarget;
		n.IdleTimeOnTarget=from.Nodes[i].IdleTimeOnTarget;
		}
		this.LookingAtNode=this.Nodes[0];
		this.LookingAtNode.MyNavNode=this.Nodes[0].MyNavNode;
	}

	public virtual void SpawnMaker () {
		// Loads the marker prefab, parents it to the camera's parent and places it on the first
		// node.
		GameObject marker = (GameObject)Instantiate (Resources.Load ("Prefabs/Traps/Cam/TrapPart_Cam_ScanMarker"), transform.position, Quaternion.identity);
		myScanMarker = marker.GetComponent<Trap_CameraScanMarker>();
		myScanMarker.myCamGun = this;
		marker.transform.parent = this.transform.parent.transform;
		marker.transform.position = Nodes [0].MyNavNode.transform.position;
		myLight = marker.GetComponentInChildren<Light>();
		if (myLight)
			cachedLightIntensity = myLight.intensity;
		if(myEyeParticle)
			myEyeParticle.gameObject.GetComponent<LookAt>().target = marker;
	}

	/// <summary>
	/// The temporary node is not in Nodes and nodeCounter is left as it was, so the next
	/// SelectNextNode goes on from the old index.
	/// </summary>
	public virtual void SetTempAlertNode (NavNode nav)
	{
		ScanNode sn = new ScanNode ();
		sn.MyNavNode = nav;
		LookingAtNode = sn;
	}

	public virtual void ToggleContextCursor (bool show)
	{
		if (contextCursor)
			contextCursor.enabled = show;
	}

	public override void SM_ShutDown ()
	{
		Die ();
	}
	#endregion
	#region SM

	/// <summary>
	/// Detaches the eye particle and eventObject so they outlive this object. The particle stops
	/// emitting and ParticleCleaner is switched on. Then the trap spawns deathEffect and
	/// deactivates the marker and its own GameObject.
	/// </summary>
	public virtual void Die ()
	{
		if (eventObject) {
			eventObject.transform.parent = null;
		}
		if (myEyeParticle) {
			myEyeParticle.transform.parent = null;
		myEyeParticle.enableEmission = false;
		myEyeParticle.gameObject.GetComponent<ParticleCleaner>().enabled=true;
		}
		if (mySineWaveBounce)
		mySineWaveBounce.enabled = false;
		ToggleContextCursor (false);
		State = TrapState.Destroyed;
		myScanMarker.gameObject.SetActive (false);
		GameObject swap = Instantiate(deathEffect, transform.position, Quaternion.identity);
		isActive = false;
		this.gameObject.SetActive (false);
	}
	public virtual void DestroyThis ()
	{
		Destroy (gameObject);
	}

	public override void SM_Alert ()
	{
		DoHunt ();
	}

	/// <summary>
	/// Once State is Hacked, Update only runs the hack timer. The marker is hidden, the bounce
	/// slows to 10% (0.2 with the default) and the colors turn green.
	/// </summary>
	public virtual void Hacked ()
	{
		mySineWaveBounce.bounceSpeed = cachedBounceSpeed * 0.1f;//slow it to a drift
		hackTimer = 0;
		myScanMarker.gameObject.SetActive (false);
		ToggleContextCursor (false);
		State = TrapState.Hacked;
		this.myScanMarker.gameObject.SetActive (false);
		SetColors (Color.green);
	if(coneC)
		this.coneC.SetActive(false);
	
	}

	/// <summary>
	/// Resumes in Idle on the current LookingAtNode with the idleTime it had before, and puts back
	/// the bounce speed, the marker and the scan colors.
	/// </summary>
	protected virtual void Hacked_Off ()
	{
		mySineWaveBounce.bounceSpeed = cachedBounceSpeed;
		myScanMarker.gameObject.SetActive (true);
		Mode = ScanMode.Idle;
		this.State = TrapState.Active;
		ToggleContextCursor (true);
		SetColors (myScanColor);
	if(coneC)
		this.coneC.SetActive(false);
	
	//DESTROY hack fmod
		if (hackedEvent != null) {
			hackedEvent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			hackedEvent.release ();
			hackedEvent = null;
		}
	}

	#endregion

	public override void TriggerTrap ()
	{
		// DoAlert calls TriggerTrap again. Because notified is already true by then, that second
		// call returns here and the recursion stops.
		if (notified) {
			return;	
		}
		if (isActive && this.trapControl&&!notified) {
			notified=true;
			trapControl.Triggered ();
			DoAlert ();
		}
	}

	//player is damaged
	public virtual void Shoot () {
		// Called when the marker is tripped. It damages a random party member and turns on both
		// shot effects. After 0.1 s the coroutine turns off only the beams, so the particles and
		// lights stay on.
		if (isActive) {
			PlaySound ("event:/enemies/other/corpseccflyer/ab_shoot");
			base.DamageRandomPartyMember ();
			this.shootBeam_01.SetActive(true);
			this.shootParticle_01.SetActive(true);
			this.shootLight_01.SetActive(true);
			this.shootBeam_02.SetActive(true);
			this.shootParticle_02.SetActive(true);
			this.shootLight_02.SetActive(true);
			
			StartCoroutine (DoShootCooldown ());
			
			//force the trap into alert mode
			DoAlert ();
	
		}
	}
	
	protected virtual IEnumerator DoShootCooldown ()
	{
		yield return new WaitForSeconds (0.1f);
		this.shootBeam_01.SetActive(false);
		this.shootBeam_02.SetActive(false);
	}


	/// <summary>
	/// Nothing happens unless doUpdate and isActive are both true.
	/// </summary>
	public override void Update () {
		var active = true;
		
				if (!doUpdate)
						return;
				
				if (!isActive)
						return;
				if (doUpdate == active) {
						if (State == TrapState.Hacked) {
								hackTimer += Time.deltaTime;
								if(permHack)
									hackTimer=0;
								
								// With hackTimeMax 13 this warning window runs from 7.8 s up to 13
								// s.
								if(hackTimer>=hackTimeMax*0.6f&&hackTimer<hackTimeMax)
								{
									SetColors(myHuntColor);
									myLensFlare.startColor = myHuntColor;
								}
								if(hackTimer>=hackTimeMax){
										hackTimer = 0;
										Hacked_Off ();
										return;
								}			
						} else if (State == TrapState.Active) {
								// The camera turns to face the marker every frame, whatever the
								// Mode.
								this.gameObject.transform.LookAt (myScanMarker.transform);
								if (Mode == ScanMode.Idle) {
										//wait at node until timer passes
										idleTime += Time.deltaTime;
										// When the idle time is over, the next node is chosen and
										// its position goes into lastPosition, which is where the
										// Scanning lerp starts.
										if (idleTime >= LookingAtNode.IdleTimeOnTarget) {
												idleTime = 0;
												LookingAtNode = SelectNextNode (LookingAtNode);
												Mode = ScanMode.Scanning;
												scanTime = 0f;
												return;
										}
								myScanMarker.transform.position=LookingAtNode.MyNavNode.transform.position;
								}

								if (Mode == ScanMode.Scanning) {
										scanTime += Time.deltaTime;
										//lerp it to the next position
										if (scanTime >= LookingAtNode.TimeToTarget) {
												scanTime = 0;
												idleTime = 0;
												Mode = ScanMode.Idle;
												return;
										}
										// t = scanTime / TimeToTarget. For example, with
										// TimeToTarget 2, after 0.5 s t is 0.25 of the way from
										// lastPosition.
										myScanMarker.transform.position = Vector3.Lerp (lastPosition, LookingAtNode.MyNavNode.transform.position, scanTime * (1 / LookingAtNode.TimeToTarget));
								}

								// The marker moves toward the target at lockSpeed. If any node has
								// the player as occupant, the trap retargets to it and returns
								// before lockTimer grows, so the lock lasts as long as the player
								// stands on a node.
								if (Mode == ScanMode.Locked) {
										float step;
										//move it to the next position
										if (myScanMarker.transform.position != LookingAtNode.MyNavNode.transform.position) {
												step = lockSpeed * Time.deltaTime;
												myScanMarker.transform.position = Vector3.MoveTowards (myScanMarker.transform.position, LookingAtNode.MyNavNode.transform.position, step);

										}
										foreach (ScanNode node in Nodes) {
												if (node.MyNavNode.occupant == "player") {
														LookingAtNode = node;
														return;
												}
										}
				
										// After lockTimeMax seconds with no player found, the trap
										// switches to hunting.
										lockTimer += Time.deltaTime;
										if (lockTimer >= lockTimeMax) {
									//trigger alarm proper
										DoHunt ();
										return;
										
										}
								}

								// The light fades by one unit per second while the marker walks
								// from node to node. The hunt ends at the first leg end where
								// huntTimer has reached huntTimeMax. For example, with a limit of
								// 10 and 3 s legs, it ends after the fourth leg, at 12 s.
								if (Mode == ScanMode.Hunting) {
										scanTime += Time.deltaTime;
										huntTimer += Time.deltaTime;
										if (myLight) {
												if (myLight.intensity > 0)
														myLight.intensity = myLight.intensity - Time.deltaTime;
										}

										myScanMarker.transform.position = Vector3.Lerp (lastPosition, LookingAtNode.MyNavNode.transform.position, scanTime * (1 / LookingAtNode.TimeToTarget));
			
										if (scanTime >= LookingAtNode.TimeToTarget) {
												if (huntTimer >= huntTimeMax) {
														scanTime = 0;
														huntTimer = 0;
														DoReset ();
									// Stops the looping alarm that DoAlert started.
									if (alarmEvent!=null){
							alarmEvent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
							alarmEvent.release();
							alarmEvent = null;
									}

														PlaySound ("event:/env/props/sec_camera/allgood");
														Mode = ScanMode.Idle;//revert back to scanning pattern
									if(this.coneC)
										this.coneC.SetActive(false);

										
												} else {
														//trigger next node
														scanTime = 0;
														LookingAtNode = SelectNextNode (LookingAtNode);
						
												}
										}
								}
						}
				}
	}
	
	/// <summary>
	/// Gets the eye material if it is missing, then tints the eye, the light, the marker light, the
	/// lens flare and the cone materials. The first call needs coneA and coneB to exist.
	/// </summary>
	protected virtual void SetColors (Color color)
	{
	if(!myEyeMat){
	if(!myEye)
		Debug.Log("No Eye",gameObject);
	myEyeMat=myEye.GetComponent<Renderer>().material;
	}
		if (myEyeMat)
				myEyeMat.SetColor ("_TintColor", color);

		if (myLight)
				myLight.color = color;
		
		myScanMarker.myLight.color = color;
		
		if (myLensFlare)
		myLensFlare.startColor = color;

		// The cone materials are cached the first time they are needed. The order A, B, C matches
		// the indexes used below; a missing coneC is cached as null.
		if (myConeMats.Count == 0) {
		myConeMats.Add(coneA.GetComponent<Renderer>().material);
		myConeMats.Add(coneB.GetComponent<Renderer>().material);
		myConeMats.Add(coneC ? coneC.GetComponent<Renderer>().material : null);
	}
		
			if (coneA) {
				myConeMats [0].SetColor ("_RimColor", color);
				myConeMats [0].SetColor ("_InnerColor", color);
			}
			
			if (coneB) {
				myConeMats [1].SetColor ("_RimColor", color);
				myConeMats [1].SetColor ("_InnerColor", color);
			}
			
	if(coneC)
		myConeMats[2].SetColor ("_TintColor",color);

	}

	protected virtual void DoHunt ()
	{
		// Clears isTripped so the marker can fire again, and moves on from the current target to
		// the next node.
		myScanMarker.isTripped = false;
		lockTimer = 0;
		alertTriggered = false;
		scanTime = 0;
		LookingAtNode = SelectNextNode (LookingAtNode);
		Mode = ScanMode.Hunting;
		SetColors (myHuntColor);
		PlaySound ("event:/env/props/sec_camera/yellow");
	if(this.coneC)
		this.coneC.SetActive(true);
	
	}

	/// <summary>
	/// Locks on with the alert colors and starts the alarm, or restarts it if it already exists, at
	/// ambient volume. It then notifies trapControl and resets the lock and hunt timers, so each
	/// alert restarts the lock countdown.
	/// </summary>
	public virtual void DoAlert ()
	{
		Mode = ScanMode.Locked;
		SetColors (myAlertColor);
	if(this.coneC)
		this.coneC.SetActive(true);

		if (!MP) {
			MP = MusicPlayer.GetInstance ();
		}
		//START fmod
		if (alarmEvent != null) {
			alarmEvent.setVolume (MP.Get_AmbientVolume ());
			alarmEvent.start ();
		} else {

			alarmEvent = FMODUnity.RuntimeManager.CreateInstance ("event:/env/props/sec_camera/red");
			if (alarmEvent != null) {
				alarmEvent.setVolume (MP.Get_AmbientVolume ());
				FMOD.ATTRIBUTES_3D atr = FMODUnity.RuntimeUtils.To3DAttributes (gameObject);
				alarmEvent.set3DAttributes (atr);
	
				alarmEvent.start ();
			}
		}
		TriggerTrap ();
		huntTimer = 0;
		lockTimer = 0;
	}

	/// <summary>
	/// Destroys the material copies made through .material and releases the sounds. It skips this
	/// while the game is quitting.
	/// </summary>
	public override void OnDestroy ()
	{
		//was causing issues when swapping scenes or restarting levels
		if (Game.IsQuitting)
			return;
		if (myEyeMat)
			DestroyImmediate (myEyeMat);
		foreach (Material m in myConeMats) {
			if(m){
			DestroyImmediate (m);
			}
		}
		ReleaseFMODEvents ();
		}

	/// <summary>
	/// Creates a new instance for each call, positioned at the camera, and keeps it until
	/// ReleaseFMODEvents.
	/// </summary>
	protected virtual void PlaySound (string s)
		{
		FMOD.Studio.EventInstance ei = FMODUnity.RuntimeManager.CreateInstance (s);
		if (ei != null) {
			FMODevents.Add(ei);
			if (!MP) {
				MP = MusicPlayer.GetInstance ();
			}
			ei.setVolume (MP.Get_AmbientVolume ());
			FMOD.ATTRIBUTES_3D atr = FMODUnity.RuntimeUtils.To3DAttributes(gameObject);
			ei.set3DAttributes (atr);
			ei.start ();
		}
		}

	/// <summary>
	/// Stops each tracked instance with a fade, releases it and clears the references, so a second
	/// call finds nothing left to stop.
	/// </summary>
	public override void ReleaseFMODEvents ()
	{
		foreach (FMOD.Studio.EventInstance ei in FMODevents) {
			if (ei!=null) {
				ei.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				ei.release ();
			}
		}
		if (alarmEvent != null) {
			alarmEvent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			alarmEvent.release ();
		}
		
		if (hackedEvent != null) {
			hackedEvent.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			hackedEvent.release ();
		}
		alarmEvent = null;
		hackedEvent = null;
		FMODevents = new List<FMOD.Studio.EventInstance> ();
		}

	/// <summary>
	/// Puts the trap back to its normal look: marker untripped, coneC hidden, light intensity
	/// restored and scan colors set.
	/// </summary>
	protected virtual void DoReset ()
	{
		myScanMarker.isTripped = false;
	if(this.coneC)
	this.coneC.SetActive(false);
	if (myLight)
		myLight.intensity = cachedLightIntensity;
	SetColors (myScanColor);
	}
	/// <summary>
	/// Example with 3 nodes in PingPong, from counter 2 with adjust +1: 3 &gt;= 3 flips adjust to
	/// -1 and picks Nodes[1]. From counter 0 the next step gives -1, which sets adjust back to +1
	/// and picks Nodes[1]. The order is 0,1,2,1,0,1,2.
	/// </summary>
	protected virtual ScanNode SelectNextNode (ScanNode current)
	{
		ScanNode selected = null;
		if (current != null)
			lastPosition = current.MyNavNode.transform.position;
		
		nodeCounter += adjust;
		if (nodeCounter >= Nodes.Count) {
			if (ScanStyle == ScanStyleSetting.PingPong) {
				adjust = -adjust;
				selected = Nodes [Nodes.Count - 2];
				nodeCounter = Nodes.Count - 2;
			}
			if (ScanStyle == ScanStyleSetting.Loop) {
				nodeCounter = 0;
				adjust = Mathf.Abs (adjust);
				selected = Nodes [0];
			}
			
		} else if (nodeCounter < 0) {
			if (ScanStyle == ScanStyleSetting.PingPong) {
				adjust = Mathf.Abs (adjust);
				nodeCounter = 1;
				selected = Nodes [1];
			}
		} else {
				selected = Nodes[nodeCounter];
		}
		return selected;
	}

	/// <summary>
	/// Aims at the player's current nav node and then raises the alert.
	/// </summary>
	public virtual void SM_Missed ()
	{
		SetTempAlertNode (PlayerControl.GetCurrentNavNode ());
		DoAlert ();
	}
	public virtual void SM_Destroyed ()
	{
		Die ();
	}
	public virtual void SM_Destroyed_Alarm ()
	{

		// Sets the marker target to the player's current nav node before Die disables the trap.
		SetTempAlertNode (PlayerControl.GetCurrentNavNode ());
		Die ();
	}

	/// <summary>
	/// A hack from here never expires, because permHack holds hackTimer at zero.
	/// </summary>
	public virtual void SM_Hacked ()
	{
		this.Hacked ();
		permHack = true;
	}

	public virtual void SM_BeginHack ()
	{
		permHack = false;
	}
	
	public enum ScanStyleSetting {PingPong, Loop};

}
