/*
 * Sits on the scan marker. When a PlayerTrapCollider enters while the marker is untripped, it
 * alerts the linked camera and makes the linked gun shoot.
 */
using UnityEngine;

[System.Serializable]
public class Trap_CameraScanMarker : MonoBehaviour {

	#region Variables

		public Light myLight;
		public TrapTrigger_Camera myCam;
		public Trap_CameraGun myCamGun;
	public	bool isTripped;
		#endregion
	#region System Functions
		public void Main () {
		}

		public void OnTriggerEnter (Collider other){
				if (!isTripped && other.gameObject.tag == "PlayerTrapCollider") {

						if (myCam) {
								isTripped = true;
								myCam.DoAlert ();
						}

						if (myCamGun)
								myCamGun.Shoot ();

				}
		}


	#endregion
}
