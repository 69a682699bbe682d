/*
 * Runs a security camera trap that walks a scan marker along a list of nav-node targets and
 * escalates when it spots the player. Update drives a per-frame state machine: while State is
 * Active, Mode cycles Idle and Scanning between nodes picked by SelectNextNode, DoAlert switches
 * to Locked, Locked hands off to DoHunt after lockTimeMax, and Hunting returns to Idle through
 * DoReset after huntTimeMax. A Hacked state pauses all of this for hackTimeMax seconds before
 * Hacked_Off resumes patrol. SetColors recolors eye, light, marker, flare and cones for each
 * state, and each FMOD loop is started only after StopAllSounds. SpawnMaker must run before Init
 * when scanCone is set, because Init reads myScanMarker.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;


[System.Serializable]
public class TrapTrigger_Camera : TrapTrigger
{

    /// <summary>
    /// Ordered scan targets; list order is the patrol route, and Init and SpawnMaker read Nodes[0],
    /// so at least one entry is required.
    /// </summary>
    public List<ScanNode> Nodes = new List<ScanNode>();

    [System.Serializable]
    public enum ScanStyleSetting
    {
        /// <summary>
        /// PingPong reverses direction at either end of Nodes; Loop wraps from the last node back
        /// to index 0.
        /// </summary>
        PingPong, Loop
    }
    public ScanStyleSetting ScanStyle = ScanStyleSetting.PingPong;

    /// <summary>
    /// Written into scanCone's local Z scale on every updating frame.
    /// </summary>
    public float ScanConeLength = 10.0f;

    
    [System.Serializable]
    public enum ScanMode
    {
        /// <summary>
        /// Idle waits on a node, Scanning lerps to the next one, Locked chases the current node
        /// after an alert, Hunting sweeps the nodes until huntTimeMax runs out.
        /// </summary>
        Idle, Scanning, Locked, Hunting
    }
    public ScanMode Mode = ScanMode.Idle;
    private bool alertTriggered = false;

    [HideInInspector]
    public Trap.TrapState State;
    public ScanNode LookingAtNode;
    /// <summary>
    /// Index into Nodes of the current target, stepped by adjust in SelectNextNode.
    /// </summary>
    private int nodeCounter;

    private float idleTime = 0;
    private float scanTime = 0;
    private Vector3 lastRotation = new Vector3(0, 0, 0);
    private Vector3 nextRotation = new Vector3(0, 0, 0);
    private Vector3 currentRotation = new Vector3(0, 0, 0);

    /// <summary>
    /// Distance per second the marker moves toward its node in Locked mode.
    /// </summary>
    private float lockSpeed = 100;
    private float lockTimer = 0.0f;
    /// <summary>
    /// Seconds spent in Locked mode without seeing the player before DoHunt takes over.
    /// </summary>
    public float lockTimeMax = 5;

    private float huntTimer = 0.0f;
    /// <summary>
    /// Only checked when a hunt sweep segment finishes, so the hunt can run past this by up to one
    /// TimeToTarget.
    /// </summary>
    public float huntTimeMax = 10;

    /// <summary>
    /// When true, hackTimer is zeroed each frame so the hacked state never expires.
    /// </summary>
    private bool permHack = false;

    private Trap_CameraScanMarker myScanMarker;
    private float markerTime = 0;
    /// <summary>
    /// Start point of the current marker lerp; SelectNextNode sets it to the node being left.
    /// </summary>
    private Vector3 lastPosition = new Vector3(0, 0, 0);

    public GameObject myEye;
    public ParticleSystem myEyeParticle;
    public Material myEyeMat;
    /// <summary>
    /// Filled once by SetColors with coneA, coneB and coneC materials in that order (null for a
    /// missing cone); destroyed in OnDestroy.
    /// </summary>
    private List<Material> myConeMats = new List<Material>(); 
    [HideInInspector]
    public Light myLight;
    /// <summary>
    /// Light intensity captured in SpawnMaker, restored by DoReset after Hunting has dimmed it.
    /// </summary>
    private float myLightIntensity;
    public ParticleSystem myLensFlare;
    public Color myScanColor;
    public Color myHuntColor;
    public Color myAlertColor;
    public SineWaveBounce mySineWaveBounce;
    public GameObject deathEffect;
    public GameObject @event;
    private float hackTimer = 0.0f;
    /// <summary>
    /// Hack length in seconds; from 60% of it (7.8 s) the camera shows the hunt color as a warning.
    /// </summary>
    private float hackTimeMax = 13;
    /// <summary>
    /// Normal bounce speed; Hacked cuts it to 10% (0.2) and Hacked_Off restores it.
    /// </summary>
    private float cachedBounceSpeed = 2;

    public GameObject scanCone;

    public GameObject coneA;
    public GameObject coneB;
    public GameObject coneC;

    /// <summary>
    /// Step direction for nodeCounter: +1 forward, -1 on the way back in PingPong.
    /// </summary>
    private int adjust = 1;

    private FMOD.Studio.EventInstance idleEvent;
    private FMOD.Studio.EventInstance alarmEvent;
    private FMOD.Studio.EventInstance hackedEvent;
    /// <summary>
    /// Instances created by PlaySound, stopped and released by ReleaseFMODEvents.
    /// </summary>
    private List<FMOD.Studio.EventInstance> FMODevents = new List<FMOD.Studio.EventInstance>();
    protected FMOD.Studio.EventInstance huntSound;

    #region overrides

    /// <summary>
    /// After the base load, an inactive camera is torn down through SM_ShutDown, which destroys its
    /// GameObject.
    /// </summary>
    public override void LoadFrom(TrapTriggerData data)
	{
		base.LoadFrom (data);

		if (!isActive)
		{
			SM_ShutDown ();
			Debug.Log (this + " was shutdown on load");
		}
	}

    private bool DrawNodes = false;
    public virtual void ToggleNodeDraw()
    {
        DrawNodes = !DrawNodes;
    }
    public virtual void OnDrawGizmos()
    {
         if (!Application.isEditor) { return; }

        if (DrawNodes)
        {
            foreach (ScanNode node in Nodes)
            {
                if (node != null && node.MyNavNode)
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawLine(transform.position, node.MyNavNode.transform.position);
                    // The icon name carries the node's list index, showing the order
                    // SelectNextNode walks.
                    Gizmos.DrawIcon(node.MyNavNode.transform.position + new Vector3(0, 20, 0), "number_" + Nodes.IndexOf(node), true);
                }
            }
        }
    }

    public override void Start()
    {
        base.Start();
        // Only active cameras reset; DoReset uses myScanMarker and MP without checks, so both must
        // be set by now.
        if (isActive)
        {
            DoReset();
            foreach (ScanNode node in Nodes)
            {
                if (node == null)
                    Debug.Log(this + " has a nullref in it's Node array - FIX IT!");
            }
        }
    }
    
    public override void Init(TrapTriggerControl t)
    {
        base.Init(t);

        // Patrol starts at the first node with the counter at 0.
        LookingAtNode = Nodes[0];
        LookingAtNode.MyNavNode = Nodes[0].MyNavNode;
        nodeCounter = 0;

        // Reading .material yields a per-renderer instance; OnDestroy destroys it.
        myEyeMat = myEye.GetComponent<Renderer>().material;

		if (scanCone)
			scanCone.GetComponent<LookAtScale>().target = myScanMarker.gameObject;

        if(coneC)
          coneC.SetActive(false);
    }

    /// <summary>
    /// copies the node pathway data from the passed in cam to this one.
    /// </summary>
    public virtual void CopyNodes(TrapTrigger_Camera from)
    {
        // New ScanNode objects are built so timing edits here leave the source camera untouched;
        // the NavNode references themselves are shared.
        Nodes = new List<ScanNode>();
        int count = from.Nodes.Count;

        for (int i = 0; i < count; i++)
        {
            ScanNode scanNode = new ScanNode();
            Nodes.Add(scanNode);
            scanNode.MyNavNode = from.Nodes[i].MyNavNode;
            scanNode.TimeToTarget = from.Nodes[i].TimeToTarget;
            scanNode.IdleTimeOnTarget = from.Nodes[i].IdleTimeOnTarget;
        }
        LookingAtNode = Nodes[0];
        LookingAtNode.MyNavNode = Nodes[0].MyNavNode;
    }

    public virtual void SpawnMaker()
    {
        // The marker is parented to this camera's parent rather than the camera, so the camera's
        // LookAt rotation does not drag the marker with it.
        GameObject thisScanMarker = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Cam/TrapPart_Cam_ScanMarker"), this.transform.position, Quaternion.identity);
        myScanMarker = thisScanMarker.GetComponent<Trap_CameraScanMarker>();
        myScanMarker.myCam = this;

        thisScanMarker.transform.parent = transform.parent.transform;
        if (!Nodes[0].MyNavNode)
            Debug.Log("No node defined for this cam: " + gameObject);
        thisScanMarker.transform.position = Nodes[0].MyNavNode.transform.position;

        // The light sits on the marker; its starting intensity is kept for DoReset.
        myLight = thisScanMarker.GetComponentInChildren<Light>();
        if (myLight)
            myLightIntensity = myLight.intensity;

        // make the eye look at the scanmarker.
        if (myEyeParticle)
            myEyeParticle.gameObject.GetComponent<LookAt>().target = thisScanMarker;
    }

    public virtual void SetTempAlertNode(NavNode nav)
    {
        // The temporary node is not in Nodes and keeps the default timings of 1; nodeCounter is
        // untouched, so the next SelectNextNode resumes from the patrol index.
        ScanNode tempNode = new ScanNode();
        tempNode.MyNavNode = nav;
        LookingAtNode = tempNode;
    }

    public virtual void ToggleContextCursor(bool show)
    {
        if (contextCursor)
            contextCursor.enabled = show;
    }

    public virtual void SM_ShutDown()
    {
        Die();
    }
    /// <summary>
    /// Detaches the FMOD object and eye particles first so they outlive the GameObject, then blacks
    /// out visuals, spawns the death effect and destroys the camera.
    /// </summary>
    public virtual void Die()
    {
        // De-Parent the FMOD event.
        if (@event)
            @event.transform.SetParent(null);

        // Un-parent the particle emitter and start its cleanup.
        if (myEyeParticle != null)
        {
            myEyeParticle.transform.parent = null;
            myEyeParticle.enableEmission = false;
            myEyeParticle.gameObject.GetComponent<ParticleCleaner>().enabled = true;
        }


        mySineWaveBounce.enabled = false;
        ToggleContextCursor(false);
        State = Trap.TrapState.Destroyed;
        myScanMarker.gameObject.SetActive(false);
        SetColors(Color.black);
        Instantiate(deathEffect, transform.position, Quaternion.identity);
        isActive = false;
        // Destruction happens at the end of the frame; OnDestroy then releases sounds and
        // materials.
        Object.Destroy(this.gameObject);
    }

    public virtual void DestroyThis()
    {
        Object.Destroy(this.gameObject);
    }

    public virtual void SM_Alert()
    {
        DoHunt();
    }
	
	/// <summary>
	/// Setting State to Hacked makes Update skip the Active branch until hackTimer reaches
	/// hackTimeMax.
	/// </summary>
	public virtual void Hacked ()
	{
		//show lock scrambled
		hackTimer = 0;
        mySineWaveBounce.bounceSpeed = cachedBounceSpeed * 0.1f;
		myScanMarker.gameObject.SetActive (false);
		ToggleContextCursor (false);
		State = Trap.TrapState.Hacked;
		myScanMarker.gameObject.SetActive (false);
		SetColors (Color.green);
        if (coneC)
            coneC.SetActive(false);

        // Stopping first leaves the scrambled sound as the only loop; it uses the effect volume
        // while the other camera sounds use ambient volume.
        StopAllSounds();
        // Create the Hacked Cam FMOD event.
        hackedEvent = RuntimeManager.CreateInstance("event:/env/props/sec_camera/scrambled");
        if (hackedEvent != null)
        {
            hackedEvent.setVolume(MP.GetEffectVolume());
            FMOD.ATTRIBUTES_3D att3d = RuntimeUtils.To3DAttributes(gameObject);
            hackedEvent.set3DAttributes(att3d);
            hackedEvent.start();

        }
	}

    /// <summary>
    /// Returns to Idle without touching nodeCounter or LookingAtNode, so patrol resumes where it
    /// was; DoReset restarts the idle sound.
    /// </summary>
    private void Hacked_Off()
    {
        mySineWaveBounce.bounceSpeed = cachedBounceSpeed;
        myScanMarker.gameObject.SetActive(true);
        Mode = ScanMode.Idle;
        State = Trap.TrapState.Active;
        ToggleContextCursor(true);
        SetColors(myScanColor);
        if (coneC)
            coneC.SetActive(false);
        DoReset();
    }

    /// <summary>
    /// The event trigger replaces the trap control only when its conditions pass; trapLink is
    /// notified either way.
    /// </summary>
    public override void TriggerTrap()
    {
        if (isActive)
        {
            if (trapControl)
            {
                if (eventTrigger)
                {
                    if (CheckEventConditions())
                        eventTrigger.Trigger();
                    else
                        trapControl.Triggered();
                }
                else
                    trapControl.Triggered();                
            }

            if (trapLink)
                trapLink.Triggered();
        }

    }

    #endregion



    /// <summary>
    /// The main update function for this camera.
    /// </summary>
    public virtual void Update()
    {
        if (!doUpdate)
            return;

        if (!isActive)
            return;

        if (doUpdate == true)
        {
            //adjust cone's cone length per the cam setting.
            if (scanCone)
                scanCone.transform.localScale = new Vector3(scanCone.transform.localScale.x, scanCone.transform.localScale.y, ScanConeLength);

            // In pwnage mode?
            if (State == Trap.TrapState.Hacked)
            {
                // With hackTimeMax 13, the camera turns hunt-colored from 7.8 s and calls
                // Hacked_Off at 13 s.
                hackTimer += Time.deltaTime;
                if (permHack) { hackTimer = 0; }
                if (hackTimer >= hackTimeMax * 0.6f && hackTimer < hackTimeMax)
                {
                    SetColors(myHuntColor);
                    myLensFlare.startColor = myHuntColor;
                }

                if (hackTimer >= hackTimeMax)
                {

                    hackTimer = 0;
                    Hacked_Off();
                }
            }
            else
            // In active (non-hacked) cam mode?
            if (State == Trap.TrapState.Active)
            {
                // Facing the marker every frame makes the camera appear to follow it in every
                // mode.
                gameObject.transform.LookAt(myScanMarker.transform); // always look at the peeper.

                // In scanning-idle-mode?
                if (Mode == ScanMode.Idle)
                {
                    // Once IdleTimeOnTarget passes, the next node is chosen and the early return
                    // lets Scanning begin next frame with scanTime at 0.
                    idleTime += Time.deltaTime;
                    if (idleTime >= LookingAtNode.IdleTimeOnTarget)
                    {
                        idleTime = 0;
                        LookingAtNode = SelectNextNode(LookingAtNode);
                        Mode = ScanMode.Scanning;
                        scanTime = 0;
                        return;
                    }
                    
                    myScanMarker.transform.position = LookingAtNode.MyNavNode.transform.position;
                }

                // the cam has moved from idle to scanning...
                if (Mode == ScanMode.Scanning)
                {

                    // Lerp factor is scanTime / TimeToTarget: with TimeToTarget 2, after 0.5 s the
                    // marker is 25% of the way from lastPosition; on arrival the camera idles on
                    // that node.
                    scanTime += Time.deltaTime;
                    if (scanTime >= LookingAtNode.TimeToTarget)
                    {
                        scanTime = 0;
                        idleTime = 0;
                        Mode = ScanMode.Idle;
                        return;
                    }

                    if (myScanMarker && (LookingAtNode != null))
                        myScanMarker.transform.position = Vector3.Lerp(lastPosition, LookingAtNode.MyNavNode.transform.position, scanTime * (1 / LookingAtNode.TimeToTarget));

                }

                if (Mode == ScanMode.Locked)
                {
                    //first move to the next node in line..
                    float markerStepSize;
                    // Locked moves at a fixed speed instead of lerping, and skips the move once
                    // the marker sits on the node.
                    if (myScanMarker.transform.position != LookingAtNode.MyNavNode.transform.position)
                    {
                        markerStepSize = lockSpeed * Time.deltaTime;
                        myScanMarker.transform.position = Vector3.MoveTowards(myScanMarker.transform.position, LookingAtNode.MyNavNode.transform.position, markerStepSize);
                    }

                    //if we find the player as we sweep towards the next node, go for it and start tracking.
                    foreach (ScanNode node in Nodes)
                    {
                        // Any node holding the player becomes the target; the early return also
                        // stops lockTimer from advancing while the player is seen.
                        if (node.MyNavNode.occupant == "player")
                        {
                            LookingAtNode = node;
                            return;
                        }
                    }

                    lockTimer += Time.deltaTime;
                    if (lockTimer >= lockTimeMax)
                    {
                        DoHunt();
                        return;
                    }
                }

                if (Mode == ScanMode.Hunting)
                {
                    // The light fades by one unit per second while hunting, and each sweep segment
                    // lerps like Scanning.
                    scanTime += Time.deltaTime;
                    huntTimer += Time.deltaTime;

                    if (myLight && myLight.intensity > 0)
                        myLight.intensity = myLight.intensity - (Time.deltaTime);

                    myScanMarker.transform.position = Vector3.Lerp(lastPosition, LookingAtNode.MyNavNode.transform.position, scanTime * (1 / LookingAtNode.TimeToTarget));

                    if (scanTime >= LookingAtNode.TimeToTarget)
                    {
                        // Hunt time is only compared at the end of a segment; otherwise the sweep
                        // simply moves on to the next node.
                        if (huntTimer >= huntTimeMax)
                        {
                            scanTime = 0;
                            huntTimer = 0;
                            PlaySound("event:/env/props/sec_camera/allgood");
                            DoReset();
                            Mode = ScanMode.Idle;
                            if (coneC)
                                coneC.SetActive(false);
                            // kill the Alarm event.
                            if (alarmEvent != null)
                            {
                                // Stops and releases the alarm before the camera settles back to
                                // idle.
                                alarmEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                                alarmEvent.release();
                            }
                        }
                        else
                        {
                            scanTime = 0;
                            LookingAtNode = SelectNextNode(LookingAtNode);
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Applies one color to every visual part present; the eye material is re-fetched if not yet
    /// cached.
    /// </summary>
    private void SetColors(Color color)
    {
		if (myEyeParticle)
        	myEyeParticle.startColor = color;

		if(!myEyeMat)
			myEyeMat = myEye.GetComponent<Renderer>().material;

        myEyeMat.SetColor("_TintColor", color);
        if (myLight)
            myLight.color = color;
        myScanMarker.myLight.color = color;

        if(myLensFlare)
            myLensFlare.startColor = color;

		// Cone materials are cached on the first call so later calls reuse the same instances.
		if (myConeMats.Count == 0) 
		{
			myConeMats.Add(coneA ? coneA.GetComponent<Renderer>().material : null);
			myConeMats.Add(coneB ? coneB.GetComponent<Renderer>().material : null);
			myConeMats.Add(coneC ? coneC.GetComponent<Renderer>().material : null);
		}

        if (coneA)
        {
			myConeMats[0].SetColor ("_RimColor", color);
			myConeMats[0].SetColor ("_InnerColor", color);
        }
        if (coneB)
        {
			myConeMats[1].SetColor ("_RimColor", color);
			myConeMats[1].SetColor ("_InnerColor", color);
        }
        if (coneC)
			myConeMats [2].SetColor ("_TintColor", color);
    }

    #region Camera Modes

    /// <summary>
    /// Clears the trip flag and timers, steps to the next node, switches to hunt colors and the
    /// hunt loop, and shows coneC.
    /// </summary>
    void DoHunt()
    {
        myScanMarker.isTripped = false;
        lockTimer = 0;
        alertTriggered = false;
        scanTime = 0;
        LookingAtNode = SelectNextNode(LookingAtNode);
        Mode = ScanMode.Hunting;
        SetColors(myHuntColor);

        StopAllSounds();
		huntSound = PlaySound("event:/env/props/sec_camera/yellow");

        if (coneC)
            coneC.SetActive(true);
    }

    /// <summary>
    /// Stops and releases each of the four tracked handles; the handles themselves are left as they
    /// are.
    /// </summary>
    void StopAllSounds()
    {
        if (huntSound != null)
        {
            huntSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            huntSound.release();
        }
        if (idleEvent != null)
        {
            idleEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            idleEvent.release();
        }
        if (alarmEvent != null)
        {
            alarmEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            alarmEvent.release();
        }
        if (hackedEvent != null)
        {
            hackedEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            hackedEvent.release();
        }
    }

    /// <summary>
    /// Zeroing both timers here gives Locked its full lockTimeMax and a later hunt its full
    /// huntTimeMax.
    /// </summary>
    public virtual void DoAlert()
    {
        Mode = ScanMode.Locked;
        SetColors(myAlertColor);
        myScanMarker.isTripped = true;
        if (coneC)
            coneC.SetActive(true);

        // Play the red light event.
        if (!MP)
            MP = MusicPlayer.GetInstance();

		StopAllSounds();
		alarmEvent = RuntimeManager.CreateInstance("event:/env/props/sec_camera/red");
        if (alarmEvent != null)
        {
            alarmEvent.setVolume(MP.Get_AmbientVolume());
            FMOD.ATTRIBUTES_3D att3d = RuntimeUtils.To3DAttributes(gameObject);
            alarmEvent.set3DAttributes(att3d);
			alarmEvent.start();
        }

        TriggerTrap();

        huntTimer = 0;
        lockTimer = 0;
    }

    /// <summary>
    /// Sounds are released even while quitting; material cleanup is skipped then.
    /// </summary>
    public virtual void OnDestroy()
    {
        ReleaseFMODEvents();

        if (Game.IsQuitting) { return; }

        if (myEyeMat)
            DestroyImmediate(myEyeMat);
        foreach (Material mat in myConeMats)
        {
            if (mat)
            { DestroyImmediate(mat); }
        }
    }

    #endregion

	/// <summary>
	/// Tracks each new instance in FMODevents so ReleaseFMODEvents can stop it later.
	/// </summary>
	FMOD.Studio.EventInstance PlaySound(string s)
	{
		var temp = FMODUnity.RuntimeManager.CreateInstance(s);
		if(temp != null)
		{
			FMODevents.Add(temp);
			if (!MP)
				MP = MusicPlayer.GetInstance();

			temp.setVolume(MP.Get_AmbientVolume());
			FMOD.ATTRIBUTES_3D att3d = RuntimeUtils.To3DAttributes(gameObject);
			temp.set3DAttributes(att3d);
			temp.start ();
		}
		return temp;
    }

    /// <summary>
    /// Stops tracked one-shot instances and the four state loops, then starts a fresh empty list.
    /// </summary>
    public virtual void ReleaseFMODEvents()
    {
        foreach(var e in FMODevents)
        {
            if( e != null)
            {
                e.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                e.release();
            }
        }
        StopAllSounds();
        FMODevents = new List<FMOD.Studio.EventInstance>();
    }

    /// <summary>
    /// Puts visuals and sound back to the patrol state: scan color, full light, idle loop.
    /// </summary>
    void DoReset()
    {
        myScanMarker.isTripped = false;
        if (coneC)
            coneC.SetActive(false);
        SetColors(myScanColor);
        if (myLight)
            myLight.intensity = myLightIntensity;

        StopAllSounds();
        idleEvent = RuntimeManager.CreateInstance("event:/env/props/sec_camera/idle");
        if (idleEvent != null)
        {
            idleEvent.setVolume(MP.Get_AmbientVolume());
            FMOD.ATTRIBUTES_3D att3d = RuntimeUtils.To3DAttributes(gameObject);
            idleEvent.set3DAttributes(att3d);
            idleEvent.start();
        }
    }

    /// <summary>
    /// With 4 nodes in PingPong, counter 3 steps to 4, flips adjust and returns Nodes[2]; going
    /// down, 0 steps to -1, flips back and returns Nodes[1]. In Loop, 4 wraps to Nodes[0].
    /// lastPosition is set to the node being left.
    /// </summary>
    ScanNode SelectNextNode(ScanNode current)
    {
        ScanNode returnNode = null;
        lastPosition = current.MyNavNode.transform.position;
        nodeCounter += adjust;

        if (nodeCounter >= Nodes.Count)
        {
            if (ScanStyle == ScanStyleSetting.PingPong)
            {
                adjust = -adjust;
                returnNode = Nodes[Nodes.Count - 2];
                nodeCounter = Nodes.Count - 2;
            }

            if (ScanStyle == ScanStyleSetting.Loop)
            {
                nodeCounter = 0;
                adjust = Mathf.Abs(adjust);
                returnNode = Nodes[0];
            }
        }
        else if (nodeCounter < 0)
        {
            if (ScanStyle == ScanStyleSetting.PingPong)
            {
                adjust = Mathf.Abs(adjust);
                nodeCounter = 1;
                returnNode = Nodes[1];
            }
        }
        else
            returnNode = Nodes[nodeCounter];

        return returnNode;
    }

    #region overrides/killing the status

    /// <summary>
    /// Pausing also pauses the bounce and releases every sound so nothing keeps playing while the
    /// camera is idle.
    /// </summary>
    public override void SetDoUpdate(bool shouldUpdate)
    {
        base.SetDoUpdate(shouldUpdate);
        if (mySineWaveBounce != null)
            mySineWaveBounce.doUpdate = shouldUpdate;

        if (!shouldUpdate)
            ReleaseFMODEvents();
    }

    #endregion

    public override void SM_Disarmed()
    {
        // Counts the disarm toward the mission's "PAR_TRAP" objective before the base handling and
        // Die.
        if(Game.GetMission())
            Game.GetMission().AdjustObjectiveAmount("PAR_TRAP", 1);

        base.SM_Disarmed();

		Die();
    }
    public virtual void SM_Missed()
    {
        // Points the camera at the player's current nav node before alerting, so Locked chases
        // that node.
        SetTempAlertNode(PlayerControl.GetCurrentNavNode());
        DoAlert();
    }
    public virtual void SM_Destroyed()
    {
        Die();
    }
    public virtual void SM_Destroyed_Alarm()
    {
        // The temporary node is set just before Die destroys the camera.
        SetTempAlertNode(PlayerControl.GetCurrentNavNode());
        Die();
    }
    public virtual void SM_Hacked()
    {
        Hacked();
        // Clearing permHack lets this hack expire after hackTimeMax.
        permHack = false;
    }
}

/// <summary>
/// Per-target patrol timing, both values in seconds as counted by Update's deltaTime.
/// </summary>
[System.Serializable]
public class ScanNode
{
    public NavNode MyNavNode;
    public float TimeToTarget = 1;
    public float IdleTimeOnTarget = 1;
}
