/*
 * Runs a one-time scripted camera sequence when it starts or when a collider tagged
 * "PlayerTrapCollider" enters. TriggerCutscene can fade in, skip everything if the player already
 * holds REQ_NullKey, and otherwise do several things: play a sound, show cutscene bars, fire the
 * EventEffects on this object, lock the player, enable objects, send messages and compute a camera
 * target rotation. Update eases the camera toward that rotation, then starts
 * ForcePlayerLook_Complete. That coroutine waits cs_delay, optionally fades, hides the bars,
 * resets camera zoom, and then either enters cs_event or unlocks the player. When skippable, any
 * key jumps straight to that completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




[System.Serializable]
public class Cutscene : MonoBehaviour {

	public bool triggerOnCollision   		= true;
	public bool triggerOnStart              = false;
	public float cs_delay					= 0;
	public EventClass cs_event       		= null;
	public List<MessageTarget> cs_messageTargets	= new List<MessageTarget>();
	public GameObject[] cs_enables;

	public GameObject playerLookAt  		= null;
	
	private bool doForceLook				= false;
	private float lerp						= 0;
	public float forceLookSpeedMod			= 1;
	public bool forceFollowTarget			= false;
	private Quaternion from;
	private Quaternion to;

	public bool showCutsceneBars 			= true;

	public bool triggered					= false;
	private bool cutSceneActive				= false;
	public string REQ_NullKey				= "";
	public bool triggerEffectsOnThisObject	= false;

	public float zoomSpeed					= 0;

	public bool fadeAtCutsceneIntro			= false;
	public bool fadeAtCutsceneEnd			= false;
	
	UIView_ExploreMode UI;

	public bool skippable					= false;
	public bool skipped						= false;

	public string FMOD_triggerSound			= "";
	
	// Use this for initialization
	public void Start () {

		if(triggerOnStart == true && !triggered)
			TriggerCutscene();

	}
	
	public void OnTriggerEnter(Collider other) {

		if(!triggered && other && other.gameObject.tag == "PlayerTrapCollider" && triggerOnCollision)
			TriggerCutscene();

	}

	IEnumerator PreFade() {
		if(CameraFader.GetInstance()) {
			CameraFader.GetInstance().FadeOutInstant();
			
			yield return null;
			
			if(CameraFader.GetInstance())
				CameraFader.GetInstance().FadeIn(2);
		}
	}
	
	public void TriggerCutscene() {
		if(triggered)
			return;

		// Set before the key check, so a cutscene blocked by REQ_NullKey is still consumed and
		// never retries on later collisions; the intro fade also runs in that case.
		triggered = true;
		
		if(fadeAtCutsceneIntro)
			StartCoroutine(PreFade());
		
		// An empty REQ_NullKey means there is no progression requirement.
		if(REQ_NullKey != "" && Game.GetPlayerInfo().Progression.HasKey(REQ_NullKey))
			Debug.Log("Player has key " + REQ_NullKey + " " + gameObject + " cutscene will not trigger", gameObject);
		else {
			
			if(FMOD_triggerSound != "" && MusicPlayer.GetInstance())
				MusicPlayer.GetInstance().PlaySound(FMOD_triggerSound);
			
			if(showCutsceneBars)
			{
				if(!UI)
					UI = UIView_ExploreMode.GetInstance();
				
				if(UI)
					UI.EnableCutscene();
			}

			triggered = true;
			cutSceneActive = true;
			
			//Triggers effects attached to this game object
			if(triggerEffectsOnThisObject && gameObject) {
				EventEffect[] eff = gameObject.GetComponents<EventEffect>();
				foreach(EventEffect e in eff) {
					if(e) {
						e.TriggerEffect(null);
						e.LogTrigger();
					}
				}
			}
			
			// Update also re-locks the player on every frame while the cutscene is active, so an
			// unlock from elsewhere mid-scene does not hold.
			PlayerControl.SetIsLocked(true);
			
			if(cs_enables != null) {
				foreach(GameObject g in cs_enables)
					if(g)
						g.SetActive(true);
			}
			
			if(cs_messageTargets != null)
			foreach(MessageTarget m in cs_messageTargets){
				if(m != null && m.target) {
					m.target.SendMessage(m.message, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			// Without playerLookAt the camera keeps its rotation; the camera rotation is computed
			// here and eased in Update.
			ForcePlayerLook();
			
			if(typeof(Game) != null && Game.GetMap()) Game.GetMap().LogDestruction(gameObject, this);
		}
	}
	
	IEnumerator ForcePlayerLook_Complete() {

		// Delays above 0.5 s reserve the last half second for the end fade; for example, cs_delay
		// 2 waits 1.5 s, fades out over 0.5 s, waits 0.5 s, then fades in. Shorter positive delays
		// just wait.
		if(cs_delay > 0.5f) {
			yield return new WaitForSeconds(cs_delay - 0.5f);
			
			if(fadeAtCutsceneEnd && CameraFader.GetInstance())
				CameraFader.GetInstance().FadeOut(0.5f);
			
			yield return new WaitForSeconds(0.5f);
		
			if(fadeAtCutsceneEnd && CameraFader.GetInstance())
				CameraFader.GetInstance().FadeIn(0.5f);
		}
		else
		if(cs_delay > 0)
			yield return new WaitForSeconds(cs_delay);

		if(showCutsceneBars)
		{
			if(!UI)
				UI = UIView_ExploreMode.GetInstance();
			
			if(UI)
				UI.DisableCutscene();
		}
		
		cutSceneActive = false;
		// Undoes the forward translation that Update applies while zoomSpeed is positive.
		PlayerControl.PlayerCam.transform.localPosition = Vector3.zero;	//Reset camera zoom

		// With cs_event set, the player stays locked and unlocking is left to that event, which is
		// entered with its nearest EventTrigger parent or with null.
		if(cs_event) {
			EventTrigger parent = cs_event.gameObject.GetComponentInParent<EventTrigger>();
			if(parent) cs_event.SM_Enter_Parent(parent);
			else cs_event.SM_Enter_Parent(null);
		}
		else
			PlayerControl.SetIsLocked(false);
	}
	
	public void ForcePlayerLook() {
		lerp = 0;
		// The target rotation is found by turning the camera with LookAt and then restoring the
		// old rotation, so the camera does not snap. Without playerLookAt, from equals to, and the
		// ease only acts as a timer.
		from = PlayerControl.PlayerCam.transform.rotation;
		if(playerLookAt)
			PlayerControl.PlayerCam.transform.LookAt(playerLookAt.transform.position);
		to = PlayerControl.PlayerCam.transform.rotation;
		PlayerControl.PlayerCam.transform.rotation = from;

		doForceLook = true;
	}

	public void Update() {
		
		if(cutSceneActive)
		{
			PlayerControl.SetIsLocked(true);
			

			if(zoomSpeed > 0)
				PlayerControl.PlayerCam.transform.Translate(Vector3.forward * (Time.deltaTime * zoomSpeed));
		}
		else
			return;
		
		
		// Skipping stops every coroutine on this component, including a pending PreFade or
		// completion wait. It then reruns completion with no delay, and skipped prevents a second
		// skip.
		if(Input.anyKeyDown && skippable == true && !skipped)
		{
			StopAllCoroutines();
			if((fadeAtCutsceneIntro || fadeAtCutsceneEnd) && CameraFader.GetInstance())
				CameraFader.GetInstance().FadeIn(0.5f);
			skipped = true;
			cs_delay = 0;
			forceFollowTarget = false;
			doForceLook = false;
			cutSceneActive = false;
			StartCoroutine(ForcePlayerLook_Complete());
		}
		else if(doForceLook == true) {
			// With forceLookSpeedMod 1 the turn takes about one second; with 2, about half a
			// second.
			lerp += Time.deltaTime * forceLookSpeedMod;
			
			PlayerControl.PlayerCam.transform.rotation = Quaternion.Slerp(from, to, lerp);

			// doForceLook is cleared here, so the completion coroutine starts only once.
			if(lerp >= 1) {
				lerp = 0;
				doForceLook = false;

				StartCoroutine(ForcePlayerLook_Complete());

			}
		}
		else if(forceFollowTarget) {
			// Reached only after the eased turn has finished and while the cutscene is still
			// active.
			PlayerControl.PlayerCam.transform.LookAt(playerLookAt.transform);
		}
		
		
	}
}
