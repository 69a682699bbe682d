/*
 * On Start, gives each renderer on this object and its children an instanced material whose
 * "_Color" is set to targetColor, since Unity's Renderer.material returns a per-renderer copy.
 */
using UnityEngine;

[System.Serializable]
public class ChildColorPicker : MonoBehaviour {

	public Color targetColor;
	private Transform trans;
	private Material myMaterial;





	public virtual void Start() {
		ColorChildren();
}

	// Update is called once per frame
	public virtual void Update () {


	}

	public virtual void ColorChildren(){
		Component[] children;
		children = GetComponentsInChildren(typeof(Transform));
		if (children.Length > 0){
			foreach (Component c in children){
				Renderer childRenderer = c.gameObject.GetComponent<Renderer>();
				if (childRenderer != null){
					myMaterial = c.gameObject.GetComponent<Renderer>().material;
					myMaterial.SetColor ("_Color", targetColor);
				}
			}
		}
	}
}
