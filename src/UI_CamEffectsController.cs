/*
 * Runs the camera's screen effects: damage flashes, camera shakes with an optional sound, and the
 * death and upside-down animations. A single instance is kept through Awake and GetInstance, which
 * the static helpers call. Damage sets the overlay colour and plays the damage animation. It then
 * turns on a per-frame copy of gasRefValue.refValue.x into the overlay alpha, which runs until
 * GAS_complete stops it. Once SM_PartyWipe sets isDying, further damage and wipes are ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class UI_CamEffectsController : MonoBehaviour
{
	/// <summary>
	/// Unused by the code shown here.
	/// </summary>
	private float timer;
	public Animator dmgAnim_gas;
	/// <summary>
	/// Overlay colour for gas damage, set through TakeDamage(string, Color).
	/// </summary>
	public Color dmgColor = Color.white;
	public Image gasImage;
	public RefValue gasRefValue;
	private bool doGasUpdate = false;
	public Vignetting vig;
	public ColorCorrectionCurves sat;
	public Bloom blo;
	public bool isDying = false;
	public Rigidbody camRB;
	public BoxCollider camCollider;
	public ExploreCamShaker CamShaker;
	public bool DEBUG_die = false;
	public Animator anim;
	private MusicPlayer mp;

	// Use this for initialization
	public virtual void Start ()
	{
		if (camCollider)
		camCollider.enabled = false;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// The flag is cleared before the wipe, so setting it from the inspector triggers the wipe
		// only once.
		if (DEBUG_die == true)
		{
			DEBUG_die = false;
			SM_PartyWipe();
		}
		if (doGasUpdate)
		{
			if (gasImage)
			{
				float x = gasRefValue.refValue.x;
				Color color = gasImage.color;color.a = x;gasImage.color = color;
			}
		}
	}

	public virtual void GAS_complete ()
	{
		doGasUpdate = false;
		dmgAnim_gas.Play("Default");
	}

	public static void TakeDamage ()
	{
		// Static entry that uses the "generic" type on the single instance.
		GetInstance().TakeDamage("generic");
	}

		public virtual void TakeDamage(string type, Color dC)
	{
		// Every type stores this colour, but only gas damage uses it.
		dmgColor = dC;
		TakeDamage(type);
	}

	public virtual void TakeDamage (string type)
	{
		// The loop runs once, so break can serve as an early return while the death sequence is
		// playing.
		do
		{
			if (isDying == true)
			{
				break;
			}
			switch(type)
			{
				case "laser":
				{
					DoBeamDamage();
					break;
				}
				case "electric":
				{
					DoElectricDamage();
					break;
				}
				case "gas":
				{
					DoGasDamage();
					break;
				}
				case "nanite":
				{
					DoNaniteDamage();
					break;
				}
				case "generic":
				{
					DoGenericDamage();
					break;
				}
				// Unknown type names get the generic effect.
				default:
				{
					DoGenericDamage();
					break;
				}
			}
		}
		while (false);
	}

	private void DoGenericDamage ()
	{
		if (dmgAnim_gas)
		{
			if (gasImage)
			gasImage.color = Color.red;
			doGasUpdate = true;
			dmgAnim_gas.Play("TakeDamage");
		}
	}

	private void DoBeamDamage ()
	{
		if (dmgAnim_gas)
		{
			if (gasImage)
			gasImage.color = Color.red;
			doGasUpdate = true;
			dmgAnim_gas.Play("TakeDamage");
		}
	}

	private void DoElectricDamage ()
	{
		if (dmgAnim_gas)
		{
			if (gasImage)
			gasImage.color = Color.red;
			doGasUpdate = true;
			dmgAnim_gas.Play("TakeDamage");
		}
	}

	private void DoGasDamage ()
	{
		if (dmgAnim_gas)
		{
			// Gas is the one damage type tinted by dmgColor; the others use red.
			if (gasImage)
			gasImage.color = dmgColor;
			doGasUpdate = true;
			dmgAnim_gas.Play("TakeDamage");
		}
	}

	private void DoNaniteDamage ()
	{
		if (dmgAnim_gas)
		{
			if (gasImage)
			gasImage.color = Color.red;
			doGasUpdate = true;
			dmgAnim_gas.Play("TakeDamage");
		}
	}

	public static void CamShakeStatic (float a, float b, string s)
	{
		GetInstance().CamShake(a, b, s);
	}

	public virtual void CamShake (float a, float b, string s)
	{
		// An empty sound name skips the sound, and the MusicPlayer is looked up once and cached.
		if (s != string.Empty)
		{
			if (!mp)
			mp = MusicPlayer.GetInstance();
			if (mp)
			mp.PlayAmbientEffect(s, gameObject);
		}
		CamShake(a, b);
	}

	public virtual void CamShake (float a, float b)
	{
		// The shaker takes a and b as intensity and duration before DoShake.
		CamShaker.ShakeIntensity = a;
		CamShaker.ShakeDuration = b;
		CamShaker.DoShake();
	}

	public virtual void SM_PartyWipe ()
	{
		do
		{
			if (isDying == true)
			{
				break;
			}
			if (!mp)
			mp = MusicPlayer.GetInstance();
			if (mp)
			mp.ExploreFail();
			// Locks player control and sets isDying, which blocks any later TakeDamage and
			// SM_PartyWipe.
			PlayerControl.SetIsLocked(true);
			isDying = true;
			if (anim)
			{
				// The animator may have been switched off by SM_DisableAnim, so it is re-enabled
				// before playing.
				anim.enabled = true;
				anim.Play("Player_Death");
			}
		}
		while (false);
	}

	public virtual void SM_UpsideDown ()
	{
		if (anim)
		{
			anim.enabled = true;
			anim.Play("UpsideDown");
		}
	}

	public virtual IEnumerator SM_DisableAnim ()
	{
		if (anim)
		{
			anim.Play("Null");
			// Waits one frame so the "Null" state takes effect before the animator is disabled.
			yield return null;
			anim.enabled = false;
		}
	}

	public virtual void Awake ()
	{
        // The first instance to wake stays; any later one destroys its own GameObject.
        if (_instance == null)
        { 
            _instance = this;
        }
        else if (_instance != this)
        {
            Debug.LogError("Found multiple UI_CamEffectsController objects!  These should be singletons!  Destroying the new one.  OLD: " + _instance + "   NEW: " + this);
            Destroy(gameObject);
        }
    }

    [System.NonSerialized]
    private static UI_CamEffectsController _instance = null;
    public static UI_CamEffectsController GetInstance()
    {
        if (_instance == null)
        {
            // Searches the scene if called before any Awake; returns null if none exists.
            _instance = (UI_CamEffectsController)Object.FindObjectOfType(typeof(UI_CamEffectsController));
        }
        return _instance;
    }
}
