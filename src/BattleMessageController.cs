/*
 * Unity component whose Start, Update and Main bodies are all empty.
 */
using System;

[Serializable]
public class BattleMessageController : UnityEngine.MonoBehaviour
{
	public BattleMessageController()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
