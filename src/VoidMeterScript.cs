/*
 * Animated meter for a void-energy passive. Init sets the display to the current energy and closes
 * the meter, UpdateEnergy sets a target, and Update steps the shown value toward that target each
 * frame, updating the label and fill. Every frame, the label colour, particle colour, emission
 * rate and shard speed are also blended from the energy ratio. Open and Close play the on and off
 * animations and toggle the particle objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class VoidMeterScript : MonoBehaviour{
	public PASSIVE_VoidEnergy myVoidEnergy;
	public Animator anim;
	public CanvasRenderer canvasRenderer;
	public Text myLabel;
	public Image myFillImage;

	/// <summary>
	/// A float shown value that chases the integer target; the label shows it rounded.
	/// </summary>
	public float voidEnergy_display;
	public int voidEnergy_target;
	public bool updateEnergy;
	/// <summary>
	/// A per-frame step that is not scaled by time: rising moves 2x this and falling 4x, e.g. 0.1
	/// and 0.2 per frame at the default 0.05.
	/// </summary>
	public float updateSpeed = 0.05f;
	public bool markForRemove;

	public Color lowColor = Color.white;
	public Color medColor = Color.yellow;
	public Color highColor = Color.red;
	public Color criticalColor = Color.red;

	public ParticleSystem myParticle_shards;
	public ParticleSystem myParticle_rings;
	public float shardSpeedMax = 2;

	public GameObject myTooltip;

	public virtual void ShowTooltip(){
		if(myTooltip){
			myTooltip.SetActive(true);
		}
	}
	public virtual void HideTooltip(){
		if(myTooltip){
			myTooltip.SetActive(false);
		}
	}

	public virtual void Start(){
		myLabel.color = lowColor;
		// The meter starts invisible and empty until Init supplies an energy source.
		canvasRenderer.SetAlpha(0);
		myLabel.gameObject.SetActive(false);
		myFillImage.fillAmount = 0;
	}

	/// <summary>
	/// Later checks overwrite earlier ones, so the top 15% band beats the at-or-above-max case.
	/// E.g. with max 100: 40 lerps low to med at 0.4, 90 lerps high to critical at 0.9, and 120
	/// lerps high to critical at 1.2, which Color.Lerp clamps to critical.
	/// </summary>
	void UpdateLabelColor(){
		if(myVoidEnergy){
			if(voidEnergy_display < myVoidEnergy.voidEnergyMax){
				myLabel.color = Color.Lerp(lowColor , medColor , voidEnergy_display / myVoidEnergy.voidEnergyMax );
			}
			if(voidEnergy_display >= myVoidEnergy.voidEnergyMax){
				myLabel.color = Color.Lerp(medColor , highColor , voidEnergy_display / myVoidEnergy.voidEnergyMax );
			}
			if(voidEnergy_display >= myVoidEnergy.voidEnergyMax - (myVoidEnergy.voidEnergyMax*0.15f) ){
				myLabel.color = Color.Lerp(highColor , criticalColor , voidEnergy_display / myVoidEnergy.voidEnergyMax );
			}
			if(myParticle_rings){
				myParticle_rings.startColor = Color.Lerp(lowColor , criticalColor , voidEnergy_display / myVoidEnergy.voidEnergyMax );
				// Mathf.Lerp clamps, so emission stays between 1 and 50 even above max energy.
				myParticle_rings.emissionRate = Mathf.Lerp(1 , 50 , voidEnergy_display / myVoidEnergy.voidEnergyMax );
			}
			if(myParticle_shards){
				myParticle_shards.startColor = Color.Lerp(lowColor , criticalColor , voidEnergy_display / myVoidEnergy.voidEnergyMax );
				myParticle_shards.emissionRate = Mathf.Lerp(1 , 50 , voidEnergy_display / myVoidEnergy.voidEnergyMax );
				myParticle_shards.startSpeed = Mathf.Lerp(1 , shardSpeedMax , voidEnergy_display / myVoidEnergy.voidEnergyMax );
			}
		}
	}

	public virtual void Update(){
		UpdateLabelColor();
		if(updateEnergy){
			// Each direction snaps to the target once it would pass it, and updating then stops
			// until UpdateEnergy is called again.
			if(voidEnergy_display < voidEnergy_target){
				voidEnergy_display += updateSpeed*2;
				if(voidEnergy_display >= voidEnergy_target){
					voidEnergy_display = voidEnergy_target;
					updateEnergy = false;
				}
			}
			if(voidEnergy_display > voidEnergy_target){
				voidEnergy_display -= updateSpeed*4;
				if(voidEnergy_display <= voidEnergy_target){
					voidEnergy_display = voidEnergy_target;
					updateEnergy = false;
				}
			}
			myLabel.text = Mathf.Round(voidEnergy_display).ToString();
			myFillImage.fillAmount = voidEnergy_display / myVoidEnergy.voidEnergyMax;
		}
	}

	public virtual void Init(PASSIVE_VoidEnergy script){
		myVoidEnergy = script;
		myLabel.text = myVoidEnergy.voidEnergy.ToString();
		voidEnergy_display = myVoidEnergy.voidEnergy;
		voidEnergy_target = myVoidEnergy.voidEnergy;
		myFillImage.fillAmount = voidEnergy_display / myVoidEnergy.voidEnergyMax;
		canvasRenderer.SetAlpha(1);
		myLabel.gameObject.SetActive(true);

		if(myParticle_shards){
			myParticle_shards.gameObject.SetActive(false);
		}
		if(myParticle_rings){
			myParticle_rings.gameObject.SetActive(false);
		}

		// Init leaves the meter closed; Open must be called to show the meter and its particles.
		ForceClose();
	}
	public virtual void UpdateEnergy(int energy){
		voidEnergy_target = energy;
		updateEnergy = true;
	}
	public virtual void Open(){
		anim.Play("VoidMeter_On");
		if(myParticle_shards){
			myParticle_shards.gameObject.SetActive(true);
		}
		if(myParticle_rings){
			myParticle_rings.gameObject.SetActive(true);
		}
	}
	public virtual void Close(){
		ForceClose();
	}
	public virtual void ForceClose(){
		HideTooltip();
		
		if(myParticle_shards){
			myParticle_shards.gameObject.SetActive(false);
		}
		if(myParticle_rings){
			myParticle_rings.gameObject.SetActive(false);
		}

		anim.Play("VoidMeter_Off");
	}
}
