/*
 * Shakes the main camera in x and y around its cue-time position, then puts it back. Update starts
 * the shake once Time.time enters the window from ShakeCue to ShakeCue + ShakeDuration, and saves
 * the base position first.
 */
using UnityEngine;

public class DemoCameraShakeCue : MonoBehaviour {

	public string CueName;
	public float ShakeCue;
	public float ShakeDuration;
	public float ShakeIntensity;

	private Vector3 _cameraBasePos = Vector3.zero;
	private bool _isShaking = false;
	private float _shakeDuration = 0f;

	public virtual void Update () 
	{
		if (_isShaking == false && Time.time >= ShakeCue && Time.time < ShakeCue + ShakeDuration)
		{
			_cameraBasePos = Camera.main.transform.position;
			_isShaking = true;
		}

		if (_isShaking) 
		{
			_shakeDuration += Time.deltaTime;
			var tempCamPos = Camera.main.transform.position;
			// 1 - Random.value * 2 spans -1 to 1, so an intensity of 0.5 gives offsets of up to
			// 0.5 either way.
			tempCamPos.x = _cameraBasePos.x + (1 - UnityEngine.Random.value * 2) * ShakeIntensity; 
			Camera.main.transform.position = tempCamPos;
			tempCamPos = Camera.main.transform.position;
			tempCamPos.y = _cameraBasePos.y + (1 - UnityEngine.Random.value * 2) * ShakeIntensity; 
			Camera.main.transform.position = tempCamPos;

			// Once the shake ends, Time.time stays past ShakeCue + ShakeDuration, so the shake
			// does not start again.
			if (Time.time >= ShakeCue + ShakeDuration)
			{
				_isShaking = false;
				Camera.main.transform.position = _cameraBasePos;;
			}
		}
	}
}
