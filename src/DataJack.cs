/*
 * Registers itself with Game.GetMapFoo() from its constructor and stores a HackNode through Init.
 * It also destroys its screen's per-renderer material instance on teardown, except while the game
 * is quitting.
 */
using UnityEngine;



public class DataJack : MonoBehaviour {

	public bool isStaticStoryDataJack = false;
	
	public Light myLight;
	Material myMaterial;
	public Renderer myScreen;
	
	public HackNode myNode;
	bool locked = false;
	
	public DataJack() {
		if(Game.GetMapFoo())
			Game.GetMapFoo().RegisterComponent(this, "DataJack");
	}
	
	public virtual void Awake() {
		if(myScreen)
			myMaterial = myScreen.material;
	}
	
	public virtual void OnDestroy() {
		
		if(Game.IsQuitting)
			return;
		if(myMaterial != null)
			Object.DestroyImmediate(myMaterial);
	}
	public virtual void Init(HackNode n) { myNode = n; }
	
}
