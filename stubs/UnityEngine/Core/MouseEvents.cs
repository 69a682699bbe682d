// Stand-in for the engine's mouse events (UnityEngine's SendMouseEvents): each frame, before Update, the collider the
// pointer is on (that of the object the host points at: enabled, on an active object) has its object, or its
// rigidbody's, get OnMouseEnter and OnMouseOver as the pointer comes onto it, OnMouseOver each frame it stays, and
// OnMouseExit as the pointer leaves it; sent as SendMessage sends.
namespace UnityEngine
{
	public static class MouseEvents
	{
		// The object the host's pointer is on (null: none).
		public static GameObject Pointed;

		static GameObject s_last;

		internal static void Step()
		{
			Collider c = Object.IsAlive(Pointed) && Pointed.activeInHierarchy ? Pointed.GetComponent<Collider>() : null;
			Rigidbody body = c != null && c.enabled ? c.GetComponentInParent<Rigidbody>() : null;
			GameObject hit = c == null || !c.enabled ? null : body != null ? body.gameObject : c.gameObject;
			if (hit != s_last && s_last != null) Send(s_last, "OnMouseExit");
			if (hit != s_last && hit != null) Send(hit, "OnMouseEnter");
			if (hit != null) Send(hit, "OnMouseOver");
			s_last = hit;
		}

		static void Send(GameObject go, string message)
		{
			Messages.Send(go, message, null, false, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			Pointed = s_last = null;
		}
	}
}
