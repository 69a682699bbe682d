/*
 * Base trap component with empty hooks. SM_Ignite clears doReset, sets doIgnite and starts the
 * TriggerParticle coroutine, which does nothing unless a subclass overrides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]

public class TrapComponent : MonoBehaviour
{
	public bool doIgnite;

	public bool doReset;

	public virtual void SM_Ignite()
	{
		this.doReset = false;
		this.doIgnite = true;
		base.StartCoroutine(this.TriggerParticle());
	}

	public virtual IEnumerator SM_ShutDown()
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual IEnumerator SM_Reset()
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual void SM_Prep()
	{
	}

	public virtual IEnumerator TriggerParticle()
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}
}
