/*
 * Each frame, while the Camera on the object named "MainCamera" is enabled, this object turns to
 * face it. It can optionally mirror its yaw, and then clears the x and z parts of its rotation.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_FaceExploreCam : MonoBehaviour {
	
	private Camera ExploreCam;
	private GameObject cam;
	public bool flipZ;

	// Update is called once per frame
	public virtual void Update () {
	
		// The camera lookup is retried every frame until it succeeds, so the camera may appear
		// after this object starts.
		if(!ExploreCam)
		{
			if(!cam)
				cam = GameObject.Find("MainCamera");
			if(cam)
				ExploreCam = cam.GetComponent(typeof(Camera)) as Camera;
		}
		
		
		if(ExploreCam && ExploreCam.enabled == true)
		{
			transform.LookAt(ExploreCam.transform);
			
			if(flipZ)
			{
				// With flipZ set, the local Y angle from LookAt is negated. For example, 30
				// becomes -30, which Unity reports as 330.
				var twistZ = -transform.localEulerAngles.y;
				
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, twistZ, transform.localEulerAngles.z);
			}
			
			// Clearing the quaternion's x and z parts leaves mostly a turn about the vertical
			// axis. Each part is written back before the next is read.
			Quaternion rotation = transform.rotation;
			rotation.x = 0;
			transform.rotation = rotation;
			
			rotation = transform.rotation;
			rotation.z = 0;
			transform.rotation = rotation;
		}
		
		
	}
}
