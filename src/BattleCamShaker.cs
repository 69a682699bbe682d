/*
 * Jitters the attached transform's local x and y around a stored base position for ShakeDuration
 * seconds after a shake is requested. DoShake only raises the triggered flag, optionally after
 * playing a named ambient sound through the music player, and the next Update consumes it, so
 * several requests in one frame start a single shake. Requests are dropped when the player's
 * combat camera shake preference is off.
 */
using UnityEngine;

[System.Serializable]
public class BattleCamShaker : MonoBehaviour {
	public float ShakeDuration;
	public float ShakeIntensity;
	public bool triggered;
	private float timer;
	private Vector3 _cameraBasePos;
	private bool _isShaking;
	private float _shakeDuration;
	private float _shakeIntensityCurrent;
	private MusicPlayer mp;
	
	public UI_Options_Graphics graphics;
	
	public BattleCamShaker() {
		_cameraBasePos = Vector3.zero;
	}
	
	public virtual void Init() {
		_cameraBasePos.x = 0;
		_cameraBasePos.y = 0;
		if (!mp) mp = MusicPlayer.GetInstance();
	}
	
	public virtual void OnEnable() {
		if (graphics != null) graphics.UpdateBeautify();
	}
	
	public virtual void DoShake(string s) {
		if (s != string.Empty) {
			if (!mp) mp = MusicPlayer.GetInstance();
			if (mp) mp.PlayAmbientEffect(s);
		}
		
		DoShake();
	}
	
	public virtual void DoShake() {
		// Returning before the flag is set means the sound from the string overload still plays
		// when shaking is disabled.
		if (!Game.GetPlayerInfo().Settings.PREF_doCombatCameraShake) return;
		
		triggered = true;
	}
	
	public virtual void Update () {
		if (triggered) {
			triggered = false;
			timer = 0;
			_shakeDuration = 0;
			_isShaking = true;
			_shakeIntensityCurrent = ShakeIntensity;
		}

		if (_isShaking) {
			_shakeDuration += Time.deltaTime;
			Vector3 pos = transform.localPosition;
			// Random.value lies in [0,1], so each axis offset lies in [-intensity, intensity];
			// with intensity 0.2 a roll of 0.75 gives (1 - 1.5) * 0.2 = -0.1.
			pos.x = _cameraBasePos.x + (1 - UnityEngine.Random.value * 2) * _shakeIntensityCurrent;
			pos.y = _cameraBasePos.y + (1 - UnityEngine.Random.value * 2) * _shakeIntensityCurrent;
			transform.localPosition = pos;
			
			// Intensity shrinks by 5% per frame only in the second half, so the total decay
			// depends on how many frames fall in that half.
			if (_shakeDuration > ShakeDuration * 0.5f) {
				_shakeIntensityCurrent *= 0.95f;
				if (_shakeIntensityCurrent < 0.000001f) _shakeIntensityCurrent = 0;
			}
			
			if (_shakeDuration >= ShakeDuration) {
				_isShaking = false;
				_shakeDuration = 0;
				pos = transform.localPosition;
				pos.x = _cameraBasePos.x;
				pos.y = _cameraBasePos.y;
				pos.z = _cameraBasePos.x;
				transform.localPosition = pos;
			}
		}
	}
}
