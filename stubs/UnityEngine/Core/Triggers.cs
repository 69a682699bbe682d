// Stand-in for the engine's trigger contacts (UnityEngine physics): each frame, before Update, a collider marked
// isTrigger and another enabled collider on an active object whose world bounds begin to overlap both get
// OnTriggerEnter(the other), and OnTriggerExit(the other) when they stop; sent as SendMessage sends. A pair whose
// collider is destroyed, disabled or deactivated is dropped without a message.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Triggers
	{
		static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		internal static void Step()
		{
			List<Collider> live = new List<Collider>();
			Dictionary<Collider, int> order = new Dictionary<Collider, int>();
			foreach (Object o in EngineHost.FindLive(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (!c.enabled || !(c is BoxCollider || c is SphereCollider)) continue;
				order[c] = live.Count;
				live.Add(c);
			}
			s_touching.RemoveWhere(pair => !order.ContainsKey(pair.Item1) || !order.ContainsKey(pair.Item2));
			var entered = new List<(Collider, Collider)>();
			var exited = new List<(Collider, Collider)>();
			foreach (Collider trigger in live)
			{
				if (!trigger.isTrigger) continue;
				Bounds a = trigger.bounds;
				foreach (Collider other in live)
				{
					if (other == trigger || other.gameObject == trigger.gameObject) continue;
					// A pair of triggers is one contact, kept under the earlier of the two.
					if (other.isTrigger && order[other] < order[trigger]) continue;
					var pair = (trigger, other);
					bool overlap = Overlap(a, other.bounds);
					if (overlap && s_touching.Add(pair)) entered.Add(pair);
					else if (!overlap && s_touching.Remove(pair)) exited.Add(pair);
				}
			}
			foreach ((Collider, Collider) pair in exited) Send(pair, "OnTriggerExit");
			foreach ((Collider, Collider) pair in entered) Send(pair, "OnTriggerEnter");
		}

		static void Send((Collider trigger, Collider other) pair, string message)
		{
			Messages.Send(pair.trigger.gameObject, message, pair.other, true, SendMessageOptions.DontRequireReceiver);
			Messages.Send(pair.other.gameObject, message, pair.trigger, true, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			return alo.x <= bhi.x && blo.x <= ahi.x && alo.y <= bhi.y && blo.y <= ahi.y && alo.z <= bhi.z && blo.z <= ahi.z;
		}

		internal static void Reset()
		{
			s_touching.Clear();
		}
	}
}
