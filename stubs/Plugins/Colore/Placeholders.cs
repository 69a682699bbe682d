// Stand-in for the keyboard-lighting SDK namespaces that the callers only import (Corale.Colore, Corale.Colore.Razer and its Keyboard.Effects, Keypad, Mouse, Mouse.Effects, Headset): one placeholder type each.
namespace Corale.Colore
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Corale.Colore.Razer
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Corale.Colore.Razer.Keyboard.Effects
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Corale.Colore.Razer.Keypad
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Corale.Colore.Razer.Mouse
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Corale.Colore.Razer.Mouse.Effects
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Corale.Colore.Razer.Headset
{
	internal static class NamespacePlaceholder
	{
	}
}
