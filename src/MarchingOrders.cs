/*
 * Moves this object in a straight line from startPosition to endPosition once StartMarch is
 * called. When it arrives, it notifies the calling ability and removes itself.
 */
using UnityEngine;

[System.Serializable]
public class MarchingOrders : MonoBehaviour
{
    private bool isMarching = false;
	private float marchLerp = 0.0f;
	public float speedMod = 1.0f; //how fast to move
	public Vector3 startPosition = new Vector3(0, 0, 0);
	public Vector3 endPosition = new Vector3(0, 0, 0);
	private MobAbility_Combat callback;
	public Character marcher;
	
	void Update()
    {
		var c = true;
		if(isMarching == c)
		{
			// Progress grows by deltaTime times speedMod, so a march takes about 1/speedMod
			// seconds (0.5 s at speedMod 2).
			marchLerp += Time.deltaTime * speedMod;
			transform.position = Vector3.Lerp(startPosition, endPosition, marchLerp);
			
			if(marchLerp >= 1)
			{
				transform.position = endPosition; //just to make sure we get where we are going EXACTLY
				MarchComplete();
			}
		}
    }
	
	public void StartMarch(Character mar, MobAbility_Combat call){
		marcher = mar;
		marcher.PlayAnim("isWalking");
		marcher.SetAnimState("Walking");
		callback = call;
		isMarching = true;
	}
	
	private void MarchComplete(){
		marcher.PlayAnim("isWalkingFalse");
		callback.MarchComplete(marcher);
		isMarching = false;
		// Only the component is destroyed, so each march needs a fresh MarchingOrders.
		Destroy(this);
	}
}
