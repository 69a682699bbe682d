/*
 * Lets the player take over a scene camera. TakeControl resets the view, hides the camera's own
 * mesh and stops leftover sound instances, and one frame later starts the sounds, enables the
 * nearest room, and turns on the camera and canvas. While the camera is live, Update uses W and S
 * to zoom within field-of-view bounds, mixes the looping and zoom sounds by volume, and turns the
 * camera with the mouse. Escape calls ReleaseControl, which undoes these steps. TakeControl,
 * ReleaseControl and OnDestroy each stop and release the three shared sound instances.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SecurityCamera : MonoBehaviour {
  
	public MeshRenderer camMesh;
	 /// <summary>
	 /// Set on the first take-over from the map node nearest roomLocator unless assigned, then kept
	 /// for later take-overs.
	 /// </summary>
	 Room room;
	public Camera cam;
	public Canvas canvas;
	public bool isLive;
	/// <summary>
	/// Holds the same PlayerControl instance as PC; pc toggles player events and PC positions the
	/// sounds.
	/// </summary>
	PlayerControl pc;
	public bool invertY;
	public float LookSensitivityX = 1f;
	public float LookSensitivityY = 1f;
	private bool setDefaultRotation;
	public Transform roomLocator;
	public float zoomSpeed = 1f;
	/// <summary>
	/// Copied from zoomSpeed in Awake, and restored in every frame where no zoom key changes the
	/// view.
	/// </summary>
	public float zoomSpeedDefault;
	private bool zooming;
	private float zoomDefault;
	/// <summary>
	/// Field-of-view bounds in degrees; a lower field of view means a closer zoom.
	/// </summary>
	public float zoomMax = 105;
	public float zoomMin = 15;
	private Quaternion defaultRotation;

    MusicPlayer MP;
    PlayerControl PC;

    public string FMOD_Active = "event:/env/mission/04/camera_on";
    public string FMOD_Deactivate = "event:/env/mission/04/camera_off";
    public string FMOD_OnLoop = "event:/env/mission/04/camera_steady";
    public string FMOD_ZoomIn = "event:/env/mission/04/camera_zoom_in";
    public string FMOD_ZoomOut = "event:/env/mission/04/camera_zoom_off";
    /// <summary>
    /// All three instances start when control is taken, and Update fades them in and out by volume
    /// instead of starting and stopping them.
    /// </summary>
    public FMOD.Studio.EventInstance FMODevent;
    public FMOD.Studio.EventInstance FMODevent_in;
    public FMOD.Studio.EventInstance FMODevent_out;

    /// <summary>
    /// Requires cam to be assigned, and captures the starting view so every take-over begins from
    /// the same zoom and rotation.
    /// </summary>
    public virtual void Awake (){
		//get defaults
		zoomSpeedDefault = zoomSpeed;
		zoomDefault = cam.fieldOfView;
		defaultRotation = cam.transform.rotation;
	}


	
	/// <summary>
	/// Stops and releases any old instances before DelayTakeControl creates new ones, so repeated
	/// take-overs do not stack sounds.
	/// </summary>
	public virtual void TakeControl () {
	    
	    //reset to default
		cam.fieldOfView = zoomDefault;
		cam.transform.rotation = defaultRotation;

		if(camMesh) camMesh.enabled = false;

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent.release();
        }
        if (FMODevent_in != null)
        {
            FMODevent_in.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent_in.release();
        }
        if (FMODevent_out != null)
        {
            FMODevent_out.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent_out.release();
        }

        StartCoroutine(DelayTakeControl());
	}

    public virtual void OnDestroy()
    {
        // During shutdown the method returns without touching the sound instances.
        if (Game.IsQuitting) return;

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent.release();
        }
        if (FMODevent_in != null)
        {
            FMODevent_in.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent_in.release();
        }
        if (FMODevent_out != null)
        {
            FMODevent_out.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent_out.release();
        }
    }

    IEnumerator DelayTakeControl()
    {
        // Waits one frame before starting the take-over.
        yield return null;

        if (MP == null) MP = MusicPlayer.GetInstance();
        if (MP) {

            MP.PlayAmbientEffect(FMOD_Active, PlayerControl.GetInstance().gameObject);
            if (PC == null) PC = PlayerControl.GetInstance();
            if (PC) {
                 
                // The loop starts at effect volume, while both zoom instances start at volume 0
                // and only become audible when Update raises them.
                FMODevent = FMODUnity.RuntimeManager.CreateInstance(FMOD_OnLoop);
                if (FMODevent != null)
                {
                    FMODevent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(PC.gameObject.transform));
                    FMODevent.setVolume(MP.GetEffectVolume());
                    FMODevent.start();
                }

                FMODevent_in = FMODUnity.RuntimeManager.CreateInstance(FMOD_ZoomIn);
                if (FMODevent_in != null)
                {
                    FMODevent_in.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(PC.gameObject.transform));
                    FMODevent_in.setVolume(0);
                    FMODevent_in.start();
                }

                FMODevent_out = FMODUnity.RuntimeManager.CreateInstance(FMOD_ZoomOut);
                if (FMODevent_out != null)
                {
                    FMODevent_out.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(PC.gameObject.transform));
                    FMODevent_out.setVolume(0);
                    FMODevent_out.start();
                }

            }
        }

        // This part runs even when no MusicPlayer or player was found, so the camera still goes
        // live, only without sound.
        isLive = true;
		if (!roomLocator) roomLocator = transform;
		if (!room) room = Game.GetMap().FindNearestNodeTo (roomLocator.position).GetRoom();
		
		if(!pc) pc = PlayerControl.GetInstance ();

        // Invert and sensitivity are read from preferences on every take-over, which overrides any
        // inspector values.
        if (PlayerPrefs.GetInt ("PREF_InvertY") == 1) {
			invertY = true;
		} else {
			invertY = false;
		}

        LookSensitivityX = PlayerPrefs.GetFloat("PREF_LookSensitivity");
        // An unset float preference reads as 0, which would freeze the axis, so 0 falls back to 1.
        if (LookSensitivityX == 0) LookSensitivityX = 1f;

        LookSensitivityY = PlayerPrefs.GetFloat("PREF_LookSensitivity");
        if (LookSensitivityY == 0) LookSensitivityY = 1f;

        pc.EventToggle(true);
		room.Enable ();
		cam.gameObject.SetActive (true);
		canvas.enabled = true;
	}
	
	public virtual void Update () {

		if (!isLive) return;
		
		// Escape releases control and skips zoom and look handling for the rest of the frame.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ReleaseControl ();
		} else {

			//manager zoom
			zooming = false;

			// W lowers the field of view by deltaTime times zoomSpeed; the clamp below stops an
			// overshoot past zoomMin.
			if (Input.GetKey (KeyCode.W)) {
				if (cam.fieldOfView > zoomMin) {
					cam.fieldOfView -= Time.deltaTime * zoomSpeed;
					zooming = true;

                    if (MP && FMODevent_out != null) FMODevent_out.setVolume(MP.GetEffectVolume());
                }
				if (cam.fieldOfView < zoomMin) cam.fieldOfView = zoomMin;
			}
			if (Input.GetKey (KeyCode.S)) {
				if (cam.fieldOfView < zoomMax) {
					cam.fieldOfView += Time.deltaTime * zoomSpeed;
					zooming = true;

                    if (MP && FMODevent_in != null) FMODevent_in.setVolume(MP.GetEffectVolume());
                }
                if (cam.fieldOfView > zoomMax) cam.fieldOfView = zoomMax;
			}

            if (zooming)
            {
                if (FMODevent != null) FMODevent.setVolume(0);
                // Zoom speeds up while a key is held: starting from 1, after 60 frames it is 31,
                // or about 0.5 degrees per frame at 60 fps.
                zoomSpeed += 0.5f;
            }
            else
            {
                if (MP)
                {
                    // Once zooming stops, this restores the loop and mutes both zoom instances,
                    // but only if a MusicPlayer exists.
                    if (FMODevent != null) FMODevent.setVolume(MP.GetEffectVolume());
                    if (FMODevent_in != null) FMODevent_in.setVolume(0);
                    if (FMODevent_out != null) FMODevent_out.setVolume(0);
                }
                zoomSpeed = zoomSpeedDefault;
            }
			//manage movement

			Vector3 eulerAngles = Vector3.zero;

            // lock and hide the cursor
			Cursor.lockState = CursorLockMode.Locked;
			// The cursor is locked and hidden again on every live frame.
			Cursor.visible = false;

			//set new eulerangles
			eulerAngles.y = Input.GetAxis("Mouse X") * LookSensitivityX;
			
			// Without inversion the Y input is negated, so moving the mouse up gives a negative
			// pitch around the camera's right axis.
			if (invertY == true) eulerAngles.x = Input.GetAxis("Mouse Y") * LookSensitivityY;
			else eulerAngles.x = Input.GetAxis("Mouse Y") * (LookSensitivityY * -1f);

			//then override
			cam.transform.Rotate (Vector3.right, eulerAngles.x);
			// Yaw is added to the Euler y angle while x and z are kept, so it turns about the
			// vertical axis.
			float y = cam.transform.eulerAngles.y + eulerAngles.y;
			cam.transform.eulerAngles = new Vector3(cam.transform.eulerAngles.x,  y, cam.transform.eulerAngles.z);
		}
	}
	
	/// <summary>
	/// Expects the delayed take-over step to have run, because room and cam activation depend on
	/// it.
	/// </summary>
	public virtual void ReleaseControl () {

        if (MP == null) MP = MusicPlayer.GetInstance();
        if (MP) MP.PlayAmbientEffect(FMOD_Deactivate, PlayerControl.GetInstance().gameObject);

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent.release();
        }
        if (FMODevent_in != null)
        {
            FMODevent_in.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent_in.release();
        }
        if (FMODevent_out != null)
        {
            FMODevent_out.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            FMODevent_out.release();
        }

        // Shows the camera's own mesh again, the one TakeControl hid.
        if (camMesh) camMesh.enabled = true;

		isLive = false;
		cam.gameObject.SetActive(false);
		canvas.enabled = false;
		room.Disable ();
		
		if(!pc) pc = PlayerControl.GetInstance ();
		pc.EventToggle(false);
	}
}
