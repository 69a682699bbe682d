/*
 * Base animator whose empty Open and Close hooks subclasses override.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LootContainerAnimator : MonoBehaviour
{
	public float OpenDelay;
	public AudioClip OnOpenSound;
	public AudioClip OnCloseSound;
	public virtual void Open()
	{
	}
	public virtual void Close()
	{
	}
}
