// Stand-in for the engine's yield instructions (UnityEngine): YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine and AsyncOperation, read by the coroutine runner.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal bool stopped;
		internal CoroutineRunner.Wait wait;
		internal float resumeAt;
		internal AsyncOperation waitOperation;
		internal int lastStepFrame = -1;
		internal List<Coroutine> waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	// An operation that completes over frames (scene loads, unloads); the services complete it.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			progress = 1f;
			isDone = true;
		}
	}
}
