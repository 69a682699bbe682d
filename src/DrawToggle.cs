/*
 * When a collider tagged PlayerTrapCollider enters, sets each non-null object in toggle active or
 * inactive according to turnTo.
 */
using UnityEngine;

[System.Serializable]
public class DrawToggle : MonoBehaviour {

	public GameObject[] toggle;
	public bool turnTo = true;

	public virtual void  OnTriggerEnter ( Collider other  ){
		if(other.gameObject.tag == "PlayerTrapCollider")
		{
			foreach(GameObject go in toggle)
				if(go)
					go.SetActive(turnTo);
		}
	}
}
