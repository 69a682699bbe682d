// Stand-in for the engine's Component (UnityEngine): a part of a GameObject; forwards name, tag, GetComponent* and SendMessage to it.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Hands name, tag, transform, the GetComponent calls and SendMessage on to the owning
	/// GameObject. The constructor takes that owner from Lifecycle's pending owner when it was set
	/// for exactly this type, so a constructor body already sees gameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public Component()
		{
			// AddComponent/Instantiate announce the owner before constructing, so constructor bodies already see gameObject.
			if ((object)Lifecycle.s_pendingOwner != null && GetType() == Lifecycle.s_pendingType)
			{
				m_gameObject = Lifecycle.s_pendingOwner;
				Lifecycle.s_pendingOwner = null;
				Lifecycle.s_pendingType = null;
			}
		}

		internal override string GetName() { return (object)m_gameObject != null ? m_gameObject.name : base.GetName(); }

		internal override void SetName(string value)
		{
			if ((object)m_gameObject != null) m_gameObject.name = value;
			else base.SetName(value);
		}

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }

		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
	}
}
