using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Boo.Lang.Runtime;

[Serializable]
public class UIAbilityMenu_Tooltip : UIAbility
{
	public GameObject tooltipContent;
	public Vector2 mouse_Pos;
	public GameObject icon;
	public float yMin;
	public float offset_yPos;
	public float offset_xPos;
	public float offset_xNeg;
	public float flipThreshold;
	public GameObject addPointPrompt;
	public RectTransform tooltipRect;			// tooltip's rect transform
	public RectTransform canvasRectTrans;		// menu's (canvas)'s rect transform
	public float contentPadding;
	public float yBuffer;
	public RectTransform descTransform;
	public GameObject loc;						// pops up on this object's position
	public GameObject tooltipAnchorY;
	public GameObject contentBottomLoc;			// location of bottom of tooltip content
	public CanvasGroup canvasGroup;				// for fade

	public UIAbilityMenu_Tooltip()
	{
		yMin = 300;
		offset_yPos = 50;
		offset_xPos = 400;
		offset_xNeg = - 400;
		contentPadding = 10;
		yBuffer = 50;
	}
	public virtual void ShowTooltip()
	{
		// The tooltip stays invisible until HeightCheck has run a frame later, which hides the
		// jump while it repositions.
		if ( (bool)canvasGroup) canvasGroup.alpha = 0;
		tooltipContent.SetActive(true);
		Align();
	}

	public virtual void HideTooltip()
	{
		if ( (bool)canvasGroup) canvasGroup.alpha = 0;
		// move out of canvas
		int a = 10000;
		// Parking it at y 10000 puts it off the canvas even though the object stays active.
		this.transform.position = new Vector3(transform.position.x, a, transform.position.z); // out of the canvas
		tooltipContent.SetActive(false);
	}

	public virtual void ShowAddPointPrompt(bool show)
	{
		if ( (bool)addPointPrompt )
			addPointPrompt.SetActive(show);
	}

	public virtual void SetTooltipText(GameObject l)
	{
		// this goes to the backend ability and pulls text from there
		if ( (bool)_ability ) _ability.SetMenuText(this);
		// loc is kept for Align; a null loc makes the tooltip follow mouse_Pos instead.
		loc = l;
	}

	// aligns the menu
	public virtual void Align()
	{
		// minimal height!
		if (mouse_Pos.y <= yMin) mouse_Pos.y = yMin;

		// Unity's bool test counts a destroyed object as absent, so a removed anchor falls back to
		// the mouse.
		if ((bool)loc) // if there is a location
		{
			this.transform.position = new Vector3(loc.transform.position.x, transform.position.y, transform.position.z);
			this.transform.position = new Vector3(transform.position.x, loc.transform.position.y, transform.position.z);
		}
		else // basic if there is no hard loc assigned
		{
			this.transform.position = new Vector3(mouse_Pos.x, transform.position.y, transform.position.z);
			this.transform.position = new Vector3(transform.position.x, mouse_Pos.y, transform.position.z);
		}
		// The coroutine's work waits a frame, so it runs after the offsets below have been
		// applied.
		StartCoroutine(HeightCheck());
		this.transform.localPosition = new Vector3(this.transform.localPosition.x + offset_xPos, transform.localPosition.y, transform.localPosition.z);
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + offset_yPos, transform.localPosition.z);
		// Offsets add up, e.g. with the defaults x moves +400, and past flipThreshold another -400
		// makes 0, so the tooltip ends up to the left of the +400 spot.
		if(mouse_Pos.x > flipThreshold)
		{
			this.transform.localPosition = new Vector3(this.transform.localPosition.x + offset_xNeg, transform.localPosition.y, transform.localPosition.z); // flip to the left if the mouse x pos is past the threshold
		}
		// Local z is zeroed so the tooltip sits flat on the canvas plane.
		this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
	}


	public virtual IEnumerator HeightCheck()
	{
		//wait for tooltip content to activate
		yield return null;

		if ( (bool) tooltipAnchorY && (bool) contentBottomLoc)
		{
            // If the content bottom hangs more than yBuffer below the anchor, it is lifted by the
            // overhang plus yBuffer; for example bottom 100 and anchor 200 give diff -100, and the
            // tooltip rises 50.
            if(contentBottomLoc.transform.position.y + yBuffer < tooltipAnchorY.transform.position.y)
            {
                float diff = contentBottomLoc.transform.position.y - tooltipAnchorY.transform.position.y;
				this.transform.position = new Vector3(transform.position.x, transform.position.y - (diff + yBuffer), transform.position.z);
            }

			// Local z is zeroed here whether or not the tooltip moved.
			this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		}

		//fade tooltip back in
		if ( (bool)canvasGroup) canvasGroup.alpha = 1;
	}
}
