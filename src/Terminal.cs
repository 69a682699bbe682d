using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Wall terminal that tints its display and keyboard materials, pulses or flickers their alpha,
/// refuses use with a red tint and sound, or shuts down a linked trap.
/// </summary>
[System.Serializable]
public class Terminal : MonoBehaviour
{
	
	public Color displayColor;
	public bool isInteractive;
	public Color interactionColor;
	public Color denialColor;
	private Color tempColor;
	private Color defaultColor;
	public bool isBeingUsed;
	public Mesh useThisDisplayMesh;
	public bool showKeyboard = true;
	public Mesh[] displayMeshes;
	
	public SkinnedMeshRenderer displayMesh;			//the skmesh that we will change out with the display
	public MeshFilter keyboardMesh;
	public Material myDisplayMaterial;
	public Material myKeyboardMaterial;
	public ContextualCursor contextCursor;
	public bool isTrapControl;
	public TrapControl trapControlScript;		//we can control lots of kinds of traps, this is how we know which to control
	public Light myLight;						//this will typically use a light on the parent, which will be disabled when the term is busted
	public float minIntensity = 5;				//lowest we can go on glow intensity
	public float maxIntensity = 8;				//highest we can go on the glow intensity
	/// <summary>
	/// Pulse swaps x and y at each end of a sweep, so x is always the start value and y the end
	/// value of the current sweep.
	/// </summary>
	private Vector2 targetIntensity = new Vector2(0,0);	//x is low, y is high
	private float tempIntensity;				//this is the value we're using in lerping
	public bool doPulse;
	public float pulseSpeedMod = 2;				//how fast we pulse
	private float slerpTimer;
	private float temp;
	public bool doFlicker;
	public float flickerSpeedMod = 2;			//how fast flicker happens, typically more than pulse
	private float flicker;
	private float flick;
	public Animator terminalAnimator;
	public GameObject sparksEffect;
	public GameObject sparkPoint;
	
	private MusicPlayer MP;
	public string FMOD_rejection = "event:/env/props/decor/console_rejection";
	

	public virtual void OnDestroy()
	{
		// Skipped on quit so the per-instance material copies are not destroyed while the whole
		// scene is being torn down.
		if(Game.IsQuitting) return;
		
		// These are the copies made by Renderer.material in Start, so this object owns them and
		// must free them or they leak.
		if (this.myDisplayMaterial) UnityEngine.Object.DestroyImmediate(myDisplayMaterial);
		if (this.myKeyboardMaterial) UnityEngine.Object.DestroyImmediate(myKeyboardMaterial);
	}
	
	public virtual void OnMouseDown ()
	{
		InteractionCheck();
	}

	public virtual void InteractionCheck ()
	{
		if (this.enabled == false)
			return;

		if (isBeingUsed == true)
			return;
		// Set before any branch so a second click during denial or trap shutdown is ignored;
		// DenyService or SM_End clears it.
		isBeingUsed = true;

		if (isInteractive == true)
		{
			gameObject.transform.SendMessage("SM_TerminalActivated", this, UnityEngine.SendMessageOptions.DontRequireReceiver);
			terminalAnimator.SetTrigger("isActivated");
			DoManualUpdate();

			if (isTrapControl == true)
			{
				SM_Begin();
			}
		}
		else
		{
			StartCoroutine(DenyService(2));
		}
		
	}

	/// <summary>
	/// Shows the denial tint for the given seconds, then restores the previous color and frees the
	/// terminal for use again.
	/// </summary>
	public virtual System.Collections.IEnumerator DenyService (float time)
	{
		// The color is saved rather than read from defaultColor, so a denial during a pulse
		// restores the pulsed alpha.
		tempColor = displayColor;
		displayColor = denialColor;
		if(!MP) MP = MusicPlayer.GetInstance();
		if(MP && FMOD_rejection!=string.Empty)
			MP.PlayAmbientEffect(FMOD_rejection, gameObject);
		Refresh();
		yield return new WaitForSeconds(time);
		displayColor = tempColor;
		Refresh();
		isBeingUsed = false;

	}

	public virtual void SM_Begin ()
	{
		// isBeingUsed stays true after this call; only SM_End releases the terminal and restores
		// the default color.
		displayColor = interactionColor; //set light color to indicate pause in access to terminal
		if (isTrapControl == true)
		{
			if (trapControlScript == null)
			{
				print("UH OH! This terminal " + this + " was told to shut down a trap, but no TrapControl script was found. ");
			}
			else
			trapControlScript.ShutDown();
		} //shut the trap down

	}

	public virtual void SM_End ()
	{
		displayColor = defaultColor;
		isBeingUsed = false;
	}
	
