// Stand-in for the engine's script attributes (UnityEngine): SerializeField and HideInInspector mark fields; RequireComponent is honoured by AddComponent.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }

	// src also puts it on a type declaration, so it is not limited to fields.
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
