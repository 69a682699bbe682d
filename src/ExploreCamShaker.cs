/*
 * Runs the same shake loop as the battle shaker, but always around local x and y of zero, with no
 * preference check or sound and a slower 2% per-frame decay in the second half. DoShake only sets
 * the flag that the next Update consumes, and HACK_ChemComplete re-enables the assigned animator.
 */
using UnityEngine;

[System.Serializable]
public class ExploreCamShaker : MonoBehaviour {
	public float ShakeDuration;
	public float ShakeIntensity;
	public bool triggered;
	private float timer;
	private bool _isShaking;
	private float _shakeDuration;
	private float _shakeIntensityCurrent;
	

	private float shakeLerp;
	
	public Animator anim;
	
	public virtual void DoShake() {
		triggered = true;
	}

	public virtual void HACK_ChemComplete() {
		if (anim) anim.enabled = true;
	}
	
	public virtual void Update () {
		bool statement1 = true;
		if (triggered == statement1) {
			triggered = false;
			timer = 0;
			_isShaking = true;
			_shakeIntensityCurrent = ShakeIntensity;
			_shakeDuration = 0;
			shakeLerp = 0;
		}

		if (_isShaking) {
			_shakeDuration += Time.deltaTime;
			Vector3 pos = transform.localPosition;
			pos.x = 0 + (1 - UnityEngine.Random.value * 2) * _shakeIntensityCurrent;
			pos.y = 0 + (1 - UnityEngine.Random.value * 2) * _shakeIntensityCurrent;
			transform.localPosition = pos;
			
			if (_shakeDuration > ShakeDuration * 0.5f) {
				_shakeIntensityCurrent *= 0.98f;
				if (_shakeIntensityCurrent < 0.000001f) _shakeIntensityCurrent = 0;
			}
			
			if (_shakeDuration >= ShakeDuration) {
				_isShaking = false;
				_shakeDuration = 0;
				// Only x and y go back to zero; z keeps its value.
				pos = transform.localPosition;
				pos.x = 0;
				pos.y = 0;
				transform.localPosition = pos;
			}
		}
	}
}
