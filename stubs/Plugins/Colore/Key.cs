// Stand-in for the keyboard-lighting SDK's key names (Corale.Colore.Razer.Keyboard.Key); Invalid is the default value.
namespace Corale.Colore.Razer.Keyboard
{
	public enum Key
	{
		Invalid = 0,
		Escape,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		PrintScreen, Scroll, Pause,
		OemTilde, D1, D2, D3, D4, D5, D6, D7, D8, D9, D0, OemMinus, OemEquals, Backspace,
		Insert, Home, PageUp, NumLock, NumDivide, NumMultiply, NumSubtract,
		Tab, Q, W, E, R, T, Y, U, I, O, P, OemLeftBracket, OemRightBracket, EurBackslash,
		Delete, End, PageDown, Num7, Num8, Num9, NumAdd,
		CapsLock, A, S, D, F, G, H, J, K, L, OemSemicolon, OemApostrophe,
		Num4, Num5, Num6,
		LeftShift, Z, X, C, V, B, N, M, OemComma, OemPeriod, OemSlash, RightShift,
		Up, Num1, Num2, Num3, NumEnter,
		LeftControl, LeftWindows, LeftAlt, Space, RightAlt, RightMenu, RightControl,
		Left, Down, Right, Num0, NumDecimal,
	}
}
