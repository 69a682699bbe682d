/*
 * Fades an AudioSource from its volume at Trigger time to fadeVolumeTo. When the fade ends, it
 * sets the exact target volume and destroys this component, so each instance fades only once.
 */
using UnityEngine;
using UnityScript;
using Boo;

[System.Serializable]
public class FadeAudioSource : MonoBehaviour {
	public AudioSource audiosrc;
	bool isFading;
	float lerp;
	public float fadeSpeed = 1.0f;
	private float volumeStart;
	public float fadeVolumeTo;
	void  Trigger (){
		isFading = true;
		if (audiosrc)
			volumeStart = audiosrc.volume;
	}
	void  Update (){
		if (isFading)
		{
			// With fadeSpeed 1, lerp reaches 1 after about one second. With a speed of 2, it takes
			// half a second.
			lerp += (Time.deltaTime * fadeSpeed);
			if (audiosrc)
				audiosrc.volume = Mathf.Lerp(volumeStart, fadeVolumeTo, lerp);
			if(lerp >= 1.0f)
			{
				if (audiosrc)
					audiosrc.volume = fadeVolumeTo;
				isFading = false;
				Object.Destroy(this);
			}
		}
	}
}
