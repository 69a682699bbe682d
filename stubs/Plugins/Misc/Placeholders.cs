// Stand-in for the third-party namespaces that the callers only import (CnControls, ModelShark, Ur, Pathfinding, NodeCanvas.Tasks.Actions, DHPlugin): one placeholder type each.
namespace CnControls
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace ModelShark
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Ur
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Pathfinding
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace NodeCanvas.Tasks.Actions
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace DHPlugin
{
	internal static class NamespacePlaceholder
	{
	}
}
