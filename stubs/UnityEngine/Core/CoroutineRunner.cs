// Stand-in helper (UnityEngine internals): the coroutine scheduler (yield null, WaitForSeconds on scaled time, WaitForEndOfFrame, AsyncOperation, nested Coroutine and IEnumerator).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps one list of coroutines, each with a stack of nested enumerators. Start steps a new one
	/// at once. RunFrame resumes those waiting on a frame, time or an operation after Update.
	/// RunEndOfFrame resumes the WaitForEndOfFrame ones and drops stopped or finished entries. A
	/// finished coroutine resumes its waiters immediately.
	/// </summary>
	internal static class CoroutineRunner
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Operation, Coroutine }

		static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Console.Error.WriteLine("StartCoroutine: routine is null (" + owner.GetType().FullName + ")");
				return null;
			}
			GameObject go = owner.m_gameObject;
			if (!Object.IsAlive(owner) || (object)go == null || !go.activeInHierarchy || go.IsAsset)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + ((object)go == null ? "?" : go.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_running.Add(c);
			Step(c);
			return c;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine c)
		{
			c.lastStepFrame = Time.frameCount;
			while (true)
			{
				if (c.stopped || c.finished) return;
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.LogException(e);
					Finish(c);
					return;
				}
				if (c.stopped) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y == null) { c.wait = Wait.NextFrame; return; }
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null)
				{
					c.wait = Wait.Seconds;
					c.resumeAt = Time.time + ws.m_Seconds;
					return;
				}
				if (y is WaitForEndOfFrame) { c.wait = Wait.EndOfFrame; return; }
				AsyncOperation op = y as AsyncOperation;
				if (op != null)
				{
					c.wait = Wait.Operation;
					c.waitOperation = op;
					return;
				}
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (other.finished) continue;
					c.wait = Wait.Coroutine;
					if (other.waiters == null) other.waiters = new List<Coroutine>();
					other.waiters.Add(c);
					return;
				}
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				c.wait = Wait.NextFrame;
				return;
			}
		}

		// A finished coroutine resumes the ones that yielded it, at once.
		static void Finish(Coroutine c)
		{
			c.finished = true;
			List<Coroutine> waiters = c.waiters;
			c.waiters = null;
			if (waiters == null) return;
			foreach (Coroutine w in waiters)
			{
				if (w.stopped || w.finished || !OwnerRunning(w)) continue;
				w.waitOperation = null;
				Step(w);
			}
		}

		static bool OwnerRunning(Coroutine c)
		{
			return Object.IsAlive(c.owner) && (object)c.owner.m_gameObject != null && c.owner.m_gameObject.activeInHierarchy;
		}

		// After Update: everything that waits for a frame, for time or for an operation.
		internal static void RunFrame()
		{
			int n = s_running.Count;
			for (int i = 0; i < n && i < s_running.Count; i++)
			{
				Coroutine c = s_running[i];
				if (c.stopped || c.finished) continue;
				if (!OwnerRunning(c)) { c.stopped = true; continue; }
				if (c.lastStepFrame == Time.frameCount) continue;
				bool ready;
				switch (c.wait)
				{
					case Wait.NextFrame: ready = true; break;
					case Wait.Seconds: ready = Time.time >= c.resumeAt; break;
					case Wait.Operation: ready = c.waitOperation == null || c.waitOperation.isDone; break;
					default: ready = false; break;
				}
				if (!ready) continue;
				c.waitOperation = null;
				Step(c);
			}
		}

		// Late in the frame: the ones that yielded WaitForEndOfFrame.
		internal static void RunEndOfFrame()
		{
			int n = s_running.Count;
			for (int i = 0; i < n && i < s_running.Count; i++)
			{
				Coroutine c = s_running[i];
				if (c.stopped || c.finished || c.wait != Wait.EndOfFrame) continue;
				if (!OwnerRunning(c)) { c.stopped = true; continue; }
				Step(c);
			}
			s_running.RemoveAll(x => x.stopped || x.finished);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
		{
			foreach (Coroutine c in s_running)
			{
				if (!ReferenceEquals(c.owner, owner) || c.stopped || c.finished) continue;
				if ((routine != null && ReferenceEquals(c.root, routine)) || (coroutine != null && ReferenceEquals(c, coroutine)) || (methodName != null && c.methodName == methodName))
					c.stopped = true;
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_running)
				if (ReferenceEquals(c.owner, owner)) c.stopped = true;
		}

		internal static void Clear()
		{
			foreach (Coroutine c in s_running) c.stopped = true;
			s_running.Clear();
		}
	}
}
