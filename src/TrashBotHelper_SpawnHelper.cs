/*
 * Flies a helper object along an arc or a straight line from startLoc to targetLoc after Trigger.
 * It then registers mobToSummon with the CombatManager under MyID and destroys itself. A boss
 * helper drops straight down from yOffset above its ground point to y = 0. Other helpers start
 * where they stand and fly to whatever targetLoc was assigned, which is zero by default.
 */
using UnityEngine;
using UnityScript;
using Boo;

[System.Serializable]
public class TrashBotHelper_SpawnHelper : MonoBehaviour {
	public bool isFlying = false;
	public int MyID = -1;
	public Vector3 startLoc;
	public Vector3 targetLoc;
	private float derp = 0.0f;
	public float speedMod = 2.0f;
	public float arc = 0.1f;
	public float yOffset = 304;
	public GameObject mobToSummon;
	public bool doLinearMove = false;
	public Animator anim;
	public bool isBossHelper = false;
	void  Start (){
		startLoc = transform.position;
		// With yOffset 304, a boss helper at (5, 2, 7) is moved to (5, 304, 7) and lands at (5, 0,
		// 7).
		if(isBossHelper){
			targetLoc = transform.position;
			targetLoc.y = 0;
			startLoc = transform.position;
			startLoc.y = 0 + yOffset;
			transform.position = startLoc;
		}
	}
	void  Trigger (){
		if (anim)
			anim.Play("");
		isFlying = true;
	}
	void  Update (){
		if(isFlying)
		{
			var center =  (startLoc + targetLoc) * 0.5F;
			
			if(isBossHelper){
				if(doLinearMove == false)
				{
					// Lowering the center by arc and slerping the offsets around it bends the path
					// instead of moving straight.
					center -= new Vector3(0, arc, 0);
					var riseRelCenter = (startLoc - center);
					var setRelCenter = (targetLoc - center);
					// In arc mode derp rises twice per frame, here and again below. With speedMod
					// 2, the arc takes about 0.25 seconds, and a linear move takes about 0.5
					// seconds.
					derp += Time.deltaTime * speedMod;
					transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, derp);
					transform.position+= center;
				}
				
				if(doLinearMove)
				{
					transform.position = Vector3.Lerp(startLoc, targetLoc, derp);
				}
				derp += Time.deltaTime * speedMod;
				// Snaps to the target before spawning, so the mob appears exactly at targetLoc
				// even if derp overshot.
				if(derp >= 1)
				{
					transform.position = targetLoc;
					isFlying = false;
					SpawnMob();
				}
			}
			else
			{
				if(doLinearMove == false)
				{
					center -= new Vector3(0, arc, 0);
					var riseRelCenter = (startLoc - center);
					var setRelCenter = (targetLoc - center);
					derp += Time.deltaTime * speedMod;
					transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, derp);
					transform.position+= center;
				}
				
				if(doLinearMove)
				{
					transform.position = Vector3.Lerp(startLoc, targetLoc, derp);
				}
				derp += Time.deltaTime * speedMod;
				if(derp >= 1)
				{
					transform.position = targetLoc;
					isFlying = false;
					SpawnMob();
				}
			}
		}
	}
	/// <summary>
	/// Passes MyID to AddMob, then destroys this helper, so each helper spawns only one mob.
	/// </summary>
	void  SpawnMob (){
		CombatManager.GetInstance().AddMob(mobToSummon, -1, MyID);
		Object.Destroy(gameObject);
	}
}
