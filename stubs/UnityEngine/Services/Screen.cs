// Stand-in for the engine's Screen (UnityEngine): the window size and screen modes, held as values.
namespace UnityEngine
{
	public static class Screen
	{
		private const int DesktopWidth = 1920, DesktopHeight = 1080, RefreshRate = 60;
		private static readonly int[,] modes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; } = DesktopWidth;
		public static int height { get; private set; } = DesktopHeight;
		public static bool fullScreen { get; set; } = true;

		public static Resolution[] resolutions
		{
			get
			{
				var list = new Resolution[modes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) list[i] = Make(modes[i, 0], modes[i, 1]);
				return list;
			}
		}

		// In full screen the current mode is the one set; in a window it is the desktop's.
		public static Resolution currentResolution
		{
			get { return fullScreen ? Make(width, height) : Make(DesktopWidth, DesktopHeight); }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (width > 0) Screen.width = width;
			if (height > 0) Screen.height = height;
			fullScreen = fullscreen;
		}

		private static Resolution Make(int w, int h)
		{
			Resolution r = new Resolution();
			r.width = w;
			r.height = h;
			r.refreshRate = RefreshRate;
			return r;
		}
	}
}
