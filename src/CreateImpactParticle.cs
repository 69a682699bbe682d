/*
 * When SM_Activate is called, spawns the chosen particle here, unrotated, under the combat battle
 * box.
 */
using System;
using UnityEngine;

[Serializable]
public class CreateImpactParticle : MonoBehaviour {
	public GameObject particleToCreate;
	public void SM_Activate ()
	{
		GameObject particle = Instantiate (particleToCreate, gameObject.transform.position, Quaternion.identity); 
		particle.transform.SetParent (CombatManager.GetInstance ().BattleBox.transform);
	}
	public void Main () {}
}
