/*
 * Adds an EFFECT_Interference with chance 1 to each mob that lacks one, at init and at every turn
 * start. The mob list comes from the CombatManager on the GameObject named "Main". When this
 * object dies, it sends SM_DestroyEffect to each mob. Start must have run before SM_Init or
 * SM_StartTurn, since ApplyEffect reads CombatManagerScript.
 */
using UnityEngine;
using UnityScript.Lang;

public class PASSIVE_Interference : MonoBehaviour {
	
	CombatManager CombatManagerScript;
	public Array mobs;

	float chance;

	//Constructor
	public PASSIVE_Interference(){
		mobs = new Array();
		chance=1;
	}

	public virtual void Start () {
	CombatManagerScript = GameObject.Find("Main").GetComponent<CombatManager>();
	}
	
	public virtual void SM_Init(){
		ApplyEffect();
		
	}
	
	public virtual void SM_StartTurn () {
		ApplyEffect();
	}
	
	
	public virtual void ApplyEffect () {
		mobs = CombatManagerScript.GetMobArray();
		foreach(var mo in mobs){
			var m = mo as Character;
			// The existing-component check keeps repeated turn starts from stacking several
			// effects on one mob.
			if(m!=null && m.GetComponent<EFFECT_Interference>()==null) m.gameObject.AddComponent<EFFECT_Interference>().Init(m, chance);
		}
	}
	
	/// <summary>
	/// On death, every mob is sent SM_DestroyEffect.
	/// </summary>
	public virtual void NegateEffect () {
		mobs = CombatManagerScript.GetMobArray();
		foreach(var m in mobs){
			// DontRequireReceiver lets mobs without an SM_DestroyEffect handler pass without an
			// error.
			if(m!=null) (m as Character).gameObject.SendMessage("SM_DestroyEffect", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void SM_Died () {
		print ("I'm dead, yo!");
		NegateEffect();
	}
}
