// Stand-in for the engine's MonoBehaviour (UnityEngine): the base of game scripts; coroutines and print. Messages (Awake, Start, Update, ...) come from the frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;       // Awake sent
		internal bool m_enableSent;   // OnEnable sent and no OnDisable since
		internal bool m_started;      // Start/Main sent

		public Coroutine StartCoroutine(IEnumerator routine) { return CoroutineRunner.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Pick(GetType(), methodName, value, true);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started! (" + GetType().FullName + ")");
				return null;
			}
			object result;
			if (!Messages.Invoke(this, m, value, true, out result)) return null;
			return CoroutineRunner.Start(this, (IEnumerator)result, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine, null, null); }

		public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, null, routine, null); }

		public void StopCoroutine(string methodName) { CoroutineRunner.Stop(this, null, null, methodName); }

		public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
