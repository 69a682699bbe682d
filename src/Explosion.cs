using UnityEngine;

/// <summary>
/// Holds settings only: Start and Update are empty, and this class never reads Force, Radius or
/// Sounds.
/// </summary>
[System.Serializable]
public class Explosion : MonoBehaviour {

    public int Force;
    public int Radius;


    public AudioClip[] Sounds;

 
	// Use this for initialization
	void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
