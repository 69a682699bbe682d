using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class HubLauncher : MonoBehaviour 
{
	public bool switchToHub = true;

	// Use this for initialization
	public virtual void Start () 
	{
		// Clears the flag before loading so Update does not load the hub a second time.
		if(switchToHub){
			switchToHub = false;
			LoadHub();
		}
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		// Setting switchToHub later loads the hub on the next frame.
		if(switchToHub){
			switchToHub = false;
			LoadHub();
		}
	}
	
	void LoadHub(){
		SceneManager.LoadScene("StarCrawlers_Hub");
	}
}
