// Stand-in for the engine's RaycastHit (UnityEngine): what a ray cast hit; filled by the Physics stand-in.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Collider collider { get { return m_Collider; } }
	}
}
