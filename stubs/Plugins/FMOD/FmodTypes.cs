// Stand-in for the FMOD low-level API types (FMOD): result codes, vectors and 3D attributes, plain data; no sound.
namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_INVALID_HANDLE,
		ERR_INVALID_PARAM,
	}

	public struct VECTOR
	{
		public float x;
		public float y;
		public float z;
	}

	public struct ATTRIBUTES_3D
	{
		public VECTOR position;
		public VECTOR velocity;
		public VECTOR forward;
		public VECTOR up;
	}
}
