using UnityEngine;
using System.Collections.Generic; //List<T>
using System;

[System.Serializable()]
public class TrapProp : MonoBehaviour
{
	public bool DEBUG_spawnTrap = false;
	public bool DEBUG_ignoreThisTrap = false;
	public Trap.TrapType TrapToSpawn;
	public GameObject DisarmEvent;	//just a placeholder for when the code ever gets implemented. this is the thing that goes on the trap to disarm it.
	
	private BeamTrap beamTrap;
	private TRAP_Gas gasTrap;
	private Trap_CameraGun camGun;
	
	[HideInInspector]
	public bool lockDoors = false;
	
	private ElectricTrap electricTrap;
	
	[HideInInspector]	
	public List<ElectricTrap.ElectricTrapTimer> timers = new List<ElectricTrap.ElectricTrapTimer>();
	
	
	//when we spawn a trap, store it here so we can reference it if need be
	[HideInInspector]
	public GameObject assignedTrap;
	
	//optional stuff - this allows us to make single-use triggers that sync to a live pressure plate, sync 3 triggers with a switch, etc.
	//currently these are based off of the ability to work with just one trap per room, so its pretty haphazard in nature
	
	public bool OVERRIDE_spawnAutomatically = false;	//spawn this trap when the room is created, instead of letting a trigger do it
	public bool OVERRIDE_triggerAuomatically = false;	//trigger the trap immediately after spawning
	public GameObject[] OVERRIDE_onSpawn_sendTo;
		//pass an array of objects here that you want the spawned trap to be set to. does not track memory really well if the object becomes invalid, use at own risk
	public TrapControl_Custom OVERRIDE_onSpawn_sendTo_trapControlCustom;
	public List<PressurePlate_Toggle> OVERRIDE_onSpawn_sendTo_pressurePlate_Toggle = new List<PressurePlate_Toggle>();
	
	
	
	
	
	//Laser Trap
	public bool onTrip_Deactivate = false;
	
	private Trap trap;
	
