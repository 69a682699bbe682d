/*
 * Pauses an Animator while the player is farther than animationRange and plays it at playbackSpeed
 * when closer, re-checking only once every checkTime seconds.
 */
using UnityEngine;

public class AnimateInProximity : MonoBehaviour{
	public Animator anim;
	private PlayerControl pc;
	
	private float distance;
	public float animationRange = 200.0f;
	public float playbackSpeed = 1.0f;
	
	public float checkTime = 2.0f;
	private float timer = 0.0f;
	public bool animateIfGreaterX = true;
	
	public virtual void OnEnable() {
		if(!pc)
			pc = PlayerControl.GetInstance();
	}
	
	public virtual void Update() {
		if(pc && anim) {
			if(timer < checkTime)
				timer += Time.deltaTime;
			else {
				timer = 0;
				distance = Vector3.Distance(pc.gameObject.transform.position, this.gameObject.transform.position);
				if(distance <= animationRange)
					anim.speed = playbackSpeed;
				else
					anim.speed = 0;
				// When this flag is set, a player at or past this object's x position also keeps
				// the animation playing, whatever the distance.
				if(animateIfGreaterX)
					if(pc.gameObject.transform.position.x >= this.gameObject.transform.position.x)
						anim.speed = playbackSpeed;
			}
		}
	}
}
