/*
 * Opens a chest by setting its Animator's "isOpen" flag once the player's current nav node is
 * within 151 units and no collider on the roomLayerRay layers lies between chest and player. Init
 * must run before InteractionCheck, since it supplies both the player and the Animator.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LootChest : MonoBehaviour
{
	public virtual void DoOpen()
	{
		anim.SetBool("isOpen", true);
	}

	public virtual void DoInteraction()
	{
		DoOpen();
	}

	public virtual void InteractionCheck(PlayerMain player){
		float dist = Vector3.Distance(transform.position, PlayerControl.GetCurrentNavNode().transform.position);
		
		if(dist <= 151)
		{
			if(!Physics.Linecast(transform.position, PlayerScript.transform.position, roomLayerRay.value))
			{			
				DoInteraction();
			}
		}
	}

	private NavNode node;

	public virtual void SetNavNode(NavNode navNode)
	{
		node = navNode;
	}

	public virtual NavNode GetNavNode()
	{
		return node;
	}

	private PlayerControl PlayerScript;

	public virtual void Init(PlayerControl player)
	{
		PlayerScript = player;
		anim = (Animator)GetComponentInChildren(typeof(Animator));
	}

	public virtual void Main()
	{
	}

	private Animator anim;

	public LayerMask roomLayerRay;

	public LootChest()
	{
		// A mask of -1 sets every bit, so by default the line check is blocked by colliders on any
		// layer.
		roomLayerRay = -1;
	}
}
