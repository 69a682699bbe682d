// Stand-in for the engine's Transform (UnityEngine): hierarchy and position maths; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation;
		internal Vector3 m_localScale;
		bool m_hasChanged = true;

		protected Transform()
		{
			m_localPosition = new Vector3(0f, 0f, 0f);
			m_localRotation = TMath.Identity;
			m_localScale = new Vector3(1f, 1f, 1f);
		}

		void Changed() { m_hasChanged = true; }

		public bool hasChanged
		{
			get { return m_hasChanged; }
			set { m_hasChanged = value; }
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (m_destroyed) return;
			if ((object)parent != null && parent.m_destroyed) parent = null;
			if (ReferenceEquals(parent, m_parent)) return;
			for (Transform t = parent; (object)t != null; t = t.m_parent)
				if (ReferenceEquals(t, this))
				{
					Console.Error.WriteLine("Cannot make " + name + " a child of itself or of its own child.");
					return;
				}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = parent;
			if ((object)parent != null) parent.m_children.Add(this);
			if (worldPositionStays)
			{
				if ((object)parent == null)
				{
					m_localPosition = wp;
					m_localRotation = wr;
					m_localScale = ws;
				}
				else
				{
					m_localPosition = parent.InverseTransformPoint(wp);
					m_localRotation = TMath.Mul(TMath.Inverse(parent.rotation), wr);
					m_localScale = TMath.Div(ws, parent.lossyScale);
				}
			}
			Changed();
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive) Lifecycle.ActiveChanged(gameObject, nowActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws IndexOutOfRangeException in this stub, unlike Unity,
			// which throws UnityException with this message.
			if (index < 0 || index >= m_children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
			return m_children[index];
		}

		public Transform Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Split('/');
			return FindPath(this, parts, 0);
		}

		static Transform FindPath(Transform t, string[] parts, int i)
		{
			while (i < parts.Length && parts[i].Length == 0) i++;
			if (i == parts.Length) return t;
			foreach (Transform child in t.m_children)
			{
				if (child.gameObject.name != parts[i]) continue;
				Transform found = FindPath(child, parts, i + 1);
				if ((object)found != null) return found;
			}
			return null;
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place in this stub, unlike Unity, which reorders it among
			// the scene's root objects.
			if ((object)m_parent == null) return;
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			if (index < 0) index = 0;
			if (index > list.Count) index = list.Count;
			list.Insert(index, this);
			Changed();
		}

		// Enumerates the children by index, as the engine does (a child moved away during the loop shifts the rest).
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_children.Count; i++) yield return m_children[i];
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; Changed(); }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = TMath.Normalize(value); Changed(); }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; Changed(); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : TMath.Mul(m_parent.rotation, m_localRotation); }
			set { localRotation = (object)m_parent == null ? value : TMath.Mul(TMath.Inverse(m_parent.rotation), value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		/// <summary>
		/// lossyScale, TransformDirection and InverseTransformPoint are internal in this stub,
		/// unlike Unity, where all three are public.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : TMath.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward { get { return TMath.Rotate(rotation, new Vector3(0f, 0f, 1f)); } }

		public Vector3 right { get { return TMath.Rotate(rotation, new Vector3(1f, 0f, 0f)); } }

		public Vector3 up { get { return TMath.Rotate(rotation, new Vector3(0f, 1f, 0f)); } }

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = TMath.Add(m_localPosition, TMath.Rotate(m_localRotation, TMath.Scale(m_localScale, position)));
			return (object)m_parent == null ? p : m_parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_parent == null ? position : m_parent.InverseTransformPoint(position);
			return TMath.Div(TMath.Rotate(TMath.Inverse(m_localRotation), TMath.Sub(p, m_localPosition)), m_localScale);
		}

		internal Vector3 TransformDirection(Vector3 direction) { return TMath.Rotate(rotation, direction); }

		public Vector3 InverseTransformDirection(Vector3 direction) { return TMath.Rotate(TMath.Inverse(rotation), direction); }

		// ---- movement ----

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = TMath.Add(position, relativeTo == Space.World ? translation : TransformDirection(translation));
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo) { ApplyRotation(Quaternion.Euler(eulers.x, eulers.y, eulers.z), relativeTo); }

		public void Rotate(float xAngle, float yAngle, float zAngle) { ApplyRotation(Quaternion.Euler(xAngle, yAngle, zAngle), Space.Self); }

		public void Rotate(Vector3 axis, float angle) { ApplyRotation(TMath.AngleAxis(angle, axis), Space.Self); }

		void ApplyRotation(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = TMath.Mul(m_localRotation, q);
			else rotation = TMath.Mul(q, rotation);
		}

		public void LookAt(Transform target)
		{
			if ((object)target != null) LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = TMath.Sub(worldPosition, position);
			if (TMath.Dot(dir, dir) < 1e-12f) return;
			rotation = TMath.LookRotation(dir, new Vector3(0f, 1f, 0f));
		}
	}
}
