// Stand-in for the engine's ScriptableObject (UnityEngine): a data asset; gets the serialization defaults when made, like a loaded asset.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
			// Runs after the subclass's field initializers and before its constructor body.
			Serializer.ApplyDefaults(this);
		}
	}
}
