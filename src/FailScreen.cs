/*
 * Runs the return to the title screen after a failure. ReturnToTitleScreen runs once, stops the
 * auto typer, clears and hides the fail text, plays the Fade animation, then starts DelayReturn.
 * DelayReturn waits a frame, shows the loading object and calls Game.ReturnToTitle. GetInstance
 * finds the scene's FailScreen on first use and caches it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class FailScreen : MonoBehaviour 
{
	[System.NonSerialized]
	private static FailScreen _instance;
	bool returned = false;
	
	public Animator anim;
	public GameObject loading;
	public GameObject failtext;
	public Text t;
	public AutoTyper autotype;

	public virtual void ReturnToTitleScreen()
	{
		FailScreen instance = this;
		
		// The returned flag makes repeated calls do nothing, so the fade and the return start only
		// once.
		if(returned)
			return;
		
		if(autotype)
			autotype.Stop();
		if(t)
			t.text = string.Empty;
		if(failtext)
			failtext.SetActive(false);
		
		returned = true;
		anim.Play("Fade");

		instance.StartCoroutine(instance.DelayReturn());
	}

	IEnumerator DelayReturn ()
	{
		// Waits one frame, so the loading object appears and the return starts in a later frame
		// than the fade.
		yield return null;
		
		if(autotype)
			autotype.gameObject.SetActive(false);
		if(loading)
			loading.SetActive(true);
		
		Game.ReturnToTitle(null);
	}
	
	public static FailScreen GetInstance () 
	{
		if(_instance == null)
		{
			_instance = FindObjectOfType (typeof(FailScreen)) as FailScreen;
			// Logs an error and returns null when the scene has no FailScreen; the search runs
			// again on the next call.
			if(_instance == null)
				Debug.LogError("FailScreen.GetInstance(): No FailScreen component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		
		return _instance;
	}
}
