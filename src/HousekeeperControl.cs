/*
 * Drives a boss encounter. It counts player actions reported by its beams, spawns encounter mobs
 * at alternating spawn points, and eventually starts the final fight. Monitor materials and a
 * light fade toward a target color each frame in Update, while SetColor only sets the target and
 * restarts the blend. The SM_ methods are entry points for the awaken, deploy-beams and die
 * events, and inspector test flags in Update replay these states. The encounter ends in one of two
 * ways: a beam reports the solved color mix through SolutionCheck, or mobsSpawnLimit spawns have
 * already happened. Both routes run DestroyBeams and TriggerBossFight, which sets locked so later
 * Action calls are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HousekeeperControl : MonoBehaviour
{
	//Animation
	public Animator anim;
	//Light Up Eyes
	public GameObject[] myMonitors;
    /// <summary>
    /// One material per monitor renderer, collected in Start; Update writes the blended color into
    /// each one.
    /// </summary>
    private List<Material> myMats = new List<Material>();
    private Color currentColor;
	private Color targetColor;
	private Color tempColor;
	private bool doColorLerp;
	/// <summary>
	/// Blend progress from 0 to 1. At colorSpeed 1 a blend takes about one second, and at
	/// colorSpeed 2 about half a second.
	/// </summary>
	private float l = 0;
	public float colorSpeed = 1.0f;
	
	public  Light  myLight;
	
	//TESTING
	public bool doAwakeTest;
	public bool doTestColor;
	public bool doAngryTest;
	public bool doDeployTest;
	public bool doDieTest;
	public Color testColor;
	public Color complimentColor; //The color to set to when in defensive mode
	private Color defaultColor;
	public Color angryColor;
	private bool isAwake;
	private bool isAngry;
	//Check if mobs exist, spawn mobs
	private int actionCount = 0; //Advance action count with each action
	public int triggerCount = 5; //How many actions until we make stuff happen
	private int mobsSpawned;
	public int mobsSpawnLimit = 5; //How many mobs to spawn before continuing
	public GameObject spawnLoc_01;
	public GameObject spawnLoc_02;
	private List<Enemy_AI_Explore> spawns = new List<Enemy_AI_Explore>();
	/// <summary>
	/// Flipped after each spawn, so spawns alternate between spawnLoc_01 and spawnLoc_02, starting
	/// with spawnLoc_01.
	/// </summary>
	private bool alt = true;
	
	//Beams
	public List<Housekeeper_Beam> myBeams = new List<Housekeeper_Beam>();
	public Animator myBeamsAnim;
	private bool beamsDeployed = false;
	public GameObject beamExplosion;
	public EncounterGroup[] encounters;
	public GameObject battleroom;
	
	
	//Taunt Control
	public List<Shout> Taunts = new List<Shout>();
	int tauntIndex;
	
	/// <summary>
	/// Set on the first SolutionCheck call, so the solved sequence runs once.
	/// </summary>
	private bool solved;
	public Shout solvedShout;
	public float solvedDelay = 3;
	public EncounterGroup omegaUnit;
	public Cutscene forceLook; //Cutscene force the player to look at the monster
	public EventTrigger_CombatEnds combatCompleteTrigger;
	/// <summary>
	/// Set by TriggerBossFight; once true, Action returns at once, so no more turns or spawns
	/// happen.
	/// </summary>
	private bool locked = false;
	public Room myRoom;
	
	private MusicPlayer MP;
	/// <summary>
	/// Filled by GetInstance on its first call.
	/// </summary>
	[System.NonSerialized]
	private static HousekeeperControl _instance;
	
	public string FMOD_AwakeBark			= "Boss_3/Bark/Housekeeper_Awake";
	public string FMOD_DeployBeams			= "Boss_3/SFX/Housekeeper_Deploy_Beams";
	public string FMOD_PuzzleSolved			= "Boss_3/SFX/Housekeeper_Beams_Detonate";
	public string FMOD_EnemySpawn			= "Boss_3/SFX/Housekeeper_Spawn_Turrets";
	
	/// <summary>
	/// Unless the game is quitting, deactivates each beam that still exists.
	/// </summary>
	public void  OnDestroy (){
		if (Game.IsQuitting)
			return;
		
		//Kill Beams
		foreach (Housekeeper_Beam b in myBeams){
			if (b)
			{
				b.gameObject.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// MusicPlayer is looked up lazily and cached in MP, and playback is skipped if none is found;
	/// the other entry points use the same pattern.
	/// </summary>
	public void  SM_Awaken (){
		if (!MP) MP = MusicPlayer.GetInstance();
		if (MP) MP.PlayAmbientEffect(FMOD_AwakeBark, gameObject);
		StartCoroutine (SetAwake (true));
	}
	
	public void  SM_Deploy (){
		if (!MP) MP = MusicPlayer.GetInstance();
		if (MP) MP.PlayAmbientEffect(FMOD_DeployBeams, gameObject);
		StartCoroutine (DeployBeams());
	}
	
	/// <summary>
	/// Fades the monitors to black and sets isDead only when an animator is assigned; the
	/// destruction is logged with the map either way.
	/// </summary>
	public void  SM_Die (){
		if (anim)
		{
			SetColor (Color.black);
			anim.SetBool ("isDead", true);
		}
		if (Game.GetMap()) Game.GetMap().LogDestruction(gameObject, this);
	}
	
	/// <summary>
	/// Reached from a target prism that shows green. Later calls return early. Beams lose their
	/// interaction components, and the beam teardown and the boss fight start as parallel
	/// coroutines.
	/// </summary>
	public void  SolutionCheck (){
		if (solved) return;
		solved = true;
		if (!MP) MP = MusicPlayer.GetInstance();
		if (MP) MP.PlayAmbientEffect(FMOD_PuzzleSolved, gameObject);
		foreach (Housekeeper_Beam b in myBeams){
			if (b) b.SolutionLock();
		}
		ShoutOut.GetInstance().CreateShout (solvedShout);
		StartCoroutine (DestroyBeams());
		StartCoroutine (TriggerBossFight());
	}
	
	//Call Taunts
	private void  Taunt (){
		// Taunts play in list order, one per call, and tauntIndex is never reset.
		ShoutOut.GetInstance().CreateShout (Taunts[tauntIndex]);
		tauntIndex++;
	}
	
	/// <summary>
	/// currentColor ends as the color of the last monitor that has a renderer, and that becomes
	/// defaultColor. The monitors are then blacked out, but currentColor stays at defaultColor, so
	/// the first blend starts from that color rather than from black.
	/// </summary>
	public void  Start (){
		myRoom = Game.GetMap().FindNearestNodeTo(transform.position).GetRoom();
		foreach (GameObject ui in myMonitors){
			if (ui)
			{
				myMats.Add (ui.GetComponent<Renderer>().material);
				currentColor = ui.GetComponent<Renderer>().material.GetColor ("_Color");
			}
		}
		defaultColor = currentColor;
		if (myLight) myLight.color = currentColor;
		foreach (Material mat in myMats){
			if (mat)
			{
				mat.SetColor ("_Color", Color.black);
				mat.SetColor ("_EmissionColor", Color.black);
			}
		}
	}
	
	/// <summary>
	/// Marks the controller awake without the delayed color fade that SetAwake performs.
	/// </summary>
	public void  Init (){
		isAwake = true;
		if (anim) anim.SetBool ("isAwake", true);
	}
	
	/// <summary>
	/// Each call ends an explore turn and updates mobs in myRoom. Every triggerCount-th call then
	/// either spawns a mob or starts the finale. With both counts at 5, the 25th action spawns the
	/// fifth mob, and the 30th starts the boss fight.
	/// </summary>
	public void  Action (){
		if (locked) return;
		Game.OnExploreTurnOver();
		Game.OnPlayerMovedEnd();
		MobManager.GetInstance().UpdateMobs(myRoom);
		//Do action count stuff
		actionCount++;
		if (actionCount >= triggerCount)
		{
			actionCount = 0;
			if (mobsSpawned < mobsSpawnLimit) //If too few mobs have spawned, spawn more
			{
				Taunt();
				if (!MP) MP = MusicPlayer.GetInstance();
				if (MP) MP.PlayAmbientEffect(FMOD_EnemySpawn, gameObject);

				mobsSpawned++;
				// The encounter copy is only used to place its mob and is destroyed at the end of
				// this block. The spawned mob can open doors and has OnSpotEnemy called right
				// away.
				var _encounter = Instantiate (encounters[Random.Range(0, encounters.Length)]);
				_encounter.BattleroomOverride = battleroom;
				Enemy_AI_Explore _turretSpawn;
				if (alt == true)
				{
					_turretSpawn = MobPlacer.SpawnEncounter(_encounter, spawnLoc_01.transform.position);
				}
				else
				{
					_turretSpawn = MobPlacer.SpawnEncounter(_encounter, spawnLoc_02.transform.position);
				}
				spawns.Add (_turretSpawn);
				_turretSpawn.canOpenDoors = true;
				_turretSpawn.gameObject.SetActive (true);
				_turretSpawn.Prime();
				_turretSpawn.OnSpotEnemy();
				alt = !alt;
				Destroy (_encounter.gameObject);
			}
			else //Set off final boss battle
			{
				Taunt();
				forceLook.TriggerCutscene();
				// Makes the next Update fade the monitors to testColor.
				doTestColor = true;
				
				StartCoroutine (DestroyBeams());
				StartCoroutine (TriggerBossFight());
			}
		}
	}
	
	/// <summary>
	/// Locks Action first and destructs the spawned mobs. After solvedDelay seconds it arms the
	/// combat-complete trigger, then spawns omegaUnit at the world origin and starts the fight.
	/// </summary>
	private IEnumerator TriggerBossFight()
	{
		locked = true;
		foreach (Enemy_AI_Explore m in spawns)
		{
			if (m) m.Destruct();
		}
		yield return new WaitForSeconds(solvedDelay);
		//Trigger victory function for combat complete
		combatCompleteTrigger.SetIsActive(true);
		combatCompleteTrigger.Init();
		//Spawn final fightGroup
		
		var _bossGroup = MobPlacer.SpawnEncounter(omegaUnit, Vector3.zero);
		_bossGroup.StartFight ();
		
	}
	
	/// <summary>
	/// Resets the action count and fades to complimentColor. The beam animator runs for 4.5 seconds
	/// and is then disabled, and one more frame passes before each beam is activated and
	/// initialized.
	/// </summary>
	public IEnumerator DeployBeams()
	{
		actionCount = 0;
		SetColor (complimentColor);
		beamsDeployed = true;
		myBeamsAnim.enabled = true;
		if (myBeamsAnim)
			myBeamsAnim.SetBool ("doDeploy", true);
		yield return new WaitForSeconds (4.5f);
		myBeamsAnim.enabled = false;
		yield return null;
		foreach (Housekeeper_Beam b in myBeams){
			if (b)
			{
				b.gameObject.SetActive (true);
				b.Init ();
			}
		}
	}
	/// <summary>
	/// After 4.5 seconds, removes the beams one at a time, 0.2 seconds apart, with an explosion at
	/// each. Beams that no longer exist add no delay.
	/// </summary>
	public IEnumerator DestroyBeams()
	{
		
		beamsDeployed = false;
		yield return new WaitForSeconds(4.5f);
		foreach (Housekeeper_Beam b in myBeams){
			if (b)
			{
				if (beamExplosion)
				{
					var _explode = Instantiate (beamExplosion);
					_explode.transform.position = b.gameObject.transform.position;
				}
				b.gameObject.SetActive (false);
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
	
	/// <summary>
	/// Restores animator state from the flags on re-enable. When both flags are set, the angry
	/// state plays last.
	/// </summary>
	public void  OnEnable (){
		if (isAwake)
		{
			anim.Play("Housekeeper_Idle");
			anim.SetBool ("isAwake", true);
		}
		if (isAngry)
		{
			anim.Play("Housekeeper_Angry");
			anim.SetBool ("isAngry", true);
		}
	}
	
	/// <summary>
	/// The animator bool changes at once; the color fade to defaultColor or to black starts one
	/// second later.
	/// </summary>
	public IEnumerator SetAwake(bool a)
	{
		isAwake = a;
		anim.SetBool ("isAwake", isAwake);
		yield return new WaitForSeconds (1);
		if (isAwake) SetColor (defaultColor);
		else SetColor (Color.black);
	}
	
	/// <summary>
	/// Fades to angryColor whether a is true or false.
	/// </summary>
	public void  SetAngry ( bool a  ){
		isAngry = a;
		anim.SetBool ("isAngry", isAngry);
		SetColor (angryColor);
	}
	
	public void  Update (){
		if (doColorLerp)
		{
			
			l+= Time.deltaTime * colorSpeed;
			tempColor = Color.Lerp (currentColor, targetColor, l);
			// At l >= 1 the blend snaps to the target and stops. At 60 frames per second with
			// colorSpeed 1, that takes about 60 frames.
			if (l >= 1) 
			{
				tempColor = targetColor;
				currentColor = targetColor;
				doColorLerp = false;
			}
			
			foreach (Material mat in myMats){
				if (mat)
				{
					mat.SetColor ("_Color", tempColor);
					mat.SetColor ("_EmissionColor", tempColor);
				}
			}
			if (myLight) myLight.color = tempColor;
		}
		
		// Each test flag is cleared before its action runs, so one inspector toggle fires it once.
		if (doTestColor)
		{
			doTestColor = false;
			SetColor (testColor);
		}
		
		if (doAngryTest)
		{
			doAngryTest = false;
			SetAngry (!isAngry);
		}
		
		if (doAwakeTest)
		{
			doAwakeTest = false;
			StartCoroutine (SetAwake(!isAwake));
		}
		if (doDeployTest)
		{
			doDeployTest = false;
			// When the beams are deployed, the deploy test retracts them only through the animator
			// and does not touch the beam objects.
			if (beamsDeployed)
			{
				beamsDeployed = false;
				myBeamsAnim.enabled = true;
				if (myBeamsAnim)
				{
					myBeamsAnim.SetBool ("doDeploy", false);
					myBeamsAnim.Play ("Housekeeper_Beams_Idle");
				}
			}
			else
			{
				StartCoroutine (DeployBeams());
			}
		}
		if (doDieTest)
		{
			doDieTest = false;
			StartCoroutine (DestroyBeams());
		}
	}
	/// <summary>
	/// currentColor changes only when a blend completes, so calling this mid-fade blends from the
	/// last completed color, not from the color on screen.
	/// </summary>
	private void  SetColor ( Color c  ){
		targetColor = c;
		doColorLerp = true;
		l = 0;
	}
	
	public static HousekeeperControl GetInstance()
    {
        // Unity's null check also treats a destroyed instance as null, so a new lookup happens
        // after destruction.
        if(_instance == null)
        {
            _instance = (HousekeeperControl)FindObjectOfType(typeof(HousekeeperControl));
        }
        return _instance;
    }
}
