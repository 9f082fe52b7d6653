using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The example start: builds the scene named by the first argument (drive, race or uphill), then
/// reads a command a line: "N" runs N frames with no input, "N TAG..." holds the mouse on the
/// object with that tag, "N X Y" holds it at a screen point, "N X1 Y1 X2 Y2" drags it. Optional
/// arguments: a screen size such as 1024x768, and "touch" for touch input in place of the mouse.
/// </summary>
static class Program {
	static void Main(string[] args) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string groesse = args.FirstOrDefault(a => a.Contains('x'));
		if (groesse != null) {
			Screen.width = int.Parse(groesse.Split('x')[0]);
			Screen.height = int.Parse(groesse.Split('x')[1]);
		}
		Input.touchSupported = args.Contains("touch");
		string art = args.Length > 0 ? args[0] : "drive";
		Szene s = art == "race" ? Szene.Rennen(false) : art == "uphill" ? Szene.Rennen(true) : Szene.Fahrt();
		s.Frames(1);
		Console.WriteLine(s.Status());
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) { continue; }
			s.Frames(int.Parse(w[0]), w.Skip(1).ToArray());
			Console.WriteLine(s.Status());
		}
	}
}
