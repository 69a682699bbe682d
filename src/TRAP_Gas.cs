/*
 * Runs a room gas trap that fills a box-shaped volume with colored gas over successive player
 * moves and damages the party while the player stands inside it. Start hides the gas volume and
 * derives the fill rate from the volume's scale. TriggerTrap then shows the volume, enables the
 * collider and nozzle emission, and registers the trap for turn callbacks. Each SM_PlayerMovedEnd
 * raises currentAlpha in proportion to the working nozzle count, drives fog strength and
 * visibility from it, and deals periodic damage. Once gassing stops, the same callback drains
 * currentAlpha back to zero, and DestroyGasTrap tears the effect down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
[Serializable]
public class TRAP_Gas : Trap
{
	
	/// <summary>
	/// Scales gas damage: each hit is the fill ratio times this value, so a full volume deals 0.5
	/// per hit.
	/// </summary>
	private float BooHooGasHurtsMod;
	
	/// <summary>
	/// Divisor and lower bound that CalculateStepsToFill uses when it derives stepsToFill from the
	/// volume's footprint.
	/// </summary>
	private int _stepsToFillCalc;
	
	public int stepsToFill;
	
	/// <summary>
	/// Alpha added per working nozzle per move while gassing, and removed per move while draining;
	/// it equals targetAlpha / stepsToFill.
	/// </summary>
	public float stepFill;
	
	public int steps;
	
	/// <summary>
	/// Counts moves since the last damage tick; it starts equal to steps, so the first move that
	/// finds the gas above 30% can damage at once.
	/// </summary>
	public int stepCount;
	
	public GameObject fog;
	
	public FogVolume fogVolume;
	
	public Material fogMaterial;
	
	public ParticleSystem particleVolume;
	
	public Material gasMat;
	
	public MeshRenderer gasVolume;
	
	/// <summary>
	/// Fill level of the gas, kept between 0 and targetAlpha; it drives fog strength, fog
	/// visibility, player gassing and damage.
	/// </summary>
	public float currentAlpha;
	
	private float targetAlpha;
	
	/// <summary>
	/// Fog visibility at zero gas; visibility is interpolated from this value toward 100 as the gas
	/// fills.
	/// </summary>
	public float Visibility;
	
	public List<GameObject> nozzles;
	
	/// <summary>
	/// Number of working nozzles, used as the fill multiplier; SmashNozzle decrements it, and at
	/// zero or below gassing stops.
	/// </summary>
	public int nozzleCount;
	
	private GasNozzle[] nozzleScripts;
	
	private bool isGassing;
	
	private PlayerControl player;
	
	private Color myGasColor;
	
	private BoxCollider boxCollider;
	
	public string FMOD_plugSound;
	
	public TRAP_Gas()
	{
		BooHooGasHurtsMod = 0.5f;
		_stepsToFillCalc = 6;
		steps = 4;
		stepCount = steps;
		targetAlpha = 1f;
		Visibility = 1000;
		nozzles = new List<GameObject>();
		FMOD_plugSound = string.Empty;
	}

	
	public override void LoadFrom(TrapData data)
	{
		base.LoadFrom(data);
		State = (Trap.TrapState)data.trapState;
		isGassing = data.trapOn;
		// Saved state 0 or 4 with the trap on restarts gassing. isGassing is cleared first because
		// TriggerTrap does nothing while it is set. Saved state 2 replays the shutdown.
		switch (data.trapState)
		{
		case 0:
		case 4:
			if (isGassing)
			{
				isGassing = false;
				TriggerTrap();
			}
			break;
		case 2:
			SM_ShutDown();
			break;
		}
		// Cleared only after the switch, so SM_ShutDown above still sees the loading flag and does
		// not count the mission objective again.
		isLoadingTrap = false;
	}

	
	public override void OnDestroy()
	{
		// Cleanup is skipped while the game quits; otherwise the fog material instance taken in
		// Start is destroyed here.
		if (!Game.IsQuitting)
		{
			base.OnDestroy();
			if ((bool)fogMaterial)
			{
				UnityEngine.Object.DestroyImmediate(fogMaterial);
			}
		}
	}

	
	private void CalculateStepsToFill()
	{
		if (!gasVolume)
		{
			Debug.LogError(gameObject + " has no gasVolume defined - cannot create trap");
		}
		else
		{
			targetAlpha = 1f;
			currentAlpha = 0;
			// Footprint in hundreds of units, rounded; for example, a volume scaled 600 by 400
			// gives 6 and 4.
			float xs = Mathf.Round(gasVolume.gameObject.transform.localScale.x / 100);
			float zs = Mathf.Round(gasVolume.gameObject.transform.localScale.z / 100);
			boxCollider = gameObject.GetComponent<BoxCollider>();
			if ((bool)boxCollider)
			{
				// The collider matches the gas volume's scale and is centered at half its height,
				// so it rises from the trap's origin; it stays disabled until TriggerTrap.
				boxCollider.size = new Vector3(
					gasVolume.gameObject.transform.localScale.x, 
					gasVolume.gameObject.transform.localScale.y, 
					gasVolume.gameObject.transform.localScale.z);
				boxCollider.center = new Vector3(0, (float)(gasVolume.gameObject.transform.localScale.y / 2), 0);
				boxCollider.enabled = false;
			}
			// Continuing the 600 by 400 example: 6 * 4 / 6 = 4, doubled to 8 steps, so stepFill
			// becomes 0.125. A 300 by 200 volume gives 1, doubled to 2, which the floor lifts to
			// 6.
			stepsToFill = (int)(xs * zs / _stepsToFillCalc);
			stepsToFill *= 2;
			if (stepsToFill < _stepsToFillCalc)
			{
				stepsToFill = _stepsToFillCalc;
			}
			if ((bool)fogVolume)
			{
				if ((bool)gasMat)
				{
					fogVolume.FogColor = gasMat.GetColor("_TintColor");
					fogVolume.FogColor.a = 1f;
				}
				if ((bool)fogVolume.gameObject.GetComponent<MeshRenderer>())
				{
					fogVolume.gameObject.GetComponent<MeshRenderer>().enabled = false;
				}
				// A fog volume still at scale 20 on every axis is logged together with its room,
				// if it has one.
				if (fogVolume.fogVolumeScale.x == 20 && 
					 fogVolume.fogVolumeScale.y == 20 && 
					 fogVolume.fogVolumeScale.z == 20)
				{
					if ((bool)gameObject.GetComponentInParent<Room>())
					{
						Debug.Log("UNSCALED FOG VOLUME HERE : " + 
							gameObject.GetComponentInParent<Room>().gameObject.name, 
							gameObject.GetComponentInParent<Room>().gameObject);
					}
					else
					{
						Debug.Log("UNSCALED FOG VOLUME HERE! ", gameObject);
					}
				}
			}
			// Each child nozzle, including inactive ones, is linked back to this trap, silenced
			// until triggering and tinted with the gas color at full alpha.
			nozzleScripts = gameObject.GetComponentsInChildren<GasNozzle>(true);
			for (int i = 0; i < nozzleScripts.Length; i++)
			{
				GasNozzle nozzle;
				nozzle = nozzleScripts[i];
				nozzle.isActive = true;
				nozzle.myTrap = this;
				nozzle.SetEmission(false);
				if ((bool)gasMat)
				{
					nozzle.myParticle.startColor = gasMat.GetColor("_TintColor");
				}
				Color startColor = nozzle.myParticle.startColor;
				startColor.a = 1f;
				nozzle.myParticle.startColor = startColor;
			}
			stepFill = targetAlpha / stepsToFill;
		}
	}

	
	public override void OnEnable()
	{
		// The body runs only on an enable that finds no cached player; the player's gas material
		// and color then recolor the fog and nozzles. Unity calls OnEnable before Start, so
		// CalculateStepsToFill sees this material.
		if (!player)
		{
			player = PlayerControl.GetInstance();
			if ((bool)player)
			{
				gasMat = player.GetGas();
				myGasColor = player.GetGasColor();
				nozzleScripts = gameObject.GetComponentsInChildren<GasNozzle>(true);
				if ((bool)fogVolume && 
					(bool)gasMat)
				{
					fogVolume.FogColor = gasMat.GetColor("_TintColor");
					fogVolume.FogColor.a = 1f;
				}
				for (int i = 0; i < nozzleScripts.Length; i++)
				{
					GasNozzle gasNozzle;
					gasNozzle = nozzleScripts[i];
					if ((bool)gasNozzle && 
						(bool)gasMat)
					{
						gasNozzle.myParticle.startColor = gasMat.GetColor("_TintColor");
						Color startColor = gasNozzle.myParticle.startColor;
						startColor.a = 1f;
						gasNozzle.myParticle.startColor = startColor;
					}
				}
			}
		}
	}

	
	public override void Start()
	{
		base.Start();
		if ((bool)fog)
		{
			// Renderer.material returns an instance for this renderer, which OnDestroy later
			// destroys.
			fogMaterial = fog.gameObject.GetComponent<Renderer>().material;
		}
		myGasColor.a = 1f;
		if ((bool)gasVolume.gameObject)
		{
			gasVolume.gameObject.SetActive(false);
		}
		CalculateStepsToFill();
	}

	
	public override void TriggerTrap()
	{
		if (!isGassing)
		{
			State = Trap.TrapState.Triggered;
			if ((bool)gasVolume.gameObject)
			{
				gasVolume.gameObject.SetActive(true);
				if (!particleVolume)
				{
					particleVolume = gasVolume.gameObject.GetComponent<ParticleSystem>();
				}
			}
			if ((bool)boxCollider)
			{
				boxCollider.enabled = true;
			}
			isGassing = true;
			trapOn = true;
			// With no working nozzles the trap is switched off and marked inactive, so the
			// activation block below is skipped.
			if (nozzleCount <= 0)
			{
				isGassing = false;
				trapOn = false;
				nozzleCount = 0;
				isActive = false;
			}
			if (isActive)
			{
				// Registers with Game as an explore-turn listener, then turns on the particle
				// volume, the fog renderer and every nozzle's emission.
				Game.Add_ExploreTurnListener(this);
				if ((bool)particleVolume)
				{
					ParticleSystem.EmissionModule emission;
					emission = particleVolume.emission;
					emission.enabled = true;
				}
				if ((bool)fogVolume)
				{
					fogVolume.enabled = true;
					if ((bool)fogVolume.gameObject.GetComponent<MeshRenderer>())
					{
						fogVolume.gameObject.GetComponent<MeshRenderer>().enabled = true;
					}
				}
				for (int i = 0; i < nozzleScripts.Length; i++)
				{
					nozzleScripts[i].SetEmission(true);
				}
			}
		}
	}

	
	private bool PlayerInGas()
	{
		if (!player)
		{
			player = PlayerControl.GetInstance();
		}
		// True only when there is a player, the trap is active and the player's position lies
		// inside the gas renderer's axis-aligned world bounds.
		return ((bool)player && 
			isActive && 
			((bool)gasVolume && 
			gasVolume.bounds.Contains(player.gameObject.transform.position)));
	}

	
	public virtual void SmashNozzle(GameObject nozzle)
	{
		// A nozzle that is not in the list changes nothing, so nozzleCount drops once per listed
		// nozzle. The plug sound plays only with a music player and a non-empty event name.
		if (nozzle != null && 
			nozzles.Contains(nozzle))
		{
			nozzles.Remove(nozzle);
			nozzleCount--;
			if (MP != null && 
				FMOD_plugSound != string.Empty)
			{
				MP.PlayAmbientEffect(FMOD_plugSound, nozzle);
			}
		}
	}

	
	public override void SM_PlayerMovedEnd()
	{
		float gasRatio;
		// Standing outside the gas, or in an inactive trap, drains the player's gas state on each
		// move.
		if (!PlayerInGas())
		{
			player.DrainGas();
		}
		if (isGassing)
		{
			// When the last nozzle is gone gassing stops, and this move adds nothing because
			// nozzleCount is zero.
			if (nozzleCount <= 0)
			{
				isGassing = false;
				trapOn = false;
				nozzleCount = 0;
			}
			// Fill grows with the nozzle count: with stepFill 0.125 and two nozzles it rises 0.25
			// per move and caps at 1 after four moves.
			currentAlpha += stepFill * nozzleCount;
			if (!(currentAlpha <= targetAlpha))
			{
				currentAlpha = targetAlpha;
			}
			if (PlayerInGas())
			{
				player.Gassing(currentAlpha);
			}
			if ((bool)fogMaterial)
			{
				fogMaterial.SetFloat("_ColorStrength", currentAlpha);
			}
			if ((bool)fogVolume)
			{
				// Visibility falls linearly from Visibility toward 100 as the gas fills; with the
				// default 1000 and alpha 0.5 it is 550.
				fogVolume.Visibility = Mathf.Lerp(Visibility, 100, currentAlpha);
			}
			if ((bool)particleVolume)
			{
				ParticleSystem.EmissionModule emission;
				emission = particleVolume.emission;
				emission.enabled = true;
			}
		}
		else
		{
			// Without gassing, the gas drains by one stepFill per move whatever the nozzle count,
			// clamped at zero. At zero the trap is destroyed and the damage check is skipped.
			if (!(currentAlpha <= 0))
			{
				currentAlpha -= stepFill;
			}
			if (!(currentAlpha >= 0))
			{
				currentAlpha = 0;
			}
			if ((bool)fogMaterial)
			{
				fogMaterial.SetFloat("_ColorStrength", currentAlpha);
			}
			if ((bool)fogVolume)
			{
				fogVolume.Visibility = Mathf.Lerp(Visibility, 100, currentAlpha);
			}
			if ((bool)particleVolume)
			{
				ParticleSystem.EmissionModule emission;
				emission = particleVolume.emission;
				emission.enabled = false;
			}
			if (!(currentAlpha > 0))
			{
				DestroyGasTrap();
				return;
			}
		}
		gasRatio = currentAlpha / targetAlpha;
		// Damage needs a fill ratio above 0.3 and at least steps moves since the last hit, so with
		// steps at 4 the party is hit at most every fourth move; at full gas each hit is 1 * 0.5.
		if (!(currentAlpha / targetAlpha <= 0.3f) && 
			stepCount >= steps)
		{
			stepCount = 0;
			if (PlayerInGas())
			{
				DamageParty(gasRatio * BooHooGasHurtsMod, myGasColor);
			}
		}
		stepCount++;
	}

	
	public virtual void DestroyGasTrap()
	{
		// Ends the trap for good: state Destroyed, collider and volume off, nozzles silenced with
		// their context cursors removed, and the player's gas drained.
		State = Trap.TrapState.Destroyed;
		isActive = false;
		isGassing = false;
		trapOn = false;
		if ((bool)boxCollider)
		{
			boxCollider.enabled = false;
		}
		if ((bool)gasVolume.gameObject)
		{
			gasVolume.gameObject.SetActive(false);
		}
		for (int i = 0; i < nozzleScripts.Length; i++)
		{
			GasNozzle gasNozzle;
			gasNozzle = nozzleScripts[i];
			gasNozzle.SetEmission(false);
			gasNozzle.DestroyContextCursor();
		}
		if ((bool)player)
		{
			player.DrainGas();
		}
		if ((bool)particleVolume)
		{
			ParticleSystem.EmissionModule emission;
			emission = particleVolume.emission;
			emission.enabled = false;
		}
	}

	
	private void StartLockDown()
	{
		// Locks every door of myRoom; EndLockDown releases them with the same second argument.
		myRoom.SetAllDoorLocks(true, false);
	}

	
	private void EndLockDown()
	{
		myRoom.SetAllDoorLocks(false, false);
	}

	
	public override void SM_ShutDown()
	{
		// Outside loading, shutting the trap counts one toward the PAR_TRAP mission objective.
		if (!isLoadingTrap && 
			(bool)Game.GetMission())
		{
			Game.GetMission().AdjustObjectiveAmount("PAR_TRAP", 1);
		}
		isActive = false;
		isGassing = false;
		trapOn = false;
		// Gas already present is left to drain over later moves through SM_PlayerMovedEnd, which
		// destroys the trap at zero. An empty trap is destroyed at once, with its fog strength set
		// to zero.
		if (!(currentAlpha > 0))
		{
			myGasColor.a = 0;
			if ((bool)fogMaterial)
			{
				fogMaterial.SetFloat("_ColorStrength", 0);
			}
			DestroyGasTrap();
		}
	}
}
