// Stand-in for the Boo namespaces that the callers only import (Boo, Boo.Lang.Runtime.DynamicDispatching): one placeholder type each, so the using lines resolve.
namespace Boo
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Boo.Lang.Runtime.DynamicDispatching
{
	internal static class NamespacePlaceholder
	{
	}
}
