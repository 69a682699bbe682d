/*
 * Contract for objects notified when the camera fades out or fades back in.
 */
using UnityEngine;

public interface CameraListener {
	
	void OnCameraFadeOut();
	void OnCameraFadeIn();
}
