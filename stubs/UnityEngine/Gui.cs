// Stand-in for the immediate-mode GUI: labels print when their text changes or they leave the screen, buttons answer the host's "button" command.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();
		static readonly HashSet<Rect> drawn = new HashSet<Rect>();
		static int pass = -1;

		public static void Label(Rect position, string text)
		{
			NewPass();
			drawn.Add(position);
			if (labels.TryGetValue(position, out var old) && old == text) return;
			labels[position] = text;
			Runtime.Print("label " + text);
		}

		public static bool Button(Rect position, string text)
		{
			NewPass();
			return Runtime.pressed.Contains(text);
		}

		/// <summary>On the first call of a frame's OnGUI pass, labels the last pass did not draw are gone from the screen.</summary>
		static void NewPass()
		{
			if (pass == Runtime.frame) return;
			pass = Runtime.frame;
			foreach (var gone in labels.Keys.Where(r => !drawn.Contains(r)).ToList())
			{
				Runtime.Print("label gone " + labels[gone]);
				labels.Remove(gone);
			}
			drawn.Clear();
		}
	}
}
