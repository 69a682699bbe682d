/*
 * Runs a nanite swarm trap that forms, roams a nav-node graph, and acts on the party when it
 * shares the player's node. Start snaps it to the nearest node, registers it with MobManager and
 * hides it. TriggerTrap starts the Coalesce animation, and CoalesceComplete then makes
 * SwarmIsActive true. From then on, DoUpdate either starts the DoDamage coroutine or rolls a
 * Wander step, and Update also starts DoDamage when the swarm reaches the player's node. The
 * Angry, Neutral and Friendly moods set the colour, the wander odds and whether it chases the
 * player, and dispersal ends with the object destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]

public class TRAP_NaniteSwarm : Trap
{
	[Serializable]
	public enum NaniteStates
	{
		Angry,
		Neutral,
		Friendly,
		Dead
	}

	private Animator anim;

	private NavNode myNode;

	private NavNode playerNode;

	/// <summary>
	/// Percent odds used by DoUpdate's wander roll. SetState overwrites it from one of the three
	/// per-mood values below.
	/// </summary>
	public int wanderChance = 70;

	public int wanderChance_angry = 100;

	public int wanderChance_neutral = 70;

	public int wanderChance_friendly;

	public bool pursuePlayer;

	/// <summary>
	/// Count of DoUpdate ticks left before an angry swarm calms down. It is rolled in SetState
	/// between angryMin and angryMax, both inclusive.
	/// </summary>
	private int angryDuration;

	public int angryMin = 3;

	public int angryMax = 8;

	public float DamageDelay = 3;

	/// <summary>
	/// Set while a DoDamage run is pending, so that Update does not start a second one.
	/// </summary>
	private bool DoDamageMode;

	/// <summary>
	/// Running total of DamageParty results. DoDamage disperses the swarm once it reaches dmgMax.
	/// </summary>
	private float dmgDealt;

	public float dmgMax = 0.2f;

	private MobManager MobManagerScript;

	public TRAP_NaniteSwarm.NaniteStates NaniteState;

	public Color color_angry;

	public Color color_friendly;

	public Color color_neutral;

	/// <summary>
	/// Stays true until CoalesceComplete, which keeps SwarmIsActive false while the swarm is still
	/// forming.
	/// </summary>
	private bool isForming = true;

	public ParticleSystem myParticle;

	public ParticleSystem mySubParticle;

	public bool doCoalesce = true;

	public Light myLight;

	private SlerpControl slerpControl;

	private NavNode wanderNode;

	private bool isWandering;

	private float _moveLerp;

	private float MoveSpeedMod;

	private CharacterExploreMover playerMover;

	private Vector3 _moveOrigin = new Vector3(0f, 0f, 0f);

	private Vector3 _moveTarget = new Vector3(0f, 0f, 0f);

	public Collider coll;

	public ContextualCursor context;

	/// <summary>
	/// Heals left before a friendly swarm disperses, rolled as Random.Range(1, 4), which gives 1 to
	/// 3.
	/// </summary>
	private int healDuration;

	private bool isDying;

	public bool isDead;

	public override void LoadFrom(TrapData data)
	{
		// Restores the swarm from its saved trap state. isLoadingTrap stays set until the end, so
		// SM_ShutDown does not count the objective again.
		base.LoadFrom(data);
		this.State = (Trap.TrapState)data.trapState;
		int savedState = data.trapState;
		if (savedState == (int)Trap.TrapState.Triggered || savedState == (int)Trap.TrapState.Active)
		{
			if (data.trapOn)
			{
				this.TriggerTrap();
			}
		}
		else if (savedState != (int)Trap.TrapState.Inactive)
		{
			if (savedState == (int)Trap.TrapState.Destroyed)
			{
				this.SM_ShutDown();
			}
			else if (savedState == (int)Trap.TrapState.Hacked)
			{
				// A hacked swarm comes back friendly with a fresh heal count. State is set to
				// Hacked after SetState, and the cursor is refreshed to match.
				this.healDuration = Random.Range(1, 4);
				this.SetState(TRAP_NaniteSwarm.NaniteStates.Friendly);
				this.State = Trap.TrapState.Hacked;
				base.UpdateCursor();
			}
		}
		this.isLoadingTrap = false;
	}

	public override void SM_ShutDown()
	{
		// Only a live shutdown adds to the mission's "PAR_TRAP" objective, not one replayed from a
		// save.
		if (!this.isLoadingTrap && Game.GetMission())
		{
			Game.GetMission().AdjustObjectiveAmount("PAR_TRAP", 1);
		}
		this.isDead = true;
		this.SetState(TRAP_NaniteSwarm.NaniteStates.Dead);
		this.State = Trap.TrapState.Destroyed;
		// Removing the collider and the context cursor stops the dead swarm from being clicked or
		// hovered.
		if (this.coll)
		{
			Destroy(this.coll);
		}
		if (this.context)
		{
			Destroy(this.context);
		}
	}

	public virtual void SM_PissedOffSwarm()
	{
		// Moods can change only while the swarm is fully formed and not dying or dead.
		if (this.SwarmIsActive())
		{
			this.SetState(TRAP_NaniteSwarm.NaniteStates.Angry);
			base.UpdateCursor();
		}
	}

	public virtual void SM_HackedSwarm()
	{
		if (this.SwarmIsActive())
		{
			this.healDuration = Random.Range(1, 4);
			this.SetState(TRAP_NaniteSwarm.NaniteStates.Friendly);
			this.State = Trap.TrapState.Hacked;
			base.UpdateCursor();
		}
	}

	public virtual void SM_DisperseSwarm()
	{
		print("swarm told to disperse");
		this.SM_ShutdownDisperse();
		base.UpdateCursor();
	}

	private bool SwarmIsActive()
	{
		// True only after coalescing has started and finished, before dispersal or death, and
		// outside the Inactive trap state. Update, DoUpdate and the SM_ handlers all gate on it.
		return !this.doCoalesce && !this.isForming && !this.isDying && !this.isDead && this.State != Trap.TrapState.Inactive;
	}

	public virtual void SetState(TRAP_NaniteSwarm.NaniteStates state)
	{
		// Each live mood sets the display name, the tint, the wander odds and pursuit. Angry also
		// rolls angryDuration. Dead changes nothing beyond NaniteState.
		this.NaniteState = state;
		TRAP_NaniteSwarm.NaniteStates naniteState = this.NaniteState;
		if (naniteState != TRAP_NaniteSwarm.NaniteStates.Angry)
		{
			if (naniteState != TRAP_NaniteSwarm.NaniteStates.Neutral)
			{
				if (naniteState == TRAP_NaniteSwarm.NaniteStates.Friendly)
				{
					this.ChangeSwarmName("Friendly Nanite Swarm");
					this.SetParticleColor(this.color_friendly);
					this.wanderChance = this.wanderChance_friendly;
					this.pursuePlayer = false;
				}
			}
			else
			{
				this.ChangeSwarmName("Nanite Swarm");
				this.SetParticleColor(this.color_neutral);
				this.wanderChance = this.wanderChance_neutral;
				this.pursuePlayer = false;
			}
		}
		else
		{
			this.ChangeSwarmName("Angry Nanite Swarm");
			this.SetParticleColor(this.color_angry);
			this.wanderChance = this.wanderChance_angry;
			this.angryDuration = Random.Range(this.angryMin, this.angryMax + 1);
			this.pursuePlayer = true;
		}
	}

	private void ChangeSwarmName(string name)
	{
		if (this.contextCursor)
		{
			this.contextCursor.ContextText = name;
		}
	}

	private void SetParticleColor(Color color)
	{
		if (this.myParticle)
		{
			// The same colour goes to both particle systems and the light, so the whole swarm
			// shows its mood.
			this.myParticle.startColor = color;
		}
		if (this.mySubParticle)
		{
			this.mySubParticle.startColor = color;
		}
		if (this.myLight)
		{
			this.myLight.color = color;
		}
	}

	public override void TriggerTrap()
	{
		// Runs only once, because trapOn is set at the end. The final State is Triggered.
		if (!this.trapOn && this.gameObject.activeInHierarchy)
		{
			this.gameObject.SetActive(true);
			this.State = Trap.TrapState.Active;
			this.State = Trap.TrapState.Triggered;
			this.doCoalesce = false;
			base.StartCoroutine(this.Coalesce());
			this.trapOn = true;
		}
	}

	public override void OnEnable()
	{
		// Caches the player's mover and its speed modifier the first time a PlayerControl exists.
		if (!this.playerMover && PlayerControl.GetInstance())
		{
			this.playerMover = PlayerControl.GetInstance().Mover;
			this.MoveSpeedMod = this.playerMover.MoveSpeedMod;
		}
		if (this.trapOn)
		{
			// If the object is re-enabled while dispersing, it is destroyed at once instead of
			// replaying the animation.
			if (this.isDying == true)
			{
				this.DisperseComplete();
			}
			else if (this.State == Trap.TrapState.Active || this.State == Trap.TrapState.Triggered)
			{
				this.anim.Play("IdleOn");
			}
		}
	}

	public override void Start()
	{
		this.isActive = false;
		base.UpdateCursor();
		if (!this.anim)
		{
			this.anim = this.gameObject.GetComponent<Animator>();
		}
		if (!this.slerpControl)
		{
			this.slerpControl = this.gameObject.GetComponent<SlerpControl>();
			// SlerpControl moves the swarm between nodes. Listener points it back at this object
			// for completion callbacks such as SM_SlerpControlComplete.
			this.slerpControl.startLoc = base.transform.position;
			this.slerpControl.Listener = this.gameObject;
		}
		if (!this.myNode)
		{
			this.myNode = Game.GetMap().FindNearestNodeTo(base.transform.position);
			if (this.myNode)
			{
				// Snaps the swarm onto its nav node, because all movement and player-overlap
				// checks compare nodes, not positions.
				base.transform.position = this.myNode.transform.position;
				this.SetRoom(this.myNode.GetRoom());
			}
		}
		this.playerMainScript = PlayerMain.GetInstance();
		this.MobManagerScript = MobManager.GetInstance();
		if (this.MobManagerScript)
		{
			this.MobManagerScript.AddSwarm(this);
		}
		InteractiveProp component = this.gameObject.GetComponent<InteractiveProp>();
		if (component)
		{
			component.ignoreDestructionLog = true;
		}
		// Setup ends with the object hidden. OnEnable runs again when it is re-enabled.
		this.gameObject.SetActive(false);
	}

	public virtual void SM_SlerpControlComplete(SlerpControl control)
	{
		this.isWandering = false;
	}

	public virtual IEnumerator Coalesce()
	{
		// Waits one frame before looking up the Animator and playing "Coalesce".
		yield return null;
		if (!this.anim)
		{
			this.anim = this.gameObject.GetComponent<Animator>();
		}
		this.anim.Play("Coalesce");
	}

	public virtual void SM_ShutdownDisperse()
	{
		// The leave sound plays only on the first call. Later calls just restart the "Disperse"
		// animation.
		if (!this.isDying)
		{
			this.isDying = true;
			base.PlayTrapSound("event:/env/props/trap/naniteswarm_leave");
		}
		if (!this.anim)
		{
			this.anim = this.gameObject.GetComponent<Animator>();
		}
		this.anim.Play("Disperse");
	}

	public virtual void CoalesceComplete()
	{
		this.isForming = false;
		this.isActive = true;
		base.UpdateCursor();
	}

	public virtual void DisperseComplete()
	{
		Destroy(this.gameObject);
	}

	public override void Update()
	{
		if (!this.doUpdate)
		{
			return;
		}
		if (!this.SwarmIsActive())
		{
			return;
		}
		// Starts one damage or heal pass when the swarm shares the player's node, and stops
		// wandering for that pass.
		if (!this.DoDamageMode && this.myNode == this.playerNode)
		{
			this.DoDamageMode = true;
			base.StartCoroutine(this.DoDamage());
			this.isWandering = false;
		}
	}

	/// <summary>
	/// A tick of swarm logic. It refreshes playerNode even while the swarm is not active, so
	/// Update's node comparison stays current.
	/// </summary>
	public virtual void DoUpdate()
	{
		if (this.State == Trap.TrapState.Inactive)
		{
			return;
		}
		this.playerNode = PlayerControl.GetCurrentNavNode();
		if (!this.SwarmIsActive())
		{
			return;
		}
		if (this.myNode == this.playerNode)
		{
			// The object must be active in the hierarchy, because StartCoroutine cannot run on an
			// inactive object.
			if (this.gameObject.activeInHierarchy)
			{
				this.DoDamageMode = true;
				base.StartCoroutine(this.DoDamage());
			}
		}
		else
		{
			TRAP_NaniteSwarm.NaniteStates naniteState = this.NaniteState;
			if (naniteState != TRAP_NaniteSwarm.NaniteStates.Angry)
			{
				if (naniteState != TRAP_NaniteSwarm.NaniteStates.Neutral)
				{
					if (naniteState == TRAP_NaniteSwarm.NaniteStates.Friendly)
					{
						this.SetParticleColor(this.color_friendly);
						this.wanderChance = this.wanderChance_friendly;
					}
				}
				else
				{
					this.SetParticleColor(this.color_neutral);
					this.wanderChance = this.wanderChance_neutral;
				}
			}
			else
			{
				// Anger counts down only on ticks spent away from the player. For example, a roll
				// of 3 means three such ticks before the swarm turns Neutral.
				this.angryDuration--;
				if (this.angryDuration == 0)
				{
					this.SetState(TRAP_NaniteSwarm.NaniteStates.Neutral);
				}
			}
			// Random.Range(0, 100) gives 0 to 99, so odds of 70 wander on 71 rolls out of 100, 100
			// always wanders, and 0 still wanders on a roll of 0.
			if (Random.Range(0, 100) <= this.wanderChance)
			{
				this.Wander();
			}
		}
	}

	private void Wander()
	{
		this.slerpControl.startLoc = this.myNode.transform.position;
		if (this.pursuePlayer)
		{
			List<NavNode> navNodes = Game.GetMap().GetNavNodes();
			// An angry swarm takes one pathfinding step toward the player's node. Other moods pick
			// a random linked node.
			this.wanderNode = new Pathfinder().FindStep(this.myNode, this.playerNode, navNodes);
		}
		else
		{
			this.wanderNode = this.myNode.links[Random.Range(0, this.myNode.links.Length)];
		}
		if (this.wanderNode && this.wanderNode.gameObject.activeInHierarchy)
		{
			// myNode is updated immediately, before the slerp finishes, so node checks treat the
			// swarm as already there.
			this.myNode = this.wanderNode;
			this.slerpControl.targetLoc = this.wanderNode.transform.position;
			this.slerpControl.SetBounce();
			this.slerpControl.go = true;
			this.SetRoom(this.wanderNode.GetRoom());
			this.isWandering = true;
		}
	}

	private IEnumerator DoDamage()
	{
		// A dispersing swarm does nothing more.
		if (this.isDying)
		{
			yield break;
		}
		TRAP_NaniteSwarm.NaniteStates naniteState = this.NaniteState;
		if (naniteState == TRAP_NaniteSwarm.NaniteStates.Angry)
		{
			this.dmgDealt += this.DamageParty();
			yield return new WaitForSeconds(this.DamageDelay);
			this.DoDamageMode = false;
		}
		else if (naniteState == TRAP_NaniteSwarm.NaniteStates.Neutral)
		{
			// A neutral swarm that meets the player turns Angry and damages the party on that same
			// pass.
			this.SetState(TRAP_NaniteSwarm.NaniteStates.Angry);
			this.dmgDealt += this.DamageParty();
			yield return new WaitForSeconds(this.DamageDelay);
			this.DoDamageMode = false;
		}
		else if (naniteState == TRAP_NaniteSwarm.NaniteStates.Friendly)
		{
			// Each friendly contact heals once. When healDuration reaches 0, the swarm disperses
			// and the damage-cap check is skipped.
			this.HealParty();
			this.healDuration--;
			if (this.healDuration <= 0)
			{
				this.SM_ShutdownDisperse();
				yield break;
			}
		}
		// Once the total damage reaches dmgMax, the swarm leaves.
		if (!(this.dmgDealt < this.dmgMax))
		{
			this.SM_ShutdownDisperse();
		}
	}

	public virtual void Nanite_OnMouseUpAsButton()
	{
		// A click fires the disarm event only on a live swarm, with the player free to act and
		// within reach.
		if (this.SwarmIsActive() == true && !PlayerControl.IsLocked() && this.disarm_eventTrigger)
		{
			if (this.PlayerIsWithinReach())
			{
				this.disarm_eventTrigger.Trigger();
			}
		}
	}
}
