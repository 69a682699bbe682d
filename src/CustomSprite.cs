/*
 * Fills an Image with the current mission's faction CEO picture, falling back to the faction logo
 * or a fixed sprite. Start launches CheckImage, which waits one frame, takes the Image from this
 * object if none is assigned, and stops if there is no Image or mission. Only ImageTo.CEO_Image
 * does anything; the target faction is used if set, otherwise the assigning faction.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object=UnityEngine.Object;

[Serializable]
public class CustomSprite : MonoBehaviour
{
	public Image image;
	public ImageTo SetImageTo = ImageTo.None;

	public Sprite fallbackSprite;
	public bool fallbackSpriteIsFactionLogo = true;
	
	public GameObject[] fallbackTurnOff;

	private Mission mission;

	public virtual void Start ()
	{
		StartCoroutine(CheckImage());
	}
	
	IEnumerator CheckImage()
	{
		// Delays the lookup by one frame after Start.
		yield return null;
		
		if (!image)
			image = gameObject.GetComponent<Image>();
		
		if (!image)
			yield break;
		
		mission = Game.GetMission();
		if (!mission)
			yield break;
		
		Map m = Game.GetMap();

		if (image)
		{
			switch (SetImageTo)
			{
				case ImageTo.CEO_Image:
					if (mission.TargetFaction)
					{
						if (!mission.TargetFaction.CEO_pic)
						{
							if (mission.TargetFaction.Logo)
							{
								SetImage(mission.TargetFaction.Logo);
								// A logo is shown at half the current scale and the
								// fallbackTurnOff objects are hidden.
								image.transform.localScale *= .5f;
								foreach (GameObject go in fallbackTurnOff)
									if (go)
										go.SetActive(false);
							}
							else
								SetImage(fallbackSprite);
						}
						else
							SetImage(mission.TargetFaction.CEO_pic);
					}
						
					else if (mission.AssigningFaction)
					{
						if (!mission.AssigningFaction.CEO_pic)
						{
							if (mission.AssigningFaction.Logo)
							{
								SetImage(mission.AssigningFaction.Logo);
								image.transform.localScale *= .5f;
								foreach (GameObject go in fallbackTurnOff)
									if (go)
										go.SetActive(false);
							}
							else
								SetImage(fallbackSprite);
						}
						else
							SetImage(mission.AssigningFaction.CEO_pic);
					}
	
						
					
					break;
			}
		}
	}

	private void SetImage(Sprite s)
	{
		image.sprite = s;
	}

	public virtual void Main ()
	{
		
	}
}