	[HideInInspector]
	public bool drawNode = false;
	
	
	
	
	public virtual void OnDrawGizmos()
	{
		
		// Gizmos draw only in the editor. The sphere has a fixed radius of 13 world units and does
		// not follow the placeholder's scale.
		if (!Application.isEditor) return;
		
		
		if (drawNode)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(transform.position, 13);
		}
	}
	

	
	public virtual void OnEnable ()
	{
		// This runs on every enable, so re-enabling a placeholder that was not yet destroyed
		// spawns a second trap.
		if (OVERRIDE_spawnAutomatically) SpawnTrap();
	}
	
	void SpawnComplete()
	{
		trap = assignedTrap ? assignedTrap.GetComponent<Trap>() : null;
		//send the spawned trap to anything it needs to go to
		
		if (OVERRIDE_onSpawn_sendTo.Length>0 && trap)
		{
			foreach(GameObject qGO in OVERRIDE_onSpawn_sendTo)
			{
				// DontRequireReceiver lets targets that have no SM_TrapSpawned handler be skipped
				// without an error.
				if(qGO) qGO.SendMessage("SM_TrapSpawned", trap, SendMessageOptions.DontRequireReceiver);
			}
		}
		if (OVERRIDE_onSpawn_sendTo_trapControlCustom) OVERRIDE_onSpawn_sendTo_trapControlCustom.SM_TrapSpawned(trap);
		
		
		// The trap fires before the pressure plates below are told about it, so plates see a trap
		// that has already been triggered.
		if (OVERRIDE_triggerAuomatically && trap) trap.TriggerTrap();
		
		foreach (PressurePlate_Toggle qPPT in OVERRIDE_onSpawn_sendTo_pressurePlate_Toggle)
		{
			if (qPPT)
			{
				// Plates are called even when trap is null, for example when the spawned object
				// has no Trap component.
				qPPT.SM_TrapSpawned(trap);
			}
			
		}
		
		//then delete myself
		if (OVERRIDE_spawnAutomatically) CleanUp();
	}
	
	
	
	public virtual void SpawnTrap()
	{
		TrapProp me = this;	//ok, we need this for the UnityScript helper methods, as they sometimes do nto work with preceding 'this'.
		Trap.TrapType trapType = TrapToSpawn;
		switch(trapType)
		{
			case Trap.TrapType.Laser:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Laser/Trap_Laser"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_Laser";
				me.PositionTrap();
				me.Spawn_Laser();
				break;
				
			case Trap.TrapType.Electric:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Electric/Trap_Electric"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_Electric";
				me.PositionTrap();
				me.Spawn_Electric();
				break;
				
			case Trap.TrapType.Gas:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Gas/Trap_Gas"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_Gas";
				me.PositionTrap();
				me.Spawn_Gas();
				break;
				
			case Trap.TrapType.Vent:
				assignedTrap = null;
				Debug.Log("Trap type: "+TrapToSpawn+" is NYI");
				break;
				
			case Trap.TrapType.Nanite:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Nanite/Trap_Nanite"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_Nanite";
				me.PositionTrap();
				break;
				
			case Trap.TrapType.Turret:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Turret/Trap_Turret"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_Turret";
				TRAP_Turret trap_Turret = assignedTrap.GetComponent<TRAP_Turret>();
				
				//this needs to go somewhere in the rooms somehow... find a good name for it
				trap_Turret.SetEncounter(transform.childCount-1);
				
				me.PositionTrap();
				break;
				
			case Trap.TrapType.SpawnMob:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/SpawnMob/Trap_SpawnMob"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_SpawnMob";
				me.PositionTrap();
				me.Spawn_SpawnMob();
				break;
				
			case Trap.TrapType.CameraGun:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/CameraGun/Trap_CameraGun"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_CameraGun";
				me.PositionTrap();
				me.Spawn_CameraGun();
				break;
			case Trap.TrapType.CameraRad:
				assignedTrap = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/CameraRad/Trap_CameraRad"), transform.position, Quaternion.identity);
				assignedTrap.name = "Trap_CameraRad";
				me.PositionTrap();
				me.Spawn_CameraRad();
				break;
		}
		// The disarm hook is parented to assignedTrap, so it needs a spawned trap. For Vent,
		// assignedTrap is null, so this block is skipped.
		if (TrapToSpawn != Trap.TrapType.Laser && DisarmEvent && assignedTrap) //we have to disarm these through a separate way, anything but laser doesnd't have ui, so the player character sets the "disarm" state for these traps.
		{
			GameObject disarmEvent = GameObject.Instantiate(DisarmEvent);
			disarmEvent.transform.parent = assignedTrap.transform;
			disarmEvent.transform.localPosition = Vector3.zero;
			disarmEvent.GetComponent<TrapDisarmHook>().Init(assignedTrap.GetComponent<Trap>());
		}
			
		// SpawnComplete reads assignedTrap, which is null when no trap was spawned.
		me.SpawnComplete();
	}
	
	/// <summary>
	/// Quick function to cleanup the assigned TrapProp GameObject.
	/// </summary>
	public virtual void CleanUp()
	{
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// Positions the assigned trap.
	/// </summary>
	void PositionTrap()
	{
		if (!assignedTrap) 
		{
			Debug.Log("No trap was spawned");
			return;
		}
		
		// The trap becomes a sibling of this placeholder and takes over its local rotation,
		// position and scale. This needs the placeholder to have a parent, and it has to happen
		// before the helper children are copied, because the parts take local offsets relative to
		// the trap.
		assignedTrap.transform.SetParent(transform.parent.transform);
	
		assignedTrap.transform.localRotation = transform.localRotation;
		assignedTrap.transform.localPosition = transform.localPosition;
		assignedTrap.transform.localScale = transform.localScale;
		
	}
	
	void Spawn_CameraRad()
	{
		Trap_CamRadiation temp_CamRad = gameObject.GetComponent<Trap_CamRadiation>();
		
		// The template component is read before its null check. If it is missing, this line throws
		// before the error below can be logged.
		temp_CamRad.doUpdate = false;
		
		if (!temp_CamRad) Debug.LogError(""+this+" has no Trap_CameraRad component attached to the spawner - we cannot create a camrad trap");
		
		Trap_CamRadiation newTrapCamRad = assignedTrap.GetComponent<Trap_CamRadiation>();
		
		if (!newTrapCamRad) Debug.LogError(""+assignedTrap+" has no Trap_CameraRad component attached to the spawner - we cannot create a camrad trap - THIS SHOULD NEVER HAPPEN!");
		
		if (temp_CamRad.Nodes.Count==0) Debug.LogError(""+assignedTrap+" has no Nodes defined - we canot make a camrad trap!");
		
		// Settings are copied from the template on the placeholder into the spawned trap before
		// SpawnMaker runs. The template is then removed so that only the spawned camera stays
		// active.
		newTrapCamRad.CopyNodes(temp_CamRad);
		newTrapCamRad.lockTimeMax = temp_CamRad.lockTimeMax;
		newTrapCamRad.huntTimeMax = temp_CamRad.huntTimeMax;
		newTrapCamRad.ScanStyle = temp_CamRad.ScanStyle;
		
		newTrapCamRad.SpawnMaker();
		
		temp_CamRad.DestroyThis();
	}
	
	void Spawn_CameraGun()
	{
		Trap_CameraGun temp_CamGun = gameObject.GetComponent<Trap_CameraGun>();
		
		// As with the radiation camera, this throws before the log when the placeholder has no
		// Trap_CameraGun.
		temp_CamGun.doUpdate = false;
		
		if (!temp_CamGun) Debug.LogError(""+this+" has no Trap_CameraGun component attached to the spawner - we cannot create a camgun trap");
		
		Trap_CameraGun newTrapCamGun = assignedTrap.GetComponent<Trap_CameraGun>();
		
		if (!newTrapCamGun) Debug.LogError(""+assignedTrap+" has no Trap_CameraGun component attached to the spawner - we cannot create a camgun trap - THIS SHOULD NEVER HAPPEN!");
		
		if (temp_CamGun.Nodes.Count==0) Debug.LogError(""+assignedTrap+" has no Nodes defined - we canoot make a cam trap!");
		
		newTrapCamGun.CopyNodes(temp_CamGun);
		newTrapCamGun.lockTimeMax = temp_CamGun.lockTimeMax;
		newTrapCamGun.huntTimeMax = temp_CamGun.huntTimeMax;
		newTrapCamGun.ScanStyle = temp_CamGun.ScanStyle;
		
		newTrapCamGun.SpawnMaker();
		
		temp_CamGun.DestroyThis();
	}
	
	/// <summary>
	/// Spawns the encounter mesh and gets it ready to spawn stuff.
	/// </summary>	
	void Spawn_SpawnMob()
	{
		// Without a SpawnMobTrapHelper, the spawned trap keeps its prefab defaults and no mesh or
		// particle is built.
		TRAP_SpawnMob trap_SpawnMob = assignedTrap.GetComponent<TRAP_SpawnMob>();
		
		GameObject newSpawnObj = null;

		SpawnMobTrapHelper helper = this.GetComponent<SpawnMobTrapHelper>();
		
		if(helper)
		{
			//Ok, at this point the editor script has pumped in all the data that we need, including the selected encounter group!
			trap_SpawnMob.modRoomThreat = helper.modRoomThreat;
			
			// The encounters are copied into a new list, so later changes to the helper's list do
			// not affect the trap.
			trap_SpawnMob.encounters = new List<EncounterGroup>();
			foreach (EncounterGroup encounterGroup in helper.encounters)
			{
				trap_SpawnMob.encounters.Add(encounterGroup);
			}
			
			trap_SpawnMob.triggerCount = helper.triggerCount;
			trap_SpawnMob.spawnDelay = helper.spawnDelay;
			
			// Find and instantiate the meshes
			foreach (Transform mesh in this.transform)
			{
				// Only a helper_mesh that has children gets a mesh. If several match, the last one
				// becomes trap_SpawnMob.mesh.
				if(mesh.name == "helper_mesh" && mesh.childCount > 0 && helper.spawnMesh)
				{
					newSpawnObj = GameObject.Instantiate(helper.spawnMesh);
					newSpawnObj.name = "SpawnMob_mesh";
					newSpawnObj.transform.parent = assignedTrap.transform;
					newSpawnObj.transform.localPosition = mesh.localPosition;
					newSpawnObj.transform.localRotation = mesh.localRotation;
					newSpawnObj.transform.localScale = mesh.localScale;
					
					trap_SpawnMob.mesh = newSpawnObj.gameObject;
				}
				
				if(mesh.name == "helper_particle" && helper.spawnParticle)
				{
					newSpawnObj = GameObject.Instantiate(helper.spawnParticle);
					newSpawnObj.name = "SpawnMob_particle";
					newSpawnObj.transform.parent = assignedTrap.transform;
					newSpawnObj.transform.localPosition = mesh.localPosition;
					newSpawnObj.transform.localRotation = mesh.localRotation;
					newSpawnObj.transform.localScale = mesh.localScale;
					
					trap_SpawnMob.particle = newSpawnObj.gameObject;
					// The particle starts inactive and is left to the trap to turn on.
					trap_SpawnMob.particle.SetActive(false);
				}
			}
		}
	}
				
	/// <summary>
	/// Spawns the electric trap.
	/// </summary>
	void Spawn_Electric()
	{
		electricTrap = assignedTrap.GetComponent<ElectricTrap>();
		
		// New lists are created so that parts from the prefab are not mixed with the helper-built
		// pylons and beams.
		electricTrap.myPylons = new List<Animator>();
		electricTrap.myBeams = new List<GameObject>();
		
		ElectricTrapHelper helper = gameObject.GetComponent<ElectricTrapHelper>();
		if(helper) electricTrap.CopyTiming(helper);
		
		
		
		//ok, all those messy consturction methods go here!
		foreach (Transform component in transform)
		{
			
			GameObject temp;
			
			// Child names must match exactly; unmatched children are ignored. With several
			// helper_light children, the last one sets myLight.
			if ( component.name == "helper_light")
			{
				temp = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Electric/TrapPart_ElectricTrap_Light"), component.position, Quaternion.identity);
				temp.name = "ElectricTrap_Light";
				
				temp.transform.parent = assignedTrap.transform;
				temp.transform.localPosition = component.localPosition;
				temp.transform.localRotation = component.localRotation;
				
				electricTrap.myLight = temp.GetComponent<Light>();
			}
			
			if ( component.name == "helper_beam")
			{
				temp = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Electric/TrapPart_Electric_Beam"), component.position, Quaternion.identity);
				temp.name = "ElectricTrap_Beam";
				
				temp.transform.parent = assignedTrap.transform;
				temp.transform.localPosition = component.localPosition;
				temp.transform.localRotation = component.localRotation;
				temp.transform.localScale = component.localScale;
				
				electricTrap.myBeams.Add(temp);
			}
			
			if ( component.name == "helper_pylon")
			{
				temp = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Electric/TrapPart_Pylon"), component.position, Quaternion.identity);
				temp.name = "ElectricTrap_Pylon";
				
				temp.transform.parent = assignedTrap.transform;
				temp.transform.localPosition = component.localPosition;
				temp.transform.localRotation = component.localRotation;
				temp.transform.localScale = component.localScale;
				
				electricTrap.myPylons.Add(temp.GetComponent<Animator>());
			}
			
		}
	}
	
	/// <summary>
	/// Spawns the laser trap.
	/// </summary>
	void Spawn_Laser()
	{
		TrapProp me = this;	//ok, we need this for the UnityScript helper methods, as they sometimes do nto work with preceding 'this'.
		beamTrap = assignedTrap.GetComponent<BeamTrap>();
		
		beamTrap.onTrip_Deactivate = onTrip_Deactivate;
		
		BoxCollider beamTrapCollider = beamTrap.gameObject.GetComponent<BoxCollider>();
		BoxCollider thisCollider = this.gameObject.GetComponent<BoxCollider>();
		
		if (beamTrapCollider && thisCollider)
		{
			// The beam trap's trigger volume is copied from this placeholder's BoxCollider when
			// both exist.
			beamTrapCollider.center = thisCollider.center;
			beamTrapCollider.size = thisCollider.size;
		}
		
		//arg if there was just some method way to do this, then we wouldnt have to have this mess here :/
		foreach (Transform component in transform)
		{
			
			GameObject temp;
			
			if ( component.name == "helper_light")
			{
				temp = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Laser/TrapPart_LaserLight"), component.position, Quaternion.identity);
				temp.name = "LaserTrap_Light";
				
				temp.transform.parent = assignedTrap.transform;
				temp.transform.localPosition = component.localPosition;
				temp.transform.localRotation = component.localRotation;
			}
			
			if ( component.name == "helper_beam")
			{
				// Each helper_beam becomes its own container holding emitters A and B and the
				// laser, laid out from the helper's pointA, pointB and las children. Any of these
				// may be missing, and its part is then skipped.
				GameObject thisBeam = new GameObject("beam");
				GameObject emitterA = null;
				GameObject emitterB = null;
				GameObject laser = null;
				
				//ok, heres our main laser thing, let's name it!
				thisBeam.name = "LaserTrap_Beam";
				
				//ok, lets parent it to the assigned Trap_Laser
				thisBeam.transform.parent = assignedTrap.transform;
				
				//now let's shift it to the shown helper laser, so that the laser appears in the right place!
				thisBeam.transform.localPosition = component.localPosition;
				thisBeam.transform.localRotation = component.localRotation;
				
				Transform pointA = component.Find("pointA");
				GameObject beam_beamA = pointA ? pointA.gameObject : null;
				
				if (beam_beamA)
				{
					emitterA = me.Spawn_Part_Emitter(beam_beamA, thisBeam);
					emitterA.transform.name = "LaserTrap_EmitterA";
				}
				
				Transform pointB = component.Find("pointB");
				GameObject beam_beamB = pointB ? pointB.gameObject : null;
				
				if (beam_beamB)
				{
					emitterB = me.Spawn_Part_Emitter(beam_beamB, thisBeam);
					emitterB.transform.name = "LaserTrap_EmitterB";
				}
				
				Transform las = component.Find("las");
				GameObject beam_Laser = las ? las.gameObject : null;
				
				if (beam_Laser)
				{
					laser = me.Spawn_Part_LaserBeam(beam_Laser, thisBeam);
					laser.name = "LaserTrap_Laser";
				}
			}
		}
		
		// RegisterParts runs after every beam container has been built, so that it sees all of the
		// parts.
		beamTrap.RegisterParts();
	}
	
	GameObject Spawn_Part_Emitter(GameObject spawnLoc, GameObject partOf)
	{
		GameObject thisEmitter = (GameObject)Instantiate(
			Resources.Load("Prefabs/Traps/Laser/TrapPart_Emitter"), spawnLoc.transform.position, Quaternion.identity);		
		
		thisEmitter.transform.SetParent(partOf.transform);
		
		thisEmitter.transform.localPosition = spawnLoc.transform.localPosition;
		thisEmitter.transform.localRotation = spawnLoc.transform.localRotation;
		thisEmitter.transform.localScale = spawnLoc.transform.localScale;
		
		return thisEmitter;
	}
	
	GameObject Spawn_Part_LaserBeam(GameObject las, GameObject partOf)
	{
		GameObject thisLaserBeam = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Laser/TrapPart_LaserBeam"), las.transform.position, Quaternion.identity);
		
		thisLaserBeam.transform.parent = partOf.transform;
		
		thisLaserBeam.transform.localPosition = las.transform.localPosition;
		// Euler angles are copied here, whereas the emitters copy the quaternion rotation.
		thisLaserBeam.transform.localEulerAngles = las.transform.localEulerAngles;
		thisLaserBeam.transform.localScale = las.transform.localScale;
		
		return thisLaserBeam;
	}





	
	/// <summary>
	/// Spawns the gas trap.
	/// </summary>
	void Spawn_Gas()
	{
		gasTrap = assignedTrap.GetComponent<TRAP_Gas>();
		
		if (gasTrap)
		{
			//set the nozzle count to 0
			gasTrap.nozzleCount = 0;
			
			//build a new list for the nozzles to go in
			gasTrap.nozzles = new List<GameObject>();
			
			//scan the parent object for valid pieces
			foreach (Transform piece in transform)
			{
				if (piece)
				{
					if (piece.name == "helper_gasvolume")
					{
						GameObject cloud = (GameObject)Instantiate(
							Resources.Load("Prefabs/Traps/Gas/GasVolume"), piece.position, Quaternion.identity);
						cloud.name = "GasVolume";
						
						cloud.transform.SetParent(assignedTrap.transform);
						
						cloud.transform.localScale = piece.localScale;
						
						GameObject fog = (GameObject)Instantiate(Resources.Load("Prefabs/Traps/Gas/GasVolume_Fog"), piece.position, Quaternion.identity);
						FogVolume cloudFog = fog.GetComponent<FogVolume>();
						fog.name = "GasVolume_Fog";
						
						fog.transform.SetParent(assignedTrap.transform);
						
						FogVolume mirrorData = piece.gameObject.GetComponent<FogVolume>();
						
						if (mirrorData)
						{
							// When the helper carries a FogVolume, its fogVolumeScale replaces the
							// helper scale set on the cloud above, so the cloud size follows the
							// fog data.
							cloud.transform.localScale = mirrorData.fogVolumeScale;
							cloudFog.fogVolumeScale = mirrorData.fogVolumeScale;
							gasTrap.fogVolume = cloudFog;
							
							//calculate visibility
							if (cloud.transform.localScale.x > cloud.transform.localScale.z)
							{
								// Visibility is twice the larger horizontal scale of the cloud.
								// Example: a scale of (30, y, 45) gives 90, which the trap's own
								// Visibility then lifts to 100.
								gasTrap.fogVolume.Visibility = 2*cloud.transform.localScale.x;
							}
							else
							{
								gasTrap.fogVolume.Visibility = 2*cloud.transform.localScale.z;
							}
							
							gasTrap.Visibility = gasTrap.fogVolume.Visibility;
							
							if (gasTrap.Visibility < 100) gasTrap.Visibility = 100;
							
							gasTrap.fogVolume.enabled = false;
							
							fog.transform.localPosition = piece.localPosition;
							fog.transform.localRotation = piece.localRotation;
							
						}
						else
						{
							// Without fog data on the helper, the fog instance is destroyed, and
							// gasTrap.fogVolume keeps whatever value it had before.
							Destroy(fog);
						}
						
						cloud.transform.localPosition = piece.localPosition;
						cloud.transform.localRotation = piece.localRotation;
						
						// If several helper_gasvolume children exist, the last one wins for fog,
						// gasVolume and particleVolume.
						gasTrap.fog = cloud;
						gasTrap.gasVolume = cloud.GetComponent<MeshRenderer>();
						
						ParticleSystem mote = cloud.gameObject.GetComponent<ParticleSystem>();
						
						if (mote)
						{
							gasTrap.particleVolume = mote;
							
							//safety switch
							if (piece.localScale.x < 1) piece.localScale = new Vector3(1, piece.localScale.y, piece.localScale.z);
							if (piece.localScale.z < 1) piece.localScale = new Vector3(piece.localScale.x, piece.localScale.y, 1);
							
							//should allow 1 mote per meter squared, effectivelt max of 100 motes per square meter, so 10k motes in a 10m by 10m area
							int quantity = (int)((piece.localScale.x*piece.localScale.z)/100);
							
							if (quantity < 1) quantity = 1;
							
							if (gasTrap.particleVolume)
							{
								////////////////////
								//Gas Particles Fix
								////////////////////
								var mainSettings = gasTrap.particleVolume.main;
								Color tempColor = mainSettings.startColor.color;
								// tempColor is a copy of the start color, so setting its alpha
								// here does not reach the particle system.
								tempColor.a = 1;
								
								gasTrap.particleVolume.transform.localScale = cloud.transform.localScale;
								
								var emissionSettings = gasTrap.particleVolume.emission;
								ParticleSystem.MinMaxCurve rate = emissionSettings.rate;

								rate.mode = ParticleSystemCurveMode.Constant;
								rate.constantMin = quantity; //Looks like rateMin is implemented as constantMin in 5.x
								rate.constantMax = quantity; //Looks like rateMax is implemented as constantMax in 5.x
								emissionSettings.rate = rate;
							}
						}
					}
					
					if (piece.name == "helper_nozzle")
					{
						
						GameObject shooter = (GameObject)Instantiate(
							Resources.Load("Prefabs/Traps/Gas/GasNozzle"), piece.position, Quaternion.identity);		

						shooter.name = "GasNozzle";
						shooter.transform.parent = assignedTrap.transform;
						
						shooter.transform.localPosition = piece.localPosition;
						shooter.transform.localRotation = piece.localRotation;
						shooter.transform.localScale = piece.localScale;
						
						gasTrap.nozzleCount++;	//increment count
						
						gasTrap.nozzles.Add(shooter);	//add it to the data
					}
				}
			}
		}
	}








}
