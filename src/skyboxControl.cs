/*
 * Swaps the scene skybox to newSkybox on request and puts defaultSkybox back when this component
 * is disabled.
 */
using UnityEngine;
using UnityScript.Lang;
using System;


[Serializable]
public class skyboxControl : MonoBehaviour {

	public Material newSkybox;
	public Material defaultSkybox;

	public virtual void swapSkybox(){
		RenderSettings.skybox = this.newSkybox;
	}

	public virtual void OnDisable(){
		RenderSettings.skybox = this.defaultSkybox;
	}

	public virtual void Main(){
	}

}
