// Stand-in for the image-effects namespace (UnityStandardAssets.ImageEffects) that the callers import: the effects themselves are declared in the global namespace, so this holds one placeholder type.
namespace UnityStandardAssets.ImageEffects
{
	internal static class NamespacePlaceholder
	{
	}
}
