// Stand-in for the UnityScript namespace that the callers only import (UnityScript): one placeholder type, so the using line resolves.
namespace UnityScript
{
	internal static class NamespacePlaceholder
	{
	}
}
