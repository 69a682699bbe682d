/*
 * Fires a linked trap when the player enters its node or hits its collider, and lets the player
 * disarm it by clicking within range. It becomes active through Init, LinkToTrap or a loaded save.
 * TriggerTrap raises the map alarm and fires the trap control, unless an optional event trigger
 * with a party-class condition takes the event path instead. The disarm and reset messages toggle
 * isActive and keep the contextual cursor in step with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class TrapTrigger : MonoBehaviour
{
	public bool TriggerOn_EnterNode = false;
	public bool TriggerOn_CameraSpots = false;
	public bool TriggerOn_Collision = false;
	public bool TriggerOn_SendMessage = false;
	public bool isActive = false;
	[HideInInspector]
	public TrapTriggerControl trapControl;
	[HideInInspector]
	public TrapControl trapLink;
	public EventTrigger eventTrigger;
	public List<EventOption_Class.ClassCategory> requiredPartyMembers = new List<EventOption_Class.ClassCategory>();
	public EventTrigger disarm_eventTrigger;
	public float disarm_range = (float)100.0;
	protected ContextualCursor contextCursor;
	protected bool _validMouseDown = false;
	public bool doUpdate = true;
	protected MusicPlayer MP;
	protected Map map;
	public string FMOD_trippedSound = String.Empty;
	public string FMOD_disarmSound = String.Empty;

	/// <summary>
	/// Saves only the GameObject name, used as the tag for matching on load, and the active flag.
	/// </summary>
	public virtual object Serialize()
	{
		TrapTriggerData data = new TrapTriggerData();
		data.trapTriggerTag = gameObject.name;
		data.isActive = isActive;
		return data;
	}

	public virtual void LoadFrom(TrapTriggerData data)
	{
		isActive = data.isActive;
	}

	public virtual void SetDoUpdate(bool shouldUpdate)
	{
		doUpdate = shouldUpdate;
	}

	public virtual void SM_TrapTrigger()
	{
		if (TriggerOn_EnterNode) TriggerTrap();
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// Only a collider tagged PlayerTrapCollider fires the trap, and only when
		// TriggerOn_Collision is set.
		if (!(string.IsNullOrEmpty(other.gameObject.tag))) if (other.gameObject.tag == "PlayerTrapCollider" && TriggerOn_Collision) TriggerTrap();
	}

	public virtual void TriggerTrap()
	{
		if (isActive)
		{
			if (!(map)) map = Game.GetMap();
			// Each trigger while active adds 0.1 to the map's alarm level, even when the condition
			// sends it to the event instead of the trap.
			if ((bool) map) map.AdjustAlarmLevel((float)0.1);
			if ((bool) trapControl)
			{
				if ((bool) eventTrigger)
				{
					// With an event trigger set, the event replaces the trap only when a required
					// class is alive in the party. An empty class list always falls through to the
					// trap.
					if (CheckEventConditions()) eventTrigger.Trigger();
					else
					{
						if (MP != null && FMOD_trippedSound != string.Empty) MP.PlaySound(FMOD_trippedSound, gameObject);
						trapControl.Triggered();
					}
				}
				else
				{
					if (MP != null && FMOD_trippedSound != string.Empty) MP.PlaySound(FMOD_trippedSound, gameObject);
					trapControl.Triggered();
				}
			}
			if ((bool) trapLink) trapLink.Triggered();
		}
	}

	public virtual void SM_DisarmFailed()
	{
		if (MP != null && FMOD_trippedSound != string.Empty) MP.PlayAmbientEffect(FMOD_trippedSound, gameObject);
		trapControl.Triggered();
	}

	public virtual void Init(TrapTriggerControl t)
	{
		// Keeps an existing controller link and fills it only when empty, but always activates the
		// trigger.
		if (!(trapControl)) trapControl = t;
		isActive = true;
	}

	public virtual void LinkToTrap(TrapControl t)
	{
		if (!(trapLink)) trapLink = t;
		isActive = true;
	}

	public virtual void Deactivate()
	{
		// Destroys only this component; the GameObject and its other components remain.
		UnityEngine.Object.Destroy(this);
	}

	public virtual void OnMouseDown()
	{
		if (!(PlayerControl.IsLocked())) _validMouseDown = true;
	}

	public virtual void OnMouseUpAsButton()
	{
		// A click disarms only if the press began here while the player was unlocked. The trap
		// must also still be active, a disarm event must exist, and the player must be within
		// disarm_range.
		if (_validMouseDown && !(PlayerControl.IsLocked()) && isActive && (bool) disarm_eventTrigger && PlayerIsWithinReach()) disarm_eventTrigger.Trigger();
	}

	public virtual void OnMouseUp()
	{
		_validMouseDown = false;
	}

	public virtual void SM_Reset()
	{
		isActive = true;
		UpdateCursor();
	}

	public virtual void SM_Disarmed()
	{
		isActive = false;
		UpdateCursor();
	}

	protected virtual bool CheckEventConditions()
	{
		bool b = false;
		if (requiredPartyMembers.Count > 0)
		{
			IEnumerator enumerator = ((IEnumerable)requiredPartyMembers).GetEnumerator();
			while (enumerator.MoveNext())
			{
				EventOption_Class.ClassCategory classCategory = (EventOption_Class.ClassCategory)enumerator.Current;
				if (REQ_DoesPartyContainClass(classCategory.ToString())) b = true;
			}
		}
		return b;
	}

	protected virtual bool REQ_DoesPartyContainClass(string className)
	{
		bool b = true;
		GameObject[] playerParty = Storyteller.GetPlayerMain().GetPlayerParty();
		int i = 0;
		for (int len = ((playerParty != null) ? playerParty.Length : 0); i < len; i++)
		{
			if ((bool)playerParty[i])
			{
				GameObject playerCharacter = playerParty[i];
				PlayerCharacter component = playerCharacter.GetComponent<PlayerCharacter>();
				// A member counts only when its class name matches and it is alive. Null party
				// slots are skipped.
				if (component.Class.InternalName.ToString() == className && component.GetIsAlive() == b) return true;
			}
		}
		return false;
	}

	public virtual void Start()
	{
		if (!(MP)) MP = MusicPlayer.GetInstance();
		if (isActive) UpdateCursor();
		InteractiveProp component = gameObject.GetComponent<InteractiveProp>();
		if ((bool)component) component.ignoreDestructionLog = true;
	}

	public virtual void UpdateCursor()
	{
		if (!(contextCursor))
		{
			contextCursor = gameObject.GetComponent<ContextualCursor>();
			if (!(contextCursor)) contextCursor = gameObject.AddComponent<ContextualCursor>();
		}
		contextCursor.ContextRange = disarm_range;
		contextCursor._isActive = isActive;
		if (!(isActive)) contextCursor.OnMouseExit();
	}

	protected virtual bool PlayerIsWithinReach()
	{
		// Returns true when the player is at most disarm_range away, so exactly 100 units counts
		// with the default range.
		return ((!((double) Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) <= disarm_range)) ? false : true);
	}
}
