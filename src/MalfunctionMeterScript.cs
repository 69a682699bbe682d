/*
 * Shows the prototype passive's malfunction state: a percentage label, a fill ramp and one icon
 * per malfunction. SetErrorAmount stores a target in the range 0..100. Update moves displayAmount
 * one step per frame toward that target, rewrites the label and recolours it by thresholds. Open
 * and ForceClose play their animation states and refresh the icons from myMal.malfunctionCount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class MalfunctionMeterScript : MonoBehaviour
{
	/// <summary>
	/// The thresholds are percentages on the same 0..100 scale as displayAmount.
	/// </summary>
	public float lowThreshold = 15f;

	public Color lowColor = Color.white;

	public float medThreshold = 30f;

	public Color medColor = Color.yellow;

	public float highThreshold = 50f;

	public Color highColor = Color.red;

	public Color criticalColor = Color.red;

	public PASSIVE_Prototype myMal;

	public Animator anim;

	public CanvasRenderer canvasRenderer;

	public Text myLabel;

	public Image ramp;

	public int displayAmount;

	public int errorAmount;

	public GameObject[] malIcons;

	public GameObject myTooltip;

	public virtual void ShowTooltip()
	{
		if ((bool)myTooltip)
		{
			myTooltip.SetActive(value: true);
		}
	}

	public virtual void HideTooltip()
	{
		if ((bool)myTooltip)
		{
			myTooltip.SetActive(value: false);
		}
	}

	public virtual void Awake()
	{
		// The meter stays hidden until Init binds a passive.
		canvasRenderer.SetAlpha(0f);
		myLabel.gameObject.SetActive(value: false);
	}

	public virtual void Init(PASSIVE_Prototype script)
	{
		myMal = script;
		myLabel.text = "0";
		canvasRenderer.SetAlpha(1f);
		myLabel.gameObject.SetActive(value: true);
		ForceClose();
	}

	public virtual void UpdateMalfunctions()
	{
		// Every icon is hidden first, so a lower count turns off the icons above it.
		foreach (GameObject gameObject in malIcons)
		{
			if ((bool)gameObject)
			{
				gameObject.SetActive(value: false);
			}
		}
		if ((bool)myMal)
		{
			// Turns on icons 0 to malfunctionCount-1, so malIcons needs at least that many
			// entries.
			for (int j = 0; j < myMal.malfunctionCount; j++)
			{
				if ((bool)malIcons[j])
				{
					malIcons[j].SetActive(value: true);
				}
			}
		}
	}

	public virtual void Open()
	{
		anim.Play("UI_Mal_On");
		UpdateMalfunctions();
	}

	public virtual void Close()
	{
		ForceClose();
	}

	public virtual void ForceClose()
	{
		UpdateMalfunctions();
		HideTooltip();
		anim.Play("UI_Mal_Off");
	}

	/// <summary>
	/// Clamps to 0..100. For example, -5 becomes 0 and 130 becomes 100.
	/// </summary>
	public virtual void SetErrorAmount(int amo)
	{
		if (amo < 0)
		{
			amo = 0;
		}
		if (amo > 100)
		{
			amo = 100;
		}
		errorAmount = amo;
	}

	public virtual void Update()
	{
		// Moves one whole percent per frame, so a jump from 0 to 50 takes 50 frames to show.
		if (displayAmount < errorAmount)
		{
			displayAmount++;
		}
		if (displayAmount > errorAmount)
		{
			displayAmount--;
		}
		// While the label holds the literal "ERR0R" (set through SetLabelText), the percentage is
		// not written over it.
		if (myLabel.text != "ERR0R")
		{
			myLabel.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(displayAmount, "%").ToString();
		}
		SetLabelColor(displayAmount);
		// At zero the ramp fill is not touched and keeps its last value.
		if (displayAmount > 0)
		{
			ramp.fillAmount = displayAmount / 100f;
		}
	}

	public virtual void SetLabelText(string @string)
	{
		myLabel.text = @string;
	}

	/// <summary>
	/// Below 1 the colour is white. Below lowThreshold it blends low to med by amo/lowThreshold (10
	/// gives t 0.67). Between low and med it blends med to high by amo/medThreshold, so it starts
	/// at t 0.5 at 15. From medThreshold up it blends high to critical by amo/100 (60 gives t 0.6).
	/// </summary>
	private void SetLabelColor(float amo)
	{
		if (!(amo < 1f))
		{
			if (!(amo >= lowThreshold))
			{
				myLabel.color = Color.Lerp(lowColor, medColor, amo / lowThreshold);
			}
			if (!(amo < lowThreshold) && !(amo >= medThreshold))
			{
				myLabel.color = Color.Lerp(medColor, highColor, amo / medThreshold);
			}
			if (!(amo < medThreshold))
			{
				myLabel.color = Color.Lerp(highColor, criticalColor, amo / 100f);
			}
		}
		else
		{
			myLabel.color = Color.white;
		}
	}
}
