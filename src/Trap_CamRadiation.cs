/*
 * Adds radiation to a scanning security camera: shooting damages the party and applies a radiation
 * syndrome to selected living characters. A looping idle sound follows the camera and switches to
 * its alert variant while the camera is alerted. Update moves a scan marker between scan nodes
 * through the Idle, Scanning, Locked and Hunting modes. Locked watches for a node occupied by the
 * player and escalates to Hunting when its timer runs out, and Hunting eventually resets to Idle.
 * While the camera is hacked, a timer counts toward hackTimeMax and then ends the hack.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
[System.Serializable]
public class Trap_CamRadiation : Trap_CameraGun
{
	
	protected SyndromeManager SM;
	
	protected FMOD.Studio.EventInstance idleEvent;
	
	public Trap_CamRadiation()
	{
	}

	
	public override void OnDestroy()
	{
		// The idle sound is stopped with fade-out and released, so the FMOD instance does not
		// outlive the camera.
		base.OnDestroy();
		if (idleEvent != null)
		{
			idleEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			idleEvent.release();
		}
	}

	
	public override void Start()
	{
		SyndromeManager sM;
		if (!SM)
		{
			sM = SyndromeManager.GetInstance();
			SM = sM;
		}
		base.Start();
		// An active camera follows its scan marker, and the marker starts at the camera's
		// position.
		if (isActive)
		{
			gameObject.GetComponent<FollowTransform>().targetTransform = myScanMarker.gameObject.transform;
			myScanMarker.transform.position = gameObject.transform.position;
		}
		MusicPlayer mP;
		if (!MP)
		{
			mP = MusicPlayer.GetInstance();
			MP = mP;
		}
		// The idle loop starts only when a music player exists; it is placed at the camera in 3D
		// and set to the effect volume.
		if (MP)
		{
			idleEvent = FMODUnity.RuntimeManager.CreateInstance("event:/env/props/trap/radikam_idle");
			if (idleEvent != null)
			{
				idleEvent.setVolume(MP.GetEffectVolume());
				FMOD.ATTRIBUTES_3D attributes = FMODUnity.RuntimeUtils.To3DAttributes(gameObject, null);
				idleEvent.set3DAttributes(attributes);
				idleEvent.start();
			}
		}
	}

	
	public override void DoAlert()
	{
		// Locks onto the current node with alert colors and a visible cone, sets the idle sound's
		// alert parameter to 1, triggers the base trap and restarts the hunt and lock timers.
		Mode = ScanMode.Locked;
		base.SetColors(myAlertColor);
		if (coneC)
		{
			coneC.SetActive(true);
		}
		MusicPlayer mP;
		if (!MP)
		{
			mP = MusicPlayer.GetInstance();
			MP = mP;
		}
		if (idleEvent != null)
		{
			FMOD.Studio.ParameterInstance parameter = null;
			idleEvent.getParameter("alert", out parameter);
			if (parameter != null)
			{
				parameter.setValue(1f);
			}
		}
		base.TriggerTrap();
		huntTimer = 0;
		lockTimer = 0;
	}

	
	protected override void DoReset()
	{
		// Undoes DoAlert's sound change by setting the alert parameter back to 0.
		base.DoReset();
		if (idleEvent != null)
		{
			FMOD.Studio.ParameterInstance parameter = null;
			idleEvent.getParameter("alert", out parameter);
			if (parameter != null)
			{
				parameter.setValue(0f);
			}
		}
	}

	
	public override void Shoot()
	{
		if (isActive)
		{
			// Each shot deals 0.2 party damage and applies TRAP_RADIATION to every selected living
			// character except those whose class internal name is Prototype. It then re-enters the
			// alert, so the lock timers start over.
			DamageParty(0.2f);
			PlayerInfo pI;
			SyndromeManager sM;
			if (!PI)
			{
				pI = Game.GetPlayerInfo();
				PI = pI;
			}
			if (!SM)
			{
				sM = SyndromeManager.GetInstance();
				SM = sM;
			}
			System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(PI.Party.GetSelectedCharacters_Living());
			while (enumerator.MoveNext())
			{
				PlayerCharacter character;
				object o = enumerator.Current;
				// Elements that are not already a PlayerCharacter are converted at runtime before
				// the check.
				character = (PlayerCharacter)((!(o is PlayerCharacter)) ? Boo.Lang.Runtime.RuntimeServices.Coerce(o, typeof(PlayerCharacter)) : o);
				if ((bool)character && 
					character.Class.InternalName.ToString() != "Prototype")
				{
					SM.ApplySyndrome("TRAP_RADIATION", character);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, character);
				}
			}
			DoAlert();
		}
	}

	
	public override void Update()
	{
		if (!doUpdate)
		{
			return;
		}
		if (!isActive)
		{
			return;
		}
		// While the transform reports a change, the idle sound's position and volume follow the
		// camera.
		if (transform.hasChanged)
		{
			MusicPlayer mP;
			if (!MP)
			{
				mP = MusicPlayer.GetInstance();
				MP = mP;
			}
			if (idleEvent != null)
			{
				idleEvent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
				idleEvent.setVolume(MP.GetEffectVolume());
			}
		}
		if (doUpdate == true)
		{
			if (LookingAtNode == null)
			{
				LookingAtNode = Nodes[0];
			}
			if (State == Trap.TrapState.Hacked)
			{
				hackTimer += Time.deltaTime;
				// A permanent hack keeps the timer at zero, so it never expires. A timed hack
				// shows the hunt color for its last 40%: with hackTimeMax 10, the color changes at
				// 6 seconds and the hack ends at 10.
				if (permHack)
				{
					hackTimer = 0;
				}
				if (hackTimer >= hackTimeMax * 0.6f && 
					hackTimer < hackTimeMax)
				{
					base.SetColors(myHuntColor);
					myLensFlare.startColor = myHuntColor;
				}
				if (hackTimer >= hackTimeMax)
				{
					hackTimer = 0;
					Hacked_Off();
				}
			}
			else
			{
				if (State == Trap.TrapState.Active)
				{
					// Each mode block that changes the mode returns, so the next block does not
					// also run in the same frame.
					if (Mode == ScanMode.Idle)
					{
						idleTime += Time.deltaTime;
						// After IdleTimeOnTarget seconds on a node, the camera picks the next node
						// and starts a sweep.
						if (idleTime >= LookingAtNode.IdleTimeOnTarget)
						{
							idleTime = 0;
							LookingAtNode = SelectNextNode(LookingAtNode);
							Mode = ScanMode.Scanning;
							scanTime = 0;
							return;
						}
						if (myScanMarker)
						{
							myScanMarker.transform.position = LookingAtNode.MyNavNode.transform.position;
						}
					}
					if (Mode == ScanMode.Scanning)
					{
						scanTime += Time.deltaTime;
						if (scanTime >= LookingAtNode.TimeToTarget)
						{
							scanTime = 0;
							idleTime = 0;
							Mode = ScanMode.Idle;
							return;
						}
						if (LookingAtNode != null && 
							(bool)LookingAtNode.MyNavNode && 
							(bool)myScanMarker)
						{
							// The marker sweeps from lastPosition to the node by the fraction
							// scanTime / TimeToTarget, reaching it when scanTime equals
							// TimeToTarget.
							myScanMarker.transform.position = Vector3.Lerp(
									lastPosition, 
									LookingAtNode.MyNavNode.transform.position, 
									scanTime * (1f / LookingAtNode.TimeToTarget));
						}
					}
					if (Mode == ScanMode.Locked)
					{
						// The marker closes on the locked node at lockSpeed units per second.
						if (myScanMarker.transform.position != 
							LookingAtNode.MyNavNode.transform.position)
						{
							float maxDistanceDelta = lockSpeed * Time.deltaTime;
							myScanMarker.transform.position = Vector3.MoveTowards(
								myScanMarker.transform.position, 
								LookingAtNode.MyNavNode.transform.position, 
								maxDistanceDelta);
						}
						// Any node whose nav node is occupied by the player becomes the target and
						// ends the frame early, so lockTimer advances only while no node holds the
						// player. After lockTimeMax seconds of that, the camera starts hunting.
						System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(Nodes);
						while (enumerator.MoveNext())
						{
							ScanNode node;
							object o = enumerator.Current;
							node = (ScanNode)((!(o is ScanNode)) ? Boo.Lang.Runtime.RuntimeServices.Coerce(o, typeof(ScanNode)) : o);
							if (node != null && 
								(bool)node.MyNavNode && 
								node.MyNavNode.occupant == "player")
							{
								LookingAtNode = node;
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator, node);
								return;
							}
						}
						lockTimer += Time.deltaTime;
						if (lockTimer >= lockTimeMax)
						{
							DoHunt();
							return;
						}
					}
					if (Mode == ScanMode.Hunting)
					{
						scanTime += Time.deltaTime;
						huntTimer += Time.deltaTime;
						// Hunting dims the light by one intensity unit per second while the marker
						// sweeps from node to node.
						if ((bool)myLight && 
							myLight.intensity > 0)
						{
							myLight.intensity = myLight.intensity - Time.deltaTime;
						}
						myScanMarker.transform.position = Vector3.Lerp(
							lastPosition, 
							LookingAtNode.MyNavNode.transform.position, 
							scanTime * (1f / LookingAtNode.TimeToTarget));
						// The hunt ends only when a sweep finishes after huntTimeMax has passed:
						// the alert sound is reset, the alarm is stopped and released, the
						// all-good sound plays and the cone is hidden. A sweep that ends earlier
						// just moves on to the next node.
						if (scanTime >= LookingAtNode.TimeToTarget && 
							huntTimer >= huntTimeMax)
						{
							scanTime = 0;
							huntTimer = 0;
							DoReset();
							if (alarmEvent != null)
							{
								alarmEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
								alarmEvent.release();
								alarmEvent = null;
							}
							PlaySound("event:/env/props/sec_camera/allgood");
							Mode = ScanMode.Idle;
							if (coneC)
							{
								coneC.SetActive(false);
							}
						}
						else
						{
							if (scanTime >= LookingAtNode.TimeToTarget)
							{
								scanTime = 0;
								LookingAtNode = SelectNextNode(LookingAtNode);
							}
						}
					}
				}
			}
		}
	}
}
