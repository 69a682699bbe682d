/*
 * Holds a particle system's emission off from Start until delayTime seconds pass, then turns
 * emission on and removes this component.
 */
using UnityEngine;

[System.Serializable]
public class ParticleDelay : MonoBehaviour {
	public ParticleSystem myParticle;
	
	public Vector2 timeRange;
	
	public float delayTime;
	private float timer;
	
	public ParticleDelay() {
		timeRange = new Vector2(0,0);
		delayTime = 1.0f;
	}
	
	public virtual void Start() {
		if (myParticle != null) {
			myParticle.enableEmission = false;
			// A non-zero timeRange replaces delayTime with a random value between its x and y.
			if (timeRange != Vector2.zero) delayTime = UnityEngine.Random.Range(timeRange.x, timeRange.y);
		}
	}
	
	public virtual void Update () {
		if (myParticle != null) {
			timer += Time.deltaTime;
			if (timer >= delayTime) {
				myParticle.enableEmission = true;
				Destroy(this);
			}
		}
	}
}
