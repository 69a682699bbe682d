/*
 * Starts or stops emission on the cloud and dirt particle systems. Either system may be left
 * unassigned, and it is then skipped.
 */
using UnityEngine;
using UnityScript;
using Boo;

[System.Serializable]
public class MiteDirtController : MonoBehaviour {
	public ParticleSystem myClouds;
	public ParticleSystem myDirt;
	void  SM_DirtEffect_TurnOff (){
		if(myClouds)
			myClouds.enableEmission = false;
		if(myDirt)
			myDirt.enableEmission = false;
	}
	void  SM_DirtEffect_TurnOn (){
		if(myClouds)
			myClouds.enableEmission = true;
		if(myDirt)
			myDirt.enableEmission = true;
	}
}
