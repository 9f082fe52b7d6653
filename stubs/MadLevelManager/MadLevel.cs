// Stand-in for the Mad Level Manager plug-in, not the plug-in: the current level, loading a level
// by name through the engine stand-in's Application, and the per-level profile values, kept in
// memory so that they can be read back.
using System.Collections.Generic;

namespace MadLevelManager {
	public static class MadLevel {
		public static string currentLevelName;

		public static void LoadLevelByName(string name) {
			currentLevelName = name;
			UnityEngine.Application.LoadLevel(name);
		}
	}

	public static class MadLevelProfile {
		static Dictionary<string, bool> values = new Dictionary<string, bool>();
		static HashSet<string> completed = new HashSet<string>();

		public static void SetLevelBoolean(string level, string property, bool value) { values[level + "/" + property] = value; }
		public static bool GetLevelBoolean(string level, string property) {
			bool v;
			return values.TryGetValue(level + "/" + property, out v) && v;
		}
		public static void SetCompleted(string level, bool isCompleted) {
			if (isCompleted) { completed.Add(level); } else { completed.Remove(level); }
		}
		public static bool IsCompleted(string level) { return completed.Contains(level); }
	}
}
