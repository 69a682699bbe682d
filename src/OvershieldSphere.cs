/*
 * Spins a shield mesh every frame from a random starting angle and eases its scale from zero
 * toward targetScale after spawning.
 */
using UnityEngine;

[System.Serializable]
public class OvershieldSphere : MonoBehaviour {
	private bool doDeploy;
	private bool doFade;
	
	public Vector3 targetScale;
	
	private float lerp;
	
	public float _rotateSpeed;
	
	public OvershieldSphere() {
		doDeploy = true;
		targetScale = new Vector3(0, 0, 0);
		_rotateSpeed = 1.0f;
	}
	
	public virtual void Start() {
		transform.Rotate(Vector3.forward * UnityEngine.Random.Range(0, 360));
		doDeploy = true;
	}
	
	public virtual void Update () {
		bool statement1 = true;
		
		// The rotation is applied per frame, not per second, so the spin speed follows the frame
		// rate.
		transform.Rotate (Vector3.forward * _rotateSpeed);
		
		if (doDeploy == statement1 && lerp <= 1) {
			// Each frame covers 30% of the remaining distance (0.3, 0.51, 0.657), so growth starts
			// fast and then slows.
			lerp = lerp + (1 - lerp) * 0.3f;
			
			transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, lerp);
			
			if (lerp >= 1) {
				lerp = 1;
				doDeploy = false;
				transform.localScale = targetScale;
			}
		}
		
		if (doFade == statement1) {
			lerp = lerp + (1 - lerp) * 0.3f;
			
			transform.localScale = Vector3.Lerp(targetScale, Vector3.zero, lerp);
			
			if (lerp >= 1) {
				lerp = 1;
				doFade = false;
				Destroy(gameObject);
			}
		}
	}

	public virtual void KillYourself() {
		Destroy(this);
	}
}
