/*
 * When enabled with the player's Ironmode setting on, activates every object in enableThese,
 * deactivates every object in disableThese, then deactivates itself; otherwise it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IronmodeDisable : MonoBehaviour
{
	public List<GameObject> enableThese = new List<GameObject>();
	public List<GameObject> disableThese = new List<GameObject>();

	public virtual void OnEnable () 
	{
		PlayerInfo PI = Game.GetPlayerInfo();
		if(PI && PI.Settings != null && PI.Settings.Ironmode){
			foreach(GameObject g in enableThese){
				if(g){
					g.SetActive(true);
				}
			}
			foreach(GameObject g in disableThese){
				if(g){
					g.SetActive(false);
				}
			}
			gameObject.SetActive(false);
		}
	}
}