	public virtual void Start ()
	{
		// Captured once, so a later SM_End reverts to the inspector color unless Break has
		// overwritten it.
		defaultColor = displayColor;
		targetIntensity.x = minIntensity;
		targetIntensity.y = maxIntensity;
		
		
		if (displayMesh)
		{
			myDisplayMaterial = displayMesh.gameObject.GetComponent<Renderer>().material;
			if (keyboardMesh)
				myKeyboardMaterial = keyboardMesh.gameObject.GetComponent<Renderer>().material;

			// Reading .material a second time returns the instance already made above; it does not
			// make another copy.
			myDisplayMaterial = displayMesh.gameObject.GetComponent<Renderer>().material;
			myDisplayMaterial.SetColor("_TintColor", displayColor);
			if (keyboardMesh)
				myKeyboardMaterial.SetColor("_TintColor", displayColor);
		}
		
	}
	
	public virtual void DoManualUpdate ()
	{
		//This is a one-off call, typically on interaction.
		
		targetIntensity.x = minIntensity;
		targetIntensity.y = maxIntensity;
		
		
	}
	
	/// <summary>
	/// Pushes displayColor to both materials; every color or alpha change has to be followed by
	/// this call to become visible.
	/// </summary>
	public virtual void Refresh ()
	{
		if (this.myDisplayMaterial) myDisplayMaterial.SetColor("_TintColor", displayColor);
		if (keyboardMesh && myKeyboardMaterial)
			myKeyboardMaterial.SetColor("_TintColor", displayColor);
	}
	
	public virtual void Update ()
	{
		if (doPulse == true)
		{
			// Pulse wins when both flags are set, since it clears flicker before the flicker
			// branch runs.
			doFlicker = false;
			slerpTimer += Time.deltaTime * pulseSpeedMod;
			// Pulse alpha is the raw intensity, for example 5 to 8, while flicker divides by max,
			// giving 0.625 to 1.
			tempIntensity = Mathf.Lerp(targetIntensity.x, targetIntensity.y, slerpTimer);
			
			//target each extreme when lerp expires
			if(slerpTimer>1)
			{
				slerpTimer = 0;
				//swap the vals
				temp = targetIntensity.x;
				targetIntensity.x = targetIntensity.y;
				targetIntensity.y = temp;
				
				
			}
			
			displayColor.a = tempIntensity;
			Refresh ();
		}
		
		if (doFlicker == true)
		{
			doPulse = false;
			flick = Time.deltaTime * flickerSpeedMod;
			// A coin flip each frame makes the intensity random-walk, clamped to the min..max
			// range just below.
			if (UnityEngine.Random.Range(0,100) < 50)
				flick = -flick;
			
			tempIntensity = tempIntensity + flick;
			
			if (tempIntensity > maxIntensity)
				tempIntensity = maxIntensity;
			else
			if (tempIntensity < minIntensity)
				tempIntensity = minIntensity;

				
			if (flicker > 100)
				flicker = 0;
			
			
			
			displayColor.a = tempIntensity/ maxIntensity;
			Refresh ();
			
		}

	}
	
	/// <summary>
	/// Removes the monitor, keyboard and cursor; the light is faded by a component rather than
	/// switched off at once.
	/// </summary>
	public virtual void SM_DisableTerminal ()
	{
		if (myLight)
		{
			myLight.gameObject.AddComponent<FX_LightFader_C>();
		}
		
		//if this mesh has it's mesh removed, all materials and parent bol will fade as well.
		//parent is a Bone, so this is just nicer
		
		
		if (displayMesh)
			UnityEngine.Object.Destroy(displayMesh.transform.parent.gameObject); //goodbye monitor
		if (keyboardMesh)
			UnityEngine.Object.Destroy(keyboardMesh.gameObject); //goodbye kb
		if(contextCursor)
			UnityEngine.Object.Destroy(contextCursor);
	}
	

	/// <summary>
	/// Turns the terminal grey and into a fast flicker; defaultColor is changed too so SM_End
	/// cannot restore the old color.
	/// </summary>
	public virtual void Break ()
	{
		displayColor = new Color(.2f, .2f, .2f, 1f);
		defaultColor = new Color(.2f, .2f, .2f, 1f);
		doPulse = false;
		doFlicker = true;
		flickerSpeedMod = 5;
		
		if (sparksEffect && sparkPoint)
		{
			var sparksRef = UnityEngine.Object.Instantiate(sparksEffect, sparkPoint.transform.position, Quaternion.identity);
			sparksRef.transform.SetParent(sparkPoint.transform, false);
			sparksRef.transform.localEulerAngles = new Vector3(0,0,0);
		}
		
	}
}
