// Stand-in for the immediate-mode GUI: labels print when their text changes, buttons answer the host's "button" command.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();

		public static void Label(Rect position, string text)
		{
			if (labels.TryGetValue(position, out var old) && old == text) return;
			labels[position] = text;
			Runtime.Print("label " + text);
		}

		public static bool Button(Rect position, string text) => Runtime.pressed.Contains(text);
	}
}
