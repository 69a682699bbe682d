/*
 * Runs one door between the navigation nodes in linkedNodes. It keeps a string state ("closed",
 * "opening", "open", "closing" or "jammed") and a lock flag, and drives the lights, collider,
 * minimap tile and FMOD sounds from them. Node enter and exit callbacks feed CheckDoorOpen and
 * CheckDoorClose. CheckDoorChange rebuilds the right action from current node occupancy after
 * loads, unlocks and finished animations. DoOpen and DoClose only start a transition; the
 * DoorAnimator on the same object later calls OpenComplete or CloseComplete, which settle the
 * state and collider. Serialize and LoadFrom round-trip the state, lock and discovered flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[System.Serializable]
[RequireComponent(typeof(BoxCollider))]
public class Door : MonoBehaviour
{
    public int id;
    public List<NavNode> linkedNodes;	//TWO nodes for TWO rooms this door links
    public string state;
    public bool isInternal;
    public bool DEBUG_ToggleLock;
    public bool isLocked;
    public GameObject myLockSymbol;
    public Color LightLockedColor;
    public Light Light1;
    public Light Light2;
    protected Collider _collider;	//the collider that BLOCKS player movement if locked
    private DoorAnimator _animator;	//the door animator that takes care of opening and closing doors (child of door game object, parent of animation objects)
    public Animator myAnimator;		//new door animation
    /// <summary>
    /// True after an Open trigger was sent and false after a Close trigger, so each Mecanim trigger
    /// is sent once per transition.
    /// </summary>
    private bool triggerState;		//closed by default -- used to animate doors with a trigger input
    public MeshRenderer LightRenderer;		//renders a light quad on top of door
    public Material DoorMat;		//new material instance for light renderer
    public Color LightUnexploredColor;
    public Color LightExploredColor;
    private Color lastColor;	//used for locked doors so lock state renders like where ever it was left
    private MusicPlayer MP;
    public string OnOpen_Sound;
    public string OnClose_Sound;
    private EventInstance FMODevent;
    private FMOD.ATTRIBUTES_3D eventAttributes;
    protected GameObject _miniMapTile;		//mini map tile for this door
    private Material mat;
    private PlayerControl PC;	//useful constant
    private bool hasBeenOpened = false;		//track whether door has ever been OPENED by the player - influences color in certain situations

	//to handle shield barrier object and related audio
	public GameObject shieldBarrier;
	public string FMOD_ShieldBarrierOn = "event:/env/mission/04/red_field_on";
	public string FMOD_ShieldBarrierIdleOn = "event:/env/mission/04/red_field_idle";
    private EventInstance FMODevent_shieldBarrier;
    public string FMOD_ShieldBarrierOff = "event:/env/mission/04/red_field_off";

    //for debug purpose
    private bool debugOpened = false;

	/// <summary>
	/// These are field defaults only; values serialized on the scene object or prefab replace them
	/// when Unity deserializes the component.
	/// </summary>
	public Door()
	{
		id = (-1);
		linkedNodes = new List<NavNode>();
		state = "closed";
		LightLockedColor = Color.red;
		LightUnexploredColor = Color.yellow;
		LightExploredColor = Color.blue;
		OnOpen_Sound = string.Empty;
		OnClose_Sound = string.Empty;
		FMOD_ShieldBarrierOn = "event:/env/mission/04/red_field_on";
		FMOD_ShieldBarrierIdleOn = "event:/env/mission/04/red_field_idle";
		FMOD_ShieldBarrierOff = "event:/env/mission/04/red_field_off";
	}

    //audio control for shield barrier
	private void ToggleShieldBarrierAudio(bool isOn)
    {
        // Turning on creates a fresh idle event at the door's position, set to the ambient volume;
        // nothing starts if no music player is found or the event path is empty.
        if (isOn)
        {
            if (!MP) MP = MusicPlayer.GetInstance();
            if (MP != null)
            {
                if (FMOD_ShieldBarrierIdleOn != string.Empty)
                {
                    FMODevent_shieldBarrier = FMODUnity.RuntimeManager.CreateInstance(FMOD_ShieldBarrierIdleOn);
                    FMODevent_shieldBarrier.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
                    FMODevent_shieldBarrier.setVolume(MP.GetAmbientVolume());
                    FMODevent_shieldBarrier.start();
                }
            }
        }
        else
        {
            // Stops the event with a fade-out and releases the handle so FMOD can free the
            // instance once the fade ends.
            if (FMODevent_shieldBarrier != null)
            {
                FMODevent_shieldBarrier.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent_shieldBarrier.release();
            }
        }
    }

    public virtual System.Object Serialize()
    {
        // Packs name, state, lock flag, discovered flag and world position into a DoorData.
        DoorData DD = new DoorData();
        DD.DoorName = gameObject.name;
        DD.DoorState = state;
        DD.DoorIsLocked = isLocked;
        DD.DoorDiscovered = hasBeenOpened;
        DD.x = gameObject.transform.position.x;
        DD.y = gameObject.transform.position.y;
        DD.z = gameObject.transform.position.z;
        return DD;
    }

    public virtual void LoadFrom(DoorData data)
    {
        if (data == null)
        {
            Debug.Log(this + " was passed null data");
        }
        else
        {
            //first things first, can this player see this door?
            hasBeenOpened = data.DoorDiscovered;
            // Only the explored colour is applied here; an undiscovered door keeps the unexplored
            // colour set in Awake.
            if (hasBeenOpened)
            {
                Light1.color = LightExploredColor;
                Light2.color = LightExploredColor;
                SetMiniMapTileColor(LightExploredColor);
            }

            isLocked = data.DoorIsLocked;
            state = data.DoorState;
            // Checks the loaded state against whoever stands on the nodes now, so a saved open
            // door with nobody near starts closing and a saved jammed door reapplies its jam
            // visuals.
            CheckDoorChange();
        }
    }
    public virtual void Awake()
    {
        if (!PC) PC = PlayerControl.GetInstance();
        MP = MusicPlayer.GetInstance();
        //grab the animator script on the door
        _animator = gameObject.GetComponent<DoorAnimator>();

        //grab the collider on the door so we can shut it off easily
        _collider = gameObject.GetComponent<Collider>();

        //sets the color of the light
        if (LightRenderer)
        {
            // Reading .material gives this door its own material instance, so tinting it leaves
            // other doors alone; OnDestroy destroys the instance.
            DoorMat = LightRenderer.material;		//instancing
            DoorMat.SetColor("_Color", LightUnexploredColor);
        }
        if (Light1) Light1.color = LightUnexploredColor;
        if (Light2) Light2.color = LightUnexploredColor;

        //get the new Mecanim animator if it's null
        if (!myAnimator) myAnimator = gameObject.GetComponent<Animator>();
        // Seeds lastColor so that unlocking a door that was never recoloured restores the
        // unexplored colour.
        lastColor = LightUnexploredColor;

        // The lock symbol starts out matching the serialized isLocked value.
        if (myLockSymbol) myLockSymbol.SetActive(isLocked);
    }
    
    //this triggers when the player enters ANY node on the door
    public virtual void CharacterEnteredNode(Character c)
    {
        // Locked doors ignore arrivals; unlocking later runs CheckDoorChange, which catches anyone
        // already waiting.
        if (!isLocked)
        {
            //ignores movement of the character where its previous node was also blocked by this door
            if (c)
            {
                NavNode MyOrigin = null;
                // The player's move origin comes from the shared PlayerControl mover, a mob's from
                // its own CharacterExploreMover component.
                if (!c.GetIsMob())
                {
                    if (!PC) PC = PlayerControl.GetInstance();
                    MyOrigin = PC.Mover.GetMoveOrigin();
                }
                else MyOrigin = c.gameObject.GetComponent<CharacterExploreMover>().GetMoveOrigin();
                if (MyOrigin)
                {
                    // A character that came from one of this door's own nodes is only stepping
                    // across the doorway, so no open check runs; moving from node A to node B of
                    // the same door returns here.
                    for(int i = 0; i < linkedNodes.Count; i++)
                    {
                        if (linkedNodes[i] && linkedNodes[i] == MyOrigin) return;
                    }
                }
            }
            // A null character skips the origin filter and still reaches the open check.
            CheckDoorOpen(c);
        }
    }
    
    //this triggers when the player exits ANY node on the door
    public virtual void CharacterExitedNode(Character c)
    {
        if (c)
        {
            NavNode MyTarget = null;
            if (!c.GetIsMob())
            {
                if (!PC) PC = PlayerControl.GetInstance();
                MyTarget = PC.Mover.GetMoveTarget();
            }
            else MyTarget = c.gameObject.GetComponent<CharacterExploreMover>().GetMoveTarget();
            // A character heading to another node of this door is still in the doorway, so the
            // door is left as it is.
            if (MyTarget)
            {
                for (int i = 0; i < linkedNodes.Count; i++)
                {
                    if (linkedNodes[i] && linkedNodes[i] == MyTarget) return;
                }
            }
        }
        // This runs even while locked; CheckDoorClose closes only once no player or mob remains on
        // any node.
        CheckDoorClose();
    }

    /*
     * CHECK FUNCTIONS
     */
    bool PlayerIsOnNodes()
    {
        if (!PC) PC = PlayerControl.GetInstance();
        // True if any linked node reports "player" as its occupant; every node is checked even
        // after a match.
        bool isPlayer = false;
        for (int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            if (n.OccupancyCheck() == "player") isPlayer = true;
        }
        return isPlayer;
    }
    bool MobIsOnNodes()
    {
        // Same scan as PlayerIsOnNodes, looking for "mob" instead.
        bool isMob = false;
        for (int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            if (n.OccupancyCheck() == "mob") isMob = true;
        }
        return isMob;
    }
    Enemy_AI_Explore GetEnemyAIOnNodes()
    {
        // Returns the AI on the first node, in list order, that has one, or null if none do.
        for(int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            if (n && n.GetOccupyingAI()) return n.GetOccupyingAI();
        }
        return null;
    }
    bool MobThatCanOpenDoorsIsOnNodes()
    {
        // Stricter than MobIsOnNodes: it needs an AI whose canOpenDoors flag is set.
        for (int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            if (n && n.GetOccupyingAI() && n.GetOccupyingAI().canOpenDoors) return true;
        }
        return false;
    }

    public virtual void OnEnable()
    {
        if (!myAnimator) myAnimator = gameObject.GetComponent<Animator>();
        if (!isLocked)
        {
            // When the door is enabled with such an occupant already on its nodes, it snaps open
            // without animation, sound or occluder update.
            if (PlayerIsOnNodes() || MobThatCanOpenDoorsIsOnNodes()) InstantOpen();
        }
    }

    public virtual void CheckDoorOpen(Character c)
    {
        // A jammed door reapplies its jam visuals instead of opening.
        if (state == "jammed") DoJam();
        else if (state == "closed")
        {
            // The player always opens a closed door; any other character opens it only if
            // CanOpenDoors returns true.
            if (PlayerIsOnNodes()) DoOpen();
            else if (c && c.CanOpenDoors()) DoOpen();
        }
        else if (state == "closing")
        {
            // A door that is already closing reopens for any player or mob, even one that cannot
            // open doors.
            if (PlayerIsOnNodes() || MobIsOnNodes()) DoOpen();
        }
    }

    public virtual void CheckDoorClose()
    {
        // An open or opening door closes only once both player and mob are gone from every node; a
        // closed or closing door is left alone.
        if (state == "jammed") DoJam();
        else if (state == "open" || state == "opening")
        {
            if (!PlayerIsOnNodes() && !MobIsOnNodes()) DoClose();
        }
    }

    public virtual void CheckDoorChange()
    {
        // A door opened through DebugOpen stays open until DebugClose clears the flag.
        if (debugOpened) return;
        if (state == "jammed") DoJam();
        else if(!isLocked)
        {
            if (state == "closed")
            {
                if (PlayerIsOnNodes()) DoOpen();
                // Both checks can fire in one call; if the player already opened the door, this
                // second DoOpen returns at once because the state is now "opening".
                if (MobThatCanOpenDoorsIsOnNodes())
                {
                    Enemy_AI_Explore MyAI = GetEnemyAIOnNodes();
                    DoOpen(MyAI.GetMover());
                }
            }
            else if (state == "closing")
            {
                if (PlayerIsOnNodes() || MobIsOnNodes()) DoOpen();
            }
            else if (state == "open" || state == "opening")
            {
                if (!PlayerIsOnNodes() && !MobIsOnNodes()) DoClose();
            }
        }
    }
    public virtual void DoJam()
    {
        // Sets the jam state, plays the Mecanim "Jammed" clip and marks the door locked, so node
        // callbacks stop opening it; the current light colour goes into lastColor before the
        // lights turn the locked colour.
        SetState("jammed");
        if (!myAnimator) myAnimator = gameObject.GetComponent<Animator>();
        if(myAnimator)
        {
            // Rebind sets up an animator that is not yet initialised, so the Play and SetBool
            // calls take effect.
            if (!myAnimator.isInitialized) myAnimator.Rebind();
            myAnimator.Play("Jammed");
            myAnimator.SetBool("isJammed", true);
        }
        isLocked = true;
        lastColor = Light1.color;
        Light1.color = LightLockedColor;
        Light2.color = LightLockedColor;
        if (DoorMat) DoorMat.SetColor("_Color", LightLockedColor);
    }

    public virtual void SM_UnlockAndOpen()
    {
        // Unlocks, then checks occupancy again so that a waiting player or door-opening mob gets
        // the door opened.
        SetDoorLock(false);
        CheckDoorChange();
    }

    public virtual void ClearJam()
    {
        // The state returns to "closed" before unlocking because SetDoorLock(false) runs
        // CheckDoorChange, which would reapply the jam if the state were still "jammed".
        SetState("closed");
        if (myAnimator)
        {
            if (!myAnimator.isInitialized) myAnimator.Rebind();
            myAnimator.SetBool("isJammed", false);
            myAnimator.Play("Closed");
        }
        SetDoorLock(false);
    }
    
    public virtual void DoOpen()
    {
        DoOpen(null);
    }

    public virtual void DebugOpen()
    {
        if (debugOpened) return;
        debugOpened = true;
        DoOpen(null);
    }

    private void DoOpen(CharacterExploreMover c)
    {
        // Repeat requests while the door is already opening are ignored, so the sound and trigger
        // are not doubled.
        if (state == "opening") return;

        // Any opening, by player or mob, marks the door discovered for lighting and saving.
        hasBeenOpened = true;
        if(_animator) _animator.Open();
        // triggerState stops a second Open trigger from being sent when a door reopens before any
        // Close trigger was sent.
        if (myAnimator != null && !triggerState)
        {
            if (!myAnimator.isInitialized) myAnimator.Rebind();
            myAnimator.SetTrigger("Open");
            triggerState = true;
        }
        // The open sound plays only from fully closed, not when a closing door reverses.
        if (state == "closed" && OnOpen_Sound != string.Empty) PlayDoorSound(OnOpen_Sound);
        state = "opening";
        
        // The map occluder hears about the opening as soon as it starts; its close counterpart
        // waits for CloseComplete.
        MapOccluder.CheckOcclusion_Open(this);
    }

    private void PlayDoorSound(string s)
    {
        // Only one door sound plays at a time: the previous instance fades out and is released
        // before a new one is created.
        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        FMODevent = FMODUnity.RuntimeManager.CreateInstance(s);

        if (FMODevent != null)
        {
            if (myAnimator)
            {
                // Offsets the sound by the animator's progress through its current layer-0 state;
                // for example, normalizedTime 1.5 with a 4-second clip gives 0.5 × 4 = 2, passed
                // on as 2.
                AnimatorStateInfo state = myAnimator.GetCurrentAnimatorStateInfo(0);
                float timing = (state.normalizedTime % 1) * state.length;
                FMODevent.setTimelinePosition((int)(timing));
            }

            // Places the event at the door so FMOD can spatialise it.
            FMODevent.get3DAttributes(out eventAttributes);
            eventAttributes = RuntimeUtils.To3DAttributes(gameObject.transform);
            FMODevent.set3DAttributes(eventAttributes);

            FMODevent.setVolume(MP.Get_AmbientVolume());

            FMODevent.start();
        }
    }

    public virtual void SetColliderState(bool s)
    {
        // Fetches the collider if it is not cached yet; nothing happens if the object has none.
        if (!_collider) _collider = gameObject.GetComponent<Collider>();
        if (_collider) _collider.enabled = s;
    }

    public virtual void SM_ColliderOn()
    {
        SetColliderState(true);
    }

    public virtual void SM_ColliderOff()
    {
        SetColliderState(false);
    }

    /// <summary>
    /// DoorAnimator calls this once, on the frame the door finishes opening.
    /// </summary>
    public virtual void OpenComplete()
    {
        // The opening has finished, so the blocking collider turns off and the material, minimap
        // tile and lights switch to the explored colour.
        _collider.enabled = false;
        if (DoorMat) DoorMat.SetColor("_Color", LightExploredColor);
        SetMiniMapTileColor(LightExploredColor);
        Light1.color = LightExploredColor;
        Light2.color = LightExploredColor;
        state = "open";
        // Checks occupancy at once; if everyone left while the door was opening, it starts closing
        // straight away.
        CheckDoorChange();
        // Marks the room of each linked node as discovered.
        for (int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            if (n)
            {
                n.GetRoom().Discover();
            }
        }
    }

    //for debug
    public virtual void DebugClose()
    {
        // Only undoes a DebugOpen; the flag is cleared before DoClose so that CheckDoorChange
        // resumes normal control afterwards.
        if (!debugOpened) return;
        debugOpened = false;
        DoClose();
    }

    private void DoClose()
    {
        // triggerState being true means an Open trigger was the last one sent, and only then is
        // the Close trigger sent.
        bool TK_Closed = true;
        if (_animator) _animator.Close();
        // The close sound plays only from fully open, not when an opening door is cut short.
        if (state == "open" && OnClose_Sound != string.Empty) PlayDoorSound(OnClose_Sound);
        if (myAnimator != null && triggerState == TK_Closed)
        {
            if (!myAnimator.isInitialized) myAnimator.Rebind();
            myAnimator.SetTrigger("Close");
            triggerState = false;
        }
        // The collider stays off until CloseComplete, so the doorway remains passable while the
        // door closes.
        state = "closing";
    }
    
    public virtual void InstantOpen()
    {
        // Snaps fully open with no sound: discovers the rooms, jumps both animation systems to the
        // open pose and turns the collider off, all without OpenComplete being called.
        hasBeenOpened = true;
        for (int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            if (n)
            {
                n.GetRoom().Discover();
            }
        }
        if(_animator) _animator.InstantOpen();
        if (myAnimator != null)
        {
            if (!myAnimator.isInitialized) myAnimator.Rebind();
            myAnimator.Play("InstaOpen");
        }
        state = "open";
        SetColliderState(false);
    }
    
    public virtual void InstantClose()
    {
        if(_animator) _animator.InstantClose();
        // A jammed door keeps its state and gets its jam visuals reapplied instead.
        if (state != "jammed")
        {
            state = "closed";
            SetColliderState(true);
            if (myAnimator != null)
            {
                if (!myAnimator.isInitialized) myAnimator.Rebind();
                myAnimator.Play("Closed");
                // Resets triggerState so the next DoOpen sends a fresh Open trigger.
                triggerState = false;
            }
        }
        else DoJam();
    }

    public virtual void CloseComplete()
    {
        // DoorAnimator calls this when the closing motion ends: the collider blocks again and the
        // state settles to "closed" unless the door was jammed in the meantime.
        _collider.enabled = true;
        if (state != "jammed") state = "closed";
        // Anyone who arrived during the close makes CheckDoorChange start opening the door again.
        CheckDoorChange();
        MapOccluder.CheckOcclusion_Close(this);
    }

    public virtual bool IsOpen()
    {
        // "opening" counts as open, so a door mid-opening reports true, while a closing one
        // reports false.
        bool islock = false;
        if (state == "open") islock = true;
        if (!islock) if (state == "opening") islock = true;
        return islock;
    }

    public virtual void SetDoorLock(bool locked)
    {
        SetDoorLock(locked, false);
    }
    
    public virtual void SetDoorLock(bool locked, bool showBarrier)
    {
        isLocked = locked;
        if (locked)
        {
            // The current light colour is saved before the lights turn the locked colour, so
            // unlocking can restore the material to it.
            lastColor = Light1.color;
            Light1.color = LightLockedColor;
            Light2.color = LightLockedColor;
            if (DoorMat) DoorMat.SetColor("_Color", LightLockedColor);
            if (myLockSymbol) myLockSymbol.SetActive(true);
			if (showBarrier && shieldBarrier) {
                shieldBarrier.SetActive(true);
                ToggleShieldBarrierAudio(true);
            }
            // A jammed door stays as it is; any other open or opening door snaps shut, which turns
            // the collider back on.
            if (state == "jammed") return;
            if(IsOpen()) InstantClose();
        }
        else
        {
            // The lights return to the unexplored or explored colour depending on whether the door
            // was ever opened, while the material gets lastColor.
            if (!hasBeenOpened)
            {
                Light1.color = LightUnexploredColor;
                Light2.color = LightUnexploredColor;
            }
            else
            {
                Light1.color = LightExploredColor;
                Light2.color = LightExploredColor;
            }
            if (DoorMat) DoorMat.SetColor("_Color", lastColor);
            if (myLockSymbol) myLockSymbol.SetActive(false);
            // Any shield barrier is hidden and its audio stopped on every unlock, whether or not
            // it was shown.
            if (shieldBarrier) {
                shieldBarrier.SetActive(false);
                ToggleShieldBarrierAudio(false);
            }
            // Opens the door now if someone is already waiting on its nodes.
            CheckDoorChange();
        }
    }

    public virtual bool GetIsLocked()
    {
        return isLocked;
    }

    //initialize with only one room
    public virtual void Init(NavNode nodeA)
    {
        // Starts a fresh node list, parents the door under the room's map door container and
        // creates the minimap tile tinted with the unexplored colour.
        linkedNodes = new List<NavNode>();
        linkedNodes.Add(nodeA);
        Room A = nodeA.GetRoom();
        transform.parent = A.GetMap().GetDoorContainer();
        SetMiniMapTileColor(LightUnexploredColor);
    }

    //initialize with two rooms (internal or external)
    public virtual void Init(NavNode nodeA, NavNode nodeB)
    {
        linkedNodes = new List<NavNode>();
        linkedNodes.Add(nodeA);
        linkedNodes.Add(nodeB);
        Room A = nodeA.GetRoom();
        transform.parent = A.GetMap().GetDoorContainer();
        Room B = nodeB.GetRoom();
        // Two nodes in the same room mark the door as internal.
        if (B == A) isInternal = true;
        
        SetMiniMapTileColor(LightUnexploredColor);
    }

    public virtual String GetState()
    {
        return state;
    }

    public virtual void SetState(string String)
    {
        state = String;
    }

    //grab all of the rooms this door is connected to
    public virtual List<Room> GetRooms()
    {
        // Adds one entry per linked node in order, so a door inside a single room lists that room
        // twice.
        List<Room> MyList = new List<Room>();
        for (int i = 0; i < linkedNodes.Count; i++)
        {
            NavNode n = linkedNodes[i];
            MyList.Add(n.GetRoom());
        }
        return MyList;
    }

    //get my room's corresponding mini map tile or create one if null
    private GameObject GetMiniMapTile()
    {
        // The tile is created on first use, parented to the minimap tile container 10 units above
        // the door, and left inactive until EnableMiniMapTile.
        if (!_miniMapTile)
        {
            _miniMapTile = Object.Instantiate(Game.GetMiniMap().DoorPrefab, transform.position, transform.rotation);
            if (_miniMapTile == null)
            {
                Debug.LogWarning("Unable to spawn mini map tile!  Make sure the MiniMap has a door prefab assigned!");
            }
            else
            {
                _miniMapTile.transform.parent = Game.GetMiniMap().TileContainer.transform;
                _miniMapTile.transform.position = transform.position + new Vector3(0, 10, 0);
                _miniMapTile.transform.rotation = transform.rotation;
                _miniMapTile.gameObject.SetActive(false);	//default inactive so it can't be seen before I'm ready
            }
        }
        return _miniMapTile;
    }

    public virtual void EnableMiniMapTile()
    {
        GameObject TK_Tile = GetMiniMapTile();
        if (TK_Tile != null) TK_Tile.SetActive(true);
    }

    public virtual void DisableMiniMapTile()
    {
        GameObject TK_Tile = GetMiniMapTile();
        if (TK_Tile != null) TK_Tile.SetActive(false);
    }

    protected virtual void SetMiniMapTileColor(Color color)
    {
        GameObject TK_Tile = GetMiniMapTile();
        bool isActive = TK_Tile.gameObject.activeSelf;
        if (TK_Tile != null)
        {
            // The tile material is found once and cached in mat; when several children have a
            // MeshRenderer, the last one wins. Reading .material makes an instance, which
            // OnDestroy destroys.
            if (!mat)
            {
                for (int i = 0; i < TK_Tile.transform.childCount; i++)
                {
                    MeshRenderer TK_meshRenderer = TK_Tile.transform.GetChild(i).GetComponent<MeshRenderer>();
                    if (TK_meshRenderer != null)
                        mat = TK_meshRenderer.material;
                }
            }
            if (mat) mat.SetColor("_TintColor", color);
        }
    }
    public virtual void OnDestroy()
    {
        // Nothing is cleaned up while the application is quitting.
        if (Game.IsQuitting) return;
        // Destroys both material instances made by reading .material, then fades out and releases
        // both FMOD events.
        if (mat) DestroyImmediate(mat);
        if (DoorMat) DestroyImmediate(DoorMat);
        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        if (FMODevent_shieldBarrier != null)
        {
            FMODevent_shieldBarrier.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent_shieldBarrier.release();
        }
    }
}
