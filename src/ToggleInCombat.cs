/*
 * On SM_Init, sets this object's active state to flag.
 */
using UnityEngine;
using UnityScript;
using Boo;

[System.Serializable]
public class ToggleInCombat : MonoBehaviour {
	public bool flag = false;
	void  SM_Init (){
		gameObject.SetActive(flag);
	}
}
