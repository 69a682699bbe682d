/*
 * Makes an on-screen key that records itself into the scene's ChromaEffectControl and takes the
 * control's current color, returning to black on Reset.
 */
using UnityEngine;
using Corale.Colore.Razer.Keyboard;
using UnityEngine.UI;

[System.Serializable]
public class ChromaVirtualKey : MonoBehaviour {
	
	public KeyCode key = KeyCode.None;
	public Key razerKey = Key.Invalid;
	private ChromaEffectControl control;
	private Image image;
	
	public void Start () {
		
		control = ChromaEffectControl.GetInstance();
		image = this.gameObject.GetComponent<Image>();
		Reset();
	}
		
	public void RecordNewEntry() {
		if (control) {
			if (key != KeyCode.None) {
				control.RecordNewEntry(key);
			}
			// If both key fields are set, one press records two items.
			if (razerKey != Key.Invalid) {
				control.RecordNewEntry(razerKey);
			}
			
			if (image) {
				image.color = control.color;	
			}
			
			
		}
	}
	
	public void Reset() {
		if (image) {
			image.color = Color.black;	
		}
		
	}
}
