/*
 * On Awake, creates the disarmEvent prefab as a child at the local origin and sets up its
 * LaserTrapDisarmHook with trap, so the hook is ready before Start runs.
 */
using System;
using UnityEngine;

[Serializable]
public class LaserTrap_Disarm : MonoBehaviour
{
	public BeamTrap trap;

	public GameObject disarmEvent;

	private LaserTrapDisarmHook eventHook;

	private GameObject @event;

	private ContextualCursor contextCursor;

	public GameObject deathEffect;

	public virtual void Awake()
	{
		contextCursor = gameObject.GetComponent<ContextualCursor>();
		@event = UnityEngine.Object.Instantiate<GameObject>(disarmEvent);
		@event.transform.parent = transform;
		@event.transform.localPosition = new Vector3(0f, 0f, 0f);
		eventHook = @event.GetComponent<LaserTrapDisarmHook>();
		eventHook.Init(trap);
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}
}
