// Stand-in for the engine's Cursor (UnityEngine): visibility, lock state and cursor image, held as values.
namespace UnityEngine
{
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

		internal static Texture2D texture;
		internal static Vector2 hotspot;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
		}
	}
}
