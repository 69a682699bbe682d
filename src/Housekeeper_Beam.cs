/*
 * A beam that points at one of several target transforms and passes its color to what it hits.
 * Source beams (not prisms) move to their next target when the player interacts, notify the
 * controller, and mark the target they reach as a primary target. Prisms collect the color names
 * of incoming beams, mix them into one color, and forward the result to their own target. Links go
 * through SendMessage calls to SM_AddBeam and SM_RemoveBeam on the target's object, so a target
 * without this component ignores them. Init must run before a beam turns or lights up; Update
 * animates each turn and completes the link on arrival.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Housekeeper_Beam : MonoBehaviour
{
	public HousekeeperControl house; //Reference to the rest of the housekeeper
	/// <summary>
	/// Update forces the light intensity to 0 until Init makes the beam live.
	/// </summary>
	private bool isLive;
	public Color myColor;
	public string colorName = "white";
	public bool isPrism;
	public List<Housekeeper_Beam> incoming = new List<Housekeeper_Beam>();
	/// <summary>
	/// Color names this beam carries: a source beam's own colorName, or the names a prism gathers
	/// from its incoming beams.
	/// </summary>
	public List<string> iColors = new List<string>();
	public float lookSpeed = 1;
	private Vector3 myLookPosition;
	private Vector3 currentPosition;
	private Vector3 targetPosition;
	public Transform myTarget;
	public Transform[] myTargets;
	public bool isUpdating;
	private bool isPrismUpdating;
	/// <summary>
	/// Turn progress from 0 to 1 toward targetPosition, advanced in Update at lookSpeed per second.
	/// </summary>
	private float derp = 0;
	public int index = 0;
	public ParticleSystem myEyeParticle;
	public ParticleSystem myHoverParticle;
	public Light myLight;
	public GameObject myBeam;
	public GameObject myBeam_01;
	public GameObject myBeam_02;
	private Material myBeamMat_01;
	private Material myBeamMat_02;
	public Color mixColor_Red;
	public Color mixColor_Blue;
	public Color mixColor_Yellow;
	public Color mixColor_Green;
	public Color mixColor_Violet;
	public Color mixColor_Orange;
	public Color mixColor_Black;
	public bool isPrimaryTarget;
	public bool isTargetUnit;
	
	//Position
	public float yPos = 0;
	
	
	//Component
	private SineWaveBounce mySineWave;
	public void  Awake (){
		mySineWave = gameObject.GetComponent<SineWaveBounce>();
		if (mySineWave) mySineWave.enabled = false;
	}
	
	/// <summary>
	/// The look point starts at myTargets[index]. Source beams then begin a turn toward the next
	/// free target; for example, index 0 with three targets moves to 1. The beam is scaled along x
	/// to its distance from the look point.
	/// </summary>
	public void  Init (){
		isLive = true;
		//Get input color
		if (colorName != string.Empty) iColors.Add (colorName);
		//Set myLookPosition & current position
		myLookPosition = myTargets[index].position;
		currentPosition = myLookPosition;
		//If this is not a prism, move to the next position immeediately
		if (!isPrism)
		{
			// Offsets the increment at the start of NextTarget, so the search begins at the
			// current index.
			index--;
			NextTarget();
		}
		
		//Set beam to proper yPos
		var _yPos = yPos;
		var _pos = gameObject.transform.localPosition;
		_pos.y = _yPos;
		gameObject.transform.localPosition = _pos;
		
		//Set Beam Length
		float dist = Vector3.Distance(gameObject.transform.position, myLookPosition);
		var _scale = myBeam.transform.localScale;
		_scale.x = dist;
		myBeam.transform.localScale = _scale;
		
		if (mySineWave) mySineWave.enabled = true;
	}
	
	/// <summary>
	/// Shrinks the beam to zero length and clears index and the live flag; links to targets are
	/// left as they are.
	/// </summary>
	public void  Reset (){
		isLive = false;
		index = 0;
		var _scale = myBeam.transform.localScale;
		_scale.x = 0;
		myBeam.transform.localScale = _scale;
	}
	
	/// <summary>
	/// Ignored while a turn is in progress.
	/// </summary>
	public void  OnInteractWithProp (){
		if (isUpdating) return;
		NextTarget();
		if (house) house.Action();
	}
	
	public void  SM_AddBeam ( Housekeeper_Beam b  ){
		incoming.Add (b);
		if (isPrism) DoPrismUpdate();
	}
	
	public void SolutionLock()
	{
		//Kill off any interactive things
		ContextualCursor _contextCursor = gameObject.GetComponent<ContextualCursor>();
		if (_contextCursor) Destroy (_contextCursor);
		InteractiveProp _prop = gameObject.GetComponent<InteractiveProp>();
		if (_prop) Destroy (_prop);
	}
	
	/// <summary>
	/// Removes only one copy of the color name, but a prism rebuilds iColors from its remaining
	/// incoming beams anyway.
	/// </summary>
	public void  SM_RemoveBeam ( Housekeeper_Beam b  ){
		if (incoming.Contains(b))
		{
			incoming.Remove (b);
			if (iColors.Contains (b.colorName)) iColors.Remove (b.colorName);
			if (isPrism) DoPrismUpdate();
		}
	}
	
	/// <summary>
	/// The flag blocks re-entry when the remove and add messages sent to myTarget lead back to this
	/// beam through a loop of beams.
	/// </summary>
	private void  DoPrismUpdate (){
		if (isPrismUpdating) return;
		isPrismUpdating = true;
		// Detaches from the target before recoloring and reattaches afterwards, so the target
		// re-mixes with the new color.
		myTarget.gameObject.SendMessage ("SM_RemoveBeam", this, SendMessageOptions.DontRequireReceiver);
		if (isPrism)
		{
			myColor = new Color (1,1,1,1);
			iColors = new List<string>();
			foreach (Housekeeper_Beam m in incoming){
				if (m && (m.iColors.Count > 0))
				{
					foreach (string c in m.iColors)
					{
						if (c != string.Empty)
						{
							iColors.Add (c);
						}
					}
				}
			}
			
			// Later checks override earlier ones. Red and blue gives violet, red and yellow gives
			// orange, and all three give black. Green needs blue and yellow without red, and only
			// that case reports to the controller, and only for a target unit.
			if (iColors.Contains ("red")) myColor = mixColor_Red;
			if (iColors.Contains ("yellow")) myColor = mixColor_Yellow;
			if (iColors.Contains ("blue")) myColor = mixColor_Blue;
			if (iColors.Contains ("blue") && iColors.Contains ("yellow") && !iColors.Contains ("red"))
			{
				myColor = mixColor_Green;
				if (isTargetUnit && house) house.SolutionCheck();
			}
			if (iColors.Contains ("red") && iColors.Contains ("blue")) myColor = mixColor_Violet;
			if (iColors.Contains ("red") && iColors.Contains ("yellow")) myColor = mixColor_Orange;
			if (iColors.Contains ("red") && iColors.Contains ("yellow") && iColors.Contains ("blue")) myColor = mixColor_Black;
		}
		myTarget.gameObject.SendMessage ("SM_AddBeam", this, SendMessageOptions.DontRequireReceiver);
		isPrismUpdating = false;
		//Change beam color
		if (!myBeamMat_01) myBeamMat_01 = myBeam_01.GetComponent<Renderer>().material;
		if (!myBeamMat_02) myBeamMat_02 = myBeam_02.GetComponent<Renderer>().material;
		myLight.color = myColor;
		myEyeParticle.startColor = myColor;
		myHoverParticle.startColor = myColor;
		myBeamMat_01.SetColor ("_TintColor", myColor);
		myBeamMat_02.SetColor ("_TintColor", myColor);
	}
	
	public void  Update (){
		if (!isLive)
		{
			myLight.intensity = 0;
		}
		else
		{
		if (isUpdating)
		{
			myLight.intensity = 2;
			derp += Time.deltaTime * lookSpeed;
			myLookPosition = Vector3.Lerp (currentPosition, targetPosition, derp);
			// On arrival the beam snaps to the target, links to it, marks it as primary if this is
			// a source beam, and re-mixes.
			if (derp >= 1) 
			{
				myLookPosition = targetPosition;
				currentPosition = targetPosition;
				myTarget.gameObject.SendMessage ("SM_AddBeam", this, SendMessageOptions.DontRequireReceiver);
				if (!isPrism) myTarget.gameObject.SendMessage ("PrimaryTarget", this, SendMessageOptions.DontRequireReceiver);
				isUpdating = false;
				DoPrismUpdate();
			}
			
			//Set Beam Length
			float dist = Vector3.Distance(gameObject.transform.position, targetPosition);
			var _scale = myBeam.transform.localScale;
			_scale.x = dist;
			myBeam.transform.localScale = _scale;
			//Revise look at vector
			gameObject.transform.LookAt (myLookPosition);
		}
		else
		{
			gameObject.transform.LookAt (myTarget.transform.position);
		}
		}
	}
	
	/// <summary>
	/// Wraps index to 0 past the last target, and detaches from the old target before switching to
	/// the new one.
	/// </summary>
	private void NextTarget()
	{
		index++;
		if (index >= myTargets.Length) index = 0;
		if (!isPrism)
		{
			// A target already held by another non-prism beam is skipped, so two source beams
			// never share a primary target. The beam's own current target is not skipped, so it
			// stays put when every other target is taken.
			var _primaryTarget = myTargets[index].gameObject.GetComponent<Housekeeper_Beam>();
			
			if (_primaryTarget && (_primaryTarget.isPrimaryTarget == true) && (myTargets[index] != myTarget))
			{
				NextTarget();
				return;
			}
		}
		myTarget.gameObject.SendMessage ("SM_RemoveBeam", this, SendMessageOptions.DontRequireReceiver);
		if (!isPrism) myTarget.gameObject.SendMessage ("RemovePrimaryTarget", this, SendMessageOptions.DontRequireReceiver);
		myTarget = myTargets[index];
		targetPosition = myTargets[index].transform.position;
		isUpdating = true;
		derp = 0;
	}
	public void  PrimaryTarget ( Housekeeper_Beam t  ){
		isPrimaryTarget = true;
	}
	public void  RemovePrimaryTarget ( Housekeeper_Beam t  ){
		isPrimaryTarget = false;
	}
}
