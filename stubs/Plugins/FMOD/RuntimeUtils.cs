// Stand-in for the FMOD Unity integration's RuntimeUtils (FMODUnity): engine positions to FMOD vectors and 3D attributes.
using FMOD;
using UnityEngine;

namespace FMODUnity
{
	public static class RuntimeUtils
	{
		public static VECTOR ToFMODVector(Vector3 v)
		{
			VECTOR result;
			result.x = v.x;
			result.y = v.y;
			result.z = v.z;
			return result;
		}

		public static ATTRIBUTES_3D To3DAttributes(Transform transform)
		{
			ATTRIBUTES_3D attributes = default(ATTRIBUTES_3D);
			attributes.position = ToFMODVector(transform.position);
			attributes.forward = ToFMODVector(transform.forward);
			attributes.up = ToFMODVector(transform.up);
			return attributes;
		}

		public static ATTRIBUTES_3D To3DAttributes(GameObject gameObject)
		{
			return To3DAttributes(gameObject.transform);
		}

		public static ATTRIBUTES_3D To3DAttributes(GameObject gameObject, Rigidbody rigidbody)
		{
			// Nothing moves by physics here, so the velocity stays zero.
			return To3DAttributes(gameObject.transform);
		}
	}
}
