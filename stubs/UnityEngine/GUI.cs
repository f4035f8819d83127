// Stand-in for UnityEngine.GUI (immediate-mode editor buttons): nothing is drawn; the host names a button whose
// next GUI.Button call returns true, as an editor click would.
namespace UnityEngine
{
	public static class GUI
	{
		static string pressed;
		static bool pressedUsed;

		// The host's part: the next OnGUI's button with this label is clicked.
		public static void Click(string label) { pressed = label; pressedUsed = false; }
		internal static void EndFrame() { if (pressedUsed) pressed = null; }

		public static bool Button(Rect position, string text)
		{
			if (pressed == null || pressed != text) return false;
			pressedUsed = true;
			return true;
		}
		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
	}
}
