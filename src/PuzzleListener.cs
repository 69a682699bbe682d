/*
 * Holds the state of a four-dial puzzle. Each dial, B to E, stays within 1..4 and is changed
 * through AdjustLevel, which recolours that dial's light and plays a no-match sound at 4.
 * PuzzleListener_A starts Check after each adjustment; Check sets the steam rate, plays a sound,
 * waits half a second and solves the puzzle if every dial is at 3. Cracked runs once: it plays the
 * solved sound, completes the objective, unlocks the lock, recolours the lights, and strips the
 * button components and the flush object.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PuzzleListener : MonoBehaviour
{
	/// <summary>
	/// Dial levels run from 1 to 4, and 3 is the solved value for each.
	/// </summary>
	public int B = 1;
	public Light Blight;
	
	public int C = 1;
	public Light Clight;
	
	public int D = 1;
	public Light Dlight;
	
	public int E = 1;
	public Light Elight;
	
	public OnMouseDownSendMessage[] buttons;
	
	bool cracked = false;
	
	public ParticleSystem steam;
	public NavNode_DoorLock locker;
	
	public Color solvedColor = Color.green;
	public Color freezingColor = Color.white;
	public Color coldColor = Color.white;
	public Color hotColor = Color.white;
	
	public Light[] lights;
	public Light flushLight;
	public OnMouseDownSendMessage flush;
	
	/// <summary>
	/// Fetched in Start and again in Reset if missing; every sound call checks it first.
	/// </summary>
	MusicPlayer mp;
	
	public string @event = "event:/env/mission/02/cata_adjust";
	public string FMOD_NoMatch = "event:/env/mission/02/cata_invalid";
	public string FMOD_Flush = "event:/env/mission/02/cata_flush";
	public string FMOD_Solved = string.Empty;

	
	public void  Start ()
	{
		mp = MusicPlayer.GetInstance();
		Reset ();
	}
	
	public void SM_Flush ()
	{
		if (mp)
		{
			mp.PlayAmbientEffect (FMOD_Flush, this.gameObject);
		}
	}
	
	/// <summary>
	/// Puts all dials back to 1 and resets the steam. Integer maths: (100 × 4) / 4 = 100 at
	/// all-ones.
	/// </summary>
	public void Reset ()
	{
		if (!mp)
		{
			mp =MusicPlayer.GetInstance ();
		}
		
		B = 1;
		C = 1;
		D = 1;
		E = 1;
		
		if (steam)
		{
			steam.emissionRate = (B * 100 + C * 100 + D * 100 + E * 100) / 4;
		}
	}
	
	public void AdjustLevel (string id, int amount)
	{
		Light g = null;
		int valueToCheck = 0;
		
		// An id outside B to E changes no value and leaves g null, so no light or sound follows.
		switch (id)
		{
			case "B":
				B += amount;
				B = Mathf.Clamp(B, 1, 4);
				g = Blight;
				valueToCheck = B;
			break;
			
			case "C":
				C += amount;
				C = Mathf.Clamp(C, 1, 4);
				g = Clight;
				valueToCheck = C;
			break;
			
			case "D":
				D += amount;
				D = Mathf.Clamp(D, 1, 4);
				g = Dlight;
				valueToCheck = D;
			break;
			
			case "E":
				E += amount;
				E = Mathf.Clamp(E, 1, 4);
				g = Elight;
				valueToCheck = E;
			break;
		}
		
		if (g)
		{
			// 1 is freezing, 2 is cold, 3 is solved and 4 is hot; only 4 plays the no-match sound.
			switch (valueToCheck)
			{
				case 1:
					g.color = freezingColor;
				break;
				
				case 2:
					g.color = coldColor;
				break;
				
				case 3:
					g.color = solvedColor;
				break;
				
				case 4:
					g.color = hotColor;
					if (mp)
					{
						mp.PlayAmbientEffect (FMOD_NoMatch, this.gameObject);
					}
				break;
			}
		}
	}
	
	/// <summary>
	/// Callers start this coroutine themselves. The solved test runs after the 0.5 s wait, so it
	/// sees any changes made meanwhile; overlapping Checks cannot solve twice because Cracked is
	/// guarded.
	/// </summary>
	public IEnumerator Check ()
	{
		if (steam)
		{
			// Divided by 40, not 4, so at all-threes the rate is 1200 / 40 = 30.
			steam.emissionRate = (B * 100 + C * 100 + D * 100 + E * 100) / 40;
		}
		
		CatalyzerSound ();
		yield return new WaitForSeconds (0.5f);
		
		if (B == 3 && C == 3 && D == 3 && E == 3)
		{
			Cracked ();
		}
	}

    void CatalyzerSound()
    {
        if (mp)
        {
            mp.PlayAmbientEffect(@event, this.gameObject);
        }
     }

	public void  OnDestroy ()
	{
		// Skipped while the game is quitting.
		if (Game.IsQuitting)
		{
			return;
		}
		StopAllCoroutines ();
	}
	
	void  Cracked ()
	{
		// The guard makes the solve effects happen only once, even if several Checks end at 3.
		if (cracked)
		{
			return;
		}
		
		cracked = true;
		
		if (mp)
		{
			mp.PlayAmbientEffect (FMOD_Solved, this.gameObject);
		}
		
		Game.GetMission().CompleteObjective ("BB_CATALYZER", true);
		
		if (locker)
		{
			locker.SM_Unlock ();
		}
		
		int c = 0;
		Light[] lightArray = lights;
		for (int cn = lightArray.Length; c < cn; c++)
		{
			if (lightArray[c])
			{
				lightArray[c].color = solvedColor;
			}
		}
		
		if (flushLight)
		{
			flushLight.color = solvedColor;
		}
		
		// The click and cursor components are removed from each button but its GameObject stays;
		// for flush, the whole GameObject is destroyed.
		int b = 0;
		OnMouseDownSendMessage[] bdpArray = buttons;
		for (int bn = bdpArray.Length; b < bn; b++)
		{
			if (bdpArray[b])
			{
				ContextualCursor cursor = bdpArray[b].gameObject.GetComponent <ContextualCursor>();
				if (cursor)
				{
					Destroy (cursor);
				}
				
				Destroy (bdpArray[b]);
			}
		}
		
		if (flush)
		{
			ContextualCursor cursor = flush.gameObject.GetComponent <ContextualCursor>();
			if (cursor)
			{
				Destroy (cursor);
			}
			
			Destroy (flush.gameObject);
		}
	}
}
