/*
 * Handles one dial button. It parses a signed step, clamps its own level to 1..4, drives the
 * animator and the light, and forwards the raw step to the shared PuzzleListener before starting
 * its Check.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleListener_A : MonoBehaviour
{
	public int level = 1;
	public Animator anim;
	public string id;
	
	public Light myLight;
	public Color cold;
	public Color stable;
	public Color hot;
	
	public PuzzleListener listener;
	
	public void  SM_AdjustLevel (string a)
	{
		// int.Parse throws on a non-numeric string. The unclamped amount is forwarded, and the
		// listener clamps its own copy.
		int amount = int.Parse(a);
		level += amount;
		level = Mathf.Clamp(level, 1, 4);
		
		if (anim)
		{
			anim.SetInteger ("Level", level);
		}
		
		if (listener)
		{
			listener.AdjustLevel (id, amount);
			StartCoroutine (listener.Check ());
		}
		
		if (myLight)
		{
			switch (level)
			{
				// Levels 1 and 2 share the cold colour.
				case 1:
					myLight.color = cold;
				break;
				
				case 2:
					myLight.color = cold;
				break;
				
				case 3:
					myLight.color = stable;
				break;
				
				case 4:
					myLight.color = hot;
				break;
			}
		}
	}
}
