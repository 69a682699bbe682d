// Stand-in helper (UnityEngine internals): Instantiate - a copy of a GameObject hierarchy (or of an asset object) with its serialized fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component) srcGo = ((Component)original).m_gameObject;
			if ((object)srcGo == null) return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(srcGo, null, map, sources);
			clone.name = srcGo.name + "(Clone)";

			foreach (Component sc in sources)
			{
				Component dc = (Component)map[sc];
				Transform st = sc as Transform;
				if ((object)st != null)
				{
					Transform dt = (Transform)dc;
					dt.m_localPosition = st.m_localPosition;
					dt.m_localRotation = st.m_localRotation;
					dt.m_localScale = st.m_localScale;
					RectTransform srt = st as RectTransform;
					if ((object)srt != null) ((RectTransform)dt).CopyFrom(srt);
					continue;
				}
				try
				{
					Serializer.CopyFields(sc, dc, map, 0);
				}
				catch (Exception e)
				{
					EngineHost.LogException(e);
				}
				Behaviour sb = sc as Behaviour;
				if ((object)sb != null) ((Behaviour)dc).m_enabled = sb.m_enabled;
			}

			Transform ct = clone.transform;
			if (placed)
			{
				ct.m_localPosition = position;
				ct.m_localRotation = TMath.Normalize(rotation);
			}
			else
			{
				ct.m_localPosition = srcGo.transform.position;
				ct.m_localRotation = srcGo.transform.rotation;
			}

			if (clone.activeInHierarchy) Lifecycle.Activate(clone);
			Object result;
			return map.TryGetValue(original, out result) ? result : clone;
		}

		// New objects for the hierarchy: each component constructed anew (field initializers run), no messages yet.
		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform, false);
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.transform] = go.transform;
			sources.Add(src.transform);
			if ((object)parent != null)
			{
				go.transform.m_parent = parent.transform;
				parent.transform.m_children.Add(go.transform);
			}
			for (int i = 1; i < src.m_components.Count; i++)
			{
				Component c = src.m_components[i];
				if (!Object.IsAlive(c)) continue;
				Component nc = Lifecycle.CreateComponent(c.GetType(), go, true);
				if ((object)nc == null) continue;
				map[c] = nc;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.m_children)
				if (Object.IsAlive(child)) CloneTree(child.gameObject, go, map, sources);
			return go;
		}

		// Anything else (ScriptableObject, material, ...): a new object of the type with the serialized fields copied.
		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Serializer.NewInstance(original.GetType());
			if ((object)copy == null) throw new ArgumentException("Cannot instantiate " + original.GetType().FullName);
			Serializer.CopyFields(original, copy, null, 0);
			copy.name = original.name + "(Clone)";
			copy.hideFlags = original.hideFlags;
			return copy;
		}
	}
}
