using UnityEngine;

[System.Serializable]
public class AnimationUV2 : MonoBehaviour {

	public float speed = 0.5f;
	public Material mat;
	
	// Use this for initialization
	void Start () {
		mat = GetComponent<Renderer>().material;//Create new material so we don't alter the one we are referencing to!! (referencing the one we instantiated from the prefab)
	}
	
	// Update is called once per frame
	void Update () {
		if(mat)
		{
			mat.mainTextureOffset = new Vector2(mat.mainTextureOffset.x + speed * Time.deltaTime, mat.mainTextureOffset.y);
	
			// Wraps the x offset to stay within 0..1 in either direction. With a negative speed it
			// jumps from 0 back to 1.
			if(mat.mainTextureOffset.x > 1)
				mat.mainTextureOffset = new Vector2(0, mat.mainTextureOffset.y);

			if(mat.mainTextureOffset.x < 0)
				mat.mainTextureOffset = new Vector2(1, mat.mainTextureOffset.y);
		}
	}
	
	void OnDestroy () { 
		// Skipped while quitting. Otherwise the per-object copy made by .material is destroyed
		// along with this object.
		if(Game.IsQuitting) return;

		if(mat)
			DestroyImmediate (mat);
	} 

}
