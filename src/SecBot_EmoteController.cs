/*
 * Builds an eye object for a bot and switches its emote texture in response to state and damage
 * messages. Start must run first: it instantiates the eye, finds the emoteQuad child and its
 * material, and caches the default texture that the timed coroutines return to. Stun swaps that
 * default, so later emotes fall back to the sleep face until the stun ends. Lights are chosen by
 * the character's combat state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class SecBot_EmoteController : MonoBehaviour {
	public GameObject eyeBall_Prefab;
	public Vector3 eyeOffset = new Vector3(0,0,0);
	public Vector3 eyeScalar = new Vector3(1,1,1);
	private GameObject myEye;
	private Animator anim;
	public GameObject myEmoteQuad;
	public Material myMat;
	private Texture cachedDefault;
	
	public Texture texture_default;
	public Texture texture_seePlayer;
	public Texture texture_sadFace;
	public Texture texture_happyFace;
	public Texture texture_sleepFace;
	public Texture texture_alarm;
	
	public Light exploreLight;
	public Light combatLight;
	
	[HideInInspector]
	public Character character;
	
	public Transform eyeBone;
	
	/// <summary>
	/// The prefab must contain a child named emoteQuad. Reading .material makes a per-renderer
	/// material copy, which OnDestroy later removes.
	/// </summary>
	void  Start () {
		myEye = Instantiate(eyeBall_Prefab);
		myEye.transform.parent = FindBone("Eye").transform;
		if(eyeBone) {
			// The bone's world position is written as a local position under the Eye bone.
			myEye.transform.localPosition = eyeBone.position + eyeOffset;
			FollowTransform f = myEye.GetComponent<FollowTransform>();
			if (f)
				f.targetTransform = eyeBone;
		}
		else myEye.transform.localPosition = Vector3.zero + eyeOffset;
		
		myEye.transform.localScale = eyeScalar;
		myEye.transform.localEulerAngles = Vector3.zero;
		
		// set vars
		anim = myEye.GetComponent<Animator>();
		myEmoteQuad = myEye.transform.Find("emoteQuad").gameObject;
		myMat = myEmoteQuad.GetComponent<Renderer>().material;
		// Keeps the original default so SM_StunRemoved can restore it after a stun has replaced
		// texture_default.
		cachedDefault = texture_default;
		character = gameObject.GetComponent<Character>();
		
		if(character){
			// The lookup falls back to the character's myHitFx object when no bone has that name.
			// That object may have no Light, hence the null checks below.
			exploreLight = FindBone("explore_light").gameObject.GetComponent<Light>();
			combatLight = FindBone("combat_light").gameObject.GetComponent<Light>();
		
			if(exploreLight) exploreLight.enabled = !character.inCombat;
			if(combatLight) combatLight.enabled = character.inCombat;
		}
	}
	
	void  DeployEvent (){
		StartCoroutine(OnPlayerLookedAt());
	}
	/// <summary>
	/// Overwriting texture_default makes every timed emote end on the sleep face while the bot is
	/// stunned.
	/// </summary>
	void  SM_StunInflicted (){
		myMat.mainTexture = texture_sleepFace;
		texture_default = texture_sleepFace;
	}
	void  SM_StunRemoved (){
		texture_default = cachedDefault;
		myMat.mainTexture = texture_default;
	}
	/// <summary>
	/// Sets up the material and cached default on its own when called before Start. An unknown
	/// state string leaves the texture unchanged.
	/// </summary>
	void  SM_SetState ( string state  ){
		if (!myMat) myMat = myEmoteQuad.GetComponent<Renderer>().material;
		if (!cachedDefault) cachedDefault = texture_default;
		switch (state){
			case "sleep":
				myMat.mainTexture = texture_sleepFace;
				break;
			case "sad":
				myMat.mainTexture = texture_sadFace;
				break;
			case "alarm":
				myMat.mainTexture = texture_alarm;
				break;
		}
	}
	/// <summary>
	/// Shows the sad face, then blinks the quad off and on at shrinking intervals. After about 2.1
	/// seconds it leaves the quad hidden.
	/// </summary>
	IEnumerator SM_Died (){
		texture_default = texture_sadFace;
		myMat.mainTexture = texture_default;
		yield return new WaitForSeconds(1);
		myEmoteQuad.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		myEmoteQuad.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		myEmoteQuad.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		myEmoteQuad.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myEmoteQuad.SetActive(false);
	}
	/// <summary>
	/// Reverts to texture_default after delay, which may be the sleep or sad face if a stun or
	/// death changed it.
	/// </summary>
	public IEnumerator SecBot_Emote (string _string, float delay){
		SM_SetState(_string);
		yield return new WaitForSeconds(delay);
		myMat.mainTexture = texture_default;
	}
	
	IEnumerator OnPlayerLookedAt (){
		yield return new WaitForSeconds(1);
		myMat.mainTexture = texture_seePlayer;
		yield return new WaitForSeconds(3);
		myMat.mainTexture = texture_default;
	}
	IEnumerator SM_TookDamage (){
		myMat.mainTexture = texture_sadFace;
		yield return new WaitForSeconds(1);
		myMat.mainTexture = texture_default;
	}
	IEnumerator SM_CriticalDamage (){
		myMat.mainTexture = texture_happyFace;
		yield return new WaitForSeconds(3);
		myMat.mainTexture = texture_default;
	}
		
	// finds bone in tree from parameter class
	GameObject FindBone (string findName){
		GameObject result = null;
		Component[] rc = null;
		rc = GetComponentsInChildren(typeof(Transform));
		for (int i = 0; i < rc.Length; i++) {
			Transform t = rc[i] as Transform;
			if (t.name == findName) {
				result = t.gameObject;
				break;
			}
		}
		// fallback if component not found
		if(!result) result = gameObject.GetComponent<Character>().myHitFx;
		return result;
	}
	/// <summary>
	/// Skipped while the game is quitting. Otherwise the material copy made in Start is destroyed
	/// with the bot.
	/// </summary>
	void  OnDestroy (){
		if(Game.IsQuitting) return;
		if (myMat)
			Object.DestroyImmediate(myMat);
	}
}
