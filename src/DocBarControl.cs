/*
 * Holds the doc bar background image and swaps its sprite when both sprite and image exist;
 * GetInstance finds the scene instance and caches it once found.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DocBarControl : MonoBehaviour {
	[System.NonSerialized]
	private static DocBarControl _instance;
	public Image bgImage;

	public virtual void  SetBgSprite ( Sprite s  ){
		if(s && bgImage)
			bgImage.sprite = s;
	}

	public static DocBarControl GetInstance (){
		if (_instance == null) 
			_instance = FindObjectOfType(typeof(DocBarControl)) as DocBarControl;
		
		return _instance;
	}

}
