/*
 * Turns this object every frame to face its target's position shifted by offset.
 */
using UnityEngine;

[System.Serializable]
public class LookAt : MonoBehaviour
{
	public GameObject target = null;
	public bool combatCamera = false;
	public Vector3 offset = new Vector3(0.0f,0.0f,0.0f);
	
	
	public virtual void Start ()
	{
		// When combatCamera is set, the battle background camera replaces any target assigned in
		// the inspector.
		if(combatCamera)
			target = CombatManager.GetInstance().BattleBgCam.gameObject;
		return;
	}
	
	public virtual void Update ()
	{
		if(target)
			gameObject.transform.LookAt(target.transform.position+offset);
		return;
	}
}
