/*
 * DoParticle maps one of eight class names to its particle prefab. It parents the copy under
 * obelisk at local position (0, 8.8, 0) and unit scale. SM_TakeTurn sets tookTurn and runs
 * reference.ArtifactActivated as a coroutine. SM_Died reports ArtifactDestroyed only when no turn
 * was taken, so activation and destruction are not both reported.
 */
using System;
using UnityEngine;

[Serializable]
public class NPCA_Smuggler_Artifact : MonoBehaviour
{
	public Ability_BagOfWonders reference;
	private bool tookTurn;
	
	public GameObject obelisk;
	
	public GameObject p_yellow;
	public GameObject p_red;
	public GameObject p_blue;
	public GameObject p_force;
	public GameObject p_void;
	public GameObject p_green;
	public GameObject p_orange;
	public GameObject p_shadow;
	
	public void DoParticle (string s)
	{
		GameObject _go = null;
		switch (s)
		{
			case "Engineer":
				_go = Instantiate (p_yellow);
				break;
			case "Soldier":
				_go = Instantiate (p_red);
				break;
			case "Prototype":
				_go = Instantiate (p_blue);
				break;
			case "ForcePsyker":
				_go = Instantiate (p_force);
				break;
			case "VoidPsyker":
				_go = Instantiate (p_void);
				break;
			case "Hacker":
				_go = Instantiate (p_green);
				break;
			case "Smuggler":
				_go = Instantiate (p_orange);
				break;
			case "Cyberninja":
				_go = Instantiate (p_shadow);
				break;
		}
		
		// Parenting keeps the prefab's offset from being applied; position is reset below relative
		// to the obelisk.
		_go.transform.parent = obelisk.transform;
		Vector3 _pos = _go.transform.localPosition;
		_pos.x = 0;
		_pos.y = 8.8f;
		_pos.z = 0;
		_go.transform.localPosition = _pos;
		_go.transform.localScale = Vector3.one;
	}
	
	public void SM_Died ()
	{
		if (tookTurn) return;
		if (reference) reference.ArtifactDestroyed();
	}
	
	public void SM_TakeTurn ()
	{
		if (reference)
		{
			tookTurn = true;
			StartCoroutine (reference.ArtifactActivated());
		}
	}
}
