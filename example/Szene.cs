using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MadLevelManager;
using UnityEngine;

/// <summary>
/// The engine's part: builds a scene in code as the editor would (objects, children named as the
/// scripts look them up, colliders, tags, layers, field values) and runs frames of the stand-in's
/// loop on mouse or touch input.
/// </summary>
public class Szene {
	public Game game;
	public GuiController gui;
	public AutoController spieler, kreuzer;
	public AmpelController ampel;
	public SpiderDie[] spinnen = new SpiderDie[0];
	public Bomb[] bomben = new Bomb[0];
	public Pathscript[] pfade;
	public Pathuphill[] bergpfade;
	public Places places;
	public Placesup placesup;

	static GameObject Obj(string name, Transform parent, float x, float y, float z) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 size, Vector3 center) {
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.center = center;
		return b;
	}

	/// <summary>
	/// Two squares of road pieces, from -20 to 0 and from 0 to 20, that meet at a crossing in the
	/// middle: a loop in the form of an eight, with cut corners.
	/// </summary>
	static void Strassen() {
		Transform strassen = new GameObject("Strassen").transform;
		for (int q = -1; q <= 1; q += 2) {
			for (int k = 2; k <= 18; k += 2) {
				Strasse(strassen, q * k, 0, 90);
				Strasse(strassen, 0, q * k, 0);
				Strasse(strassen, q * k, q * 20, 90);
				Strasse(strassen, q * 20, q * k, 0);
			}
			Strasse(strassen, q * 19, q * 19, 135);
			Strasse(strassen, q * 19, q, 45);
			Strasse(strassen, q, q * 19, 45);
		}
	}

	static void Strasse(Transform strassen, float x, float z, float richtung) {
		GameObject g = Obj("Strasse", strassen, x, 0, z);
		g.transform.rotation = Quaternion.Euler(0, richtung, 0);
		Box(g, new Vector3(2, 0.1f, 2), new Vector3(0, -0.05f, 0));
	}

	static AutoController Auto(string name, int id, float x, float z, float richtung) {
		GameObject g = Obj(name, null, x, 0, z);
		g.transform.rotation = Quaternion.Euler(0, richtung, 0);
		g.layer = Layers.Car;
		// The chassis: low enough that the wheel rays still reach the ground when a car stands on it.
		Box(g, new Vector3(1, 0.06f, 2), new Vector3(0, 0.15f, 0));
		g.AddComponent<Rigidbody>();
		AutoController ac = g.AddComponent<AutoController>();
		ac.id = id;
		ac.headLights = true;
		ac.fore.limit = new Vector2(-2, 6);
		ac.turn.limit = new Vector2(-90, 90);
		ac.positions.wheel = new Vector2(0.7f, -0.7f);
		ac.positions.bumper = new Vector2(1f, -1f);
		// The serializer creates every serializable field; shadows has no initializer.
		ac.shadows = new AutoShadows();
		ac.shadows.s1.pos = new Vector3(0, 0, 0.5f);
		ac.shadows.s2.pos = new Vector3(0, 0, -0.5f);
		ac.centerMass.scale = Vector3.one;
		ac.centerMass.shift = new Vector3(0, -0.2f, 0);
		ac.direction.canChange = true;
		Obj("LichtQuelle", Obj("Komplex", g.transform, 0, 0.3f, 0).transform, 0, 0.2f, 1).AddComponent<Light>();
		Transform schatten = Obj("Schatten", g.transform, 0, 0, 0).transform;
		Obj("S1", schatten, 0, 0, 0.5f).AddComponent<SpriteRenderer>();
		Obj("S2", schatten, 0, 0, -0.5f).AddComponent<SpriteRenderer>();
		ac.wheels.roll = new[] { -0.5f, 0.5f, -0.5f, 0.5f }.Select((rx, i) => Obj("Rad" + i, g.transform, rx, 0.2f, i < 2 ? 0.7f : -0.7f)).ToArray();
		ac.wheels.turn = ac.wheels.roll.Take(2).ToArray();
		return ac;
	}

	static GameObject Icon(string tag, Transform parent, float x, float y, float w = 1, float h = 1, float z = 0) {
		GameObject g = Obj(tag, parent, x, y, z);
		g.tag = tag;
		Box(g, new Vector3(w, h, 0.2f), Vector3.zero);
		return g;
	}

	/// <summary>What the driving and the race scenes share: ground, roads, cameras, the GUI and the player's car.</summary>
	static Szene Basis() {
		FrameLoop.Reset();
		Szene s = new Szene();
		Box(new GameObject("Boden"), new Vector3(200, 1, 200), new Vector3(0, -0.5f, 0));
		Strassen();
		// The main camera looks north over the map from the south, tilted down by 45 degrees.
		Camera kamera = Obj("Kamera", null, 0, 40, -40).AddComponent<Camera>();
		kamera.transform.rotation = Quaternion.Euler(45, 0, 0);
		kamera.orthographicSize = 30;

		// The GUI stands far above the world, so that no ray of the cars reaches it.
		Transform ui = Obj("GUI", null, 0, 1000, 0).transform;
		GuiController gui = s.gui = ui.gameObject.AddComponent<GuiController>();
		gui.guiCamera = Obj("GuiKamera", ui, 0, 0, -5).AddComponent<Camera>();
		Transform links = Obj("Links", ui, -6, 0, 0).transform, rechts = Obj("Rechts", ui, 6, 0, 0).transform;
		gui.adaptItems = new[] { links.gameObject, rechts.gameObject };
		gui.arrowLt = Icon("IconLt", links, -1.2f, -3.5f).AddComponent<SpriteRenderer>();
		gui.arrowRt = Icon("IconRt", links, 0.2f, -3.5f).AddComponent<SpriteRenderer>();
		gui.arrowUp = Icon("IconUp", rechts, 1.2f, -2.6f).AddComponent<SpriteRenderer>();
		gui.arrowDn = Icon("IconDn", rechts, 1.2f, -4f).AddComponent<SpriteRenderer>();
		gui.fillerA = Icon("IconA", links, -2, 3.5f).AddComponent<SpriteRenderer>();
		gui.fillerN = Icon("IconN", links, -0.8f, 3.5f).AddComponent<SpriteRenderer>();
		gui.fillerL = Icon("IconL", links, 0.4f, 3.5f).AddComponent<SpriteRenderer>();
		gui.fillerR = Icon("IconR", rechts, -0.4f, 3.5f).AddComponent<SpriteRenderer>();
		gui.fillerC = Icon("IconC", rechts, 0.8f, 3.5f).AddComponent<SpriteRenderer>();
		Icon("IconX", rechts, 2, 3.5f);
		// The drive area lies behind the icons, so that an icon in front of it takes the ray.
		Icon("IconNav", ui, 0, 0, 6, 5, 0.5f);
		gui.message = Obj("Meldung", ui, 0, 2, 0).AddComponent<TextMesh>();
		gui.message2 = Obj("Meldung2", ui, 0, 1.5f, 0).AddComponent<TextMesh>();
		gui.tachometer.needle = Obj("TachoNadel", ui, 3, -3.5f, 0);
		// The speed scale: straight from 0 to 50, an arc of radius 1 from 50 to 70, straight again from 70.
		GuiSpeedometer sm = gui.speedometer;
		sm.needleAc = Obj("NadelIst", ui, 0, 0, 0);
		sm.needleAim = Obj("NadelSoll", ui, 0, 0, 0);
		Vector3 bogenEnde = new Vector3(0, -2, 0) + Quaternion.Euler(0, 0, -80) * -Vector3.right;
		Vector3 bogenTangente = Quaternion.Euler(0, 0, -80) * Vector3.up;
		Vector3[] pivots = { new Vector3(-1, -4.5f, 0), new Vector3(-1, -4, 0), new Vector3(-1, -2, 0), new Vector3(0, -2, 0), bogenEnde, bogenEnde + bogenTangente * 0.5f };
		sm.pivots = pivots.Select((p, i) => Obj("Piv" + i, ui, p.x, p.y, p.z)).ToArray();
		sm.pivots[4].transform.localRotation = sm.pivots[5].transform.localRotation = Quaternion.Euler(0, 0, -80);
		Icon("ScalePiv1", ui, -1, -3.25f, 0.5f, 2.5f);
		Icon("ScalePiv2", ui, -0.5f, -1.5f);
		Icon("ScalePiv3", ui, bogenEnde.x + bogenTangente.x * 0.25f, bogenEnde.y + bogenTangente.y * 0.25f, 0.4f, 0.4f);

		AutoController p = s.spieler = Auto("Auto", 0, -20, -16, 0);
		p.gameObject.tag = "Player";
		p.carsound = p.gameObject.AddComponent<AudioSource>();
		p.dinomovment = p.gameObject.AddComponent<Movment>();
		p.shoot = new[] { Obj("Waffe", p.transform, 0, 0.4f, 0.5f).AddComponent<Shooting>() };
		p.healthBar = Obj("Lebensbalken", ui, -4, 4.5f, 0);
		p.healthBar.transform.localScale = new Vector3(14, 0.3f, 1);
		p.imagetodelet = Obj("Pfeilbild", ui, 0, -1, 0);
		p.imagetodelet.AddComponent<SpriteRenderer>();

		new GameObject("Fahrziele");
		GameObject ziel = new GameObject("Ziel");
		Obj("Komplex", ziel.transform, 0, 0, 0).AddComponent<MeshRenderer>();
		Obj("Pfeil", ziel.transform, 0, 0.2f, 0).AddComponent<MeshRenderer>();
		FrameLoop.MakePrefab(ziel);

		Game game = s.game = new GameObject("Spiel").AddComponent<Game>();
		game.gui = gui;
		game.mainCamera = kamera;
		game.zielPrefab = ziel;
		game.threeLiners = new GameObject("ThreeLiners").AddComponent<ThreeLiners>();
		AutoPointerMarken[] marken = { game.pointer.car, game.pointer.joy };
		foreach (AutoPointerMarken m in marken) {
			m.g0 = new GameObject("Zeiger0").AddComponent<SpriteRenderer>().gameObject;
			m.g1 = new GameObject("Zeiger1").AddComponent<SpriteRenderer>().gameObject;
			m.g2 = new GameObject("Zeiger2").AddComponent<SpriteRenderer>().gameObject;
		}
		game.autos = new[] { p };
		return s;
	}

	/// <summary>The driving scene: a car on auto cruise, a wall, spiders, bombs and a traffic light beside the player's car.</summary>
	public static Szene Fahrt() {
		Szene s = Basis();
		AutoController k = s.kreuzer = Auto("Kreuzer", 1, 20, 10, 180);
		k.autoCruise = true;
		// Slow enough to drive calmly for the four seconds after which it may pick a new direction.
		k.fore.limit = new Vector2(-2, 2.5f);
		s.game.autos = new[] { s.spieler, k };
		GameObject mauer = Obj("Mauer", null, -26, 1, 0);
		mauer.layer = Layers.Structure;
		Box(mauer, new Vector3(1, 2, 60), Vector3.zero);

		GameObject explosion = new GameObject("Explosion");
		FrameLoop.MakePrefab(explosion);
		s.spinnen = new[] { Spinne(s, -20, 6, 100), Spinne(s, -30, 10.5f, 40) };
		s.bomben = new[] { Bombe(-20, -8, explosion), Bombe(-30, 10, explosion) };

		GameObject ampel = Obj("Ampel", null, -23, 0, 18);
		s.ampel = ampel.AddComponent<AmpelController>();
		s.ampel.anlaufzeit = 2;
		s.ampel.phasendauer = new Vector2(1, 3);
		Transform lichter = Obj("Lichter", ampel.transform, 0, 2, 0).transform;
		Obj("Rot", lichter, 0, 0.6f, 0).AddComponent<MeshRenderer>().sharedMaterial.color = new Color(0.5f, 0, 0);
		Obj("Gelb", lichter, 0, 0.3f, 0).AddComponent<MeshRenderer>().sharedMaterial.color = new Color(0.5f, 0.5f, 0);
		Obj("Gruen", lichter, 0, 0, 0).AddComponent<MeshRenderer>().sharedMaterial.color = new Color(0, 0.5f, 0);
		Obj("Quelle", lichter, 0.3f, 0.3f, 0).AddComponent<Light>();
		return s;
	}

	static SpiderDie Spinne(Szene s, float x, float z, int health) {
		GameObject g = Obj("Spinne", null, x, 0.5f, z);
		g.tag = "Largespider";
		Box(g, Vector3.one, Vector3.zero);
		SpiderDie sd = g.AddComponent<SpiderDie>();
		sd.health = health;
		sd.player = s.spieler;
		return sd;
	}

	static Bomb Bombe(float x, float z, GameObject explosion) {
		GameObject g = Obj("Bombe", null, x, 0.15f, z);
		Box(g, new Vector3(0.6f, 0.3f, 0.6f), Vector3.zero).isTrigger = true;
		Bomb b = g.AddComponent<Bomb>();
		b.Putbomb = g.AddComponent<AudioSource>();
		b.sounds = new[] { new AudioClip("Ticken") };
		b.exploation = explosion;
		return b;
	}

	/// <summary>
	/// A race on the loop against three opponents; uphill puts a Pathuphill beside each Pathscript
	/// and Placesup in place of Places.
	/// </summary>
	public static Szene Rennen(bool uphill) {
		Szene s = Basis();
		MadLevel.currentLevelName = uphill ? "Bergrennen" : "Rennen";
		Transform wege = new GameObject("Wegpunkte").transform;
		// The lap ends where it starts: the last point repeats the first.
		float[] xz = { -20, -14, -20, 0, 0, 0, 20, 0, 20, 20, 0, 20, 0, 0, 0, -20, -20, -20, -20, -14, -20, -14 };
		GameObject[] way = Enumerable.Range(0, xz.Length / 2).Select(i => Obj("W" + i, wege, xz[2 * i], 0, xz[2 * i + 1])).ToArray();
		GameObject[] autos = { s.spieler.gameObject, Obj("Gegner1", null, -21.5f, 0, -18), Obj("Gegner2", null, -18.5f, 0, -18), Obj("Gegner3", null, -20, 0, -20) };
		float[] speeds = { 0, 4, 5, 5.5f };
		s.pfade = autos.Select((a, i) => {
			Pathscript ps = a.AddComponent<Pathscript>();
			ps.car = a;
			ps.way1 = way;
			ps.movespeed = speeds[i];
			ps.rotationspeed = 3;
			return ps;
		}).ToArray();
		s.spieler.path = s.spieler.pathsave = s.pfade[0];

		GameObject platz = new GameObject("Platzierung");
		AudioSource sound = platz.AddComponent<AudioSource>();
		AudioClip[] clips = { new AudioClip("Sieg"), new AudioClip("Platz"), new AudioClip("Verloren") };
		if (!uphill) {
			Places pl = s.places = platz.AddComponent<Places>();
			pl.sound = sound;
			pl.clips = clips;
			pl.car1 = s.pfade[0]; pl.car2 = s.pfade[1]; pl.car3 = s.pfade[2]; pl.car4 = s.pfade[3];
			return s;
		}
		s.bergpfade = autos.Select((a, i) => {
			Pathuphill pu = a.AddComponent<Pathuphill>();
			pu.leveling = 4 + i;
			return pu;
		}).ToArray();
		Placesup pp = s.placesup = platz.AddComponent<Placesup>();
		pp.sound = sound;
		pp.clips = clips;
		pp.car1 = s.bergpfade[0]; pp.car2 = s.bergpfade[1]; pp.car3 = s.bergpfade[2]; pp.car4 = s.bergpfade[3];
		return s;
	}

	/// <summary>
	/// Runs frames with the mouse held (pressed on the first frame) on the objects with the given
	/// tags, at a screen point "X Y", or dragged from "X1 Y1" to "X2 Y2"; with touch support every
	/// tag is a finger of its own.
	/// </summary>
	public void Frames(int n, params string[] ziele) {
		float v;
		float[] zahlen = ziele.All(z => float.TryParse(z, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
			? ziele.Select(z => float.Parse(z, CultureInfo.InvariantCulture)).ToArray() : new float[0];
		for (int i = 0; i < n; i++) {
			Vector3[] punkte;
			if (zahlen.Length == 4) {
				float f = n > 1 ? (float)i / (n - 1) : 1;
				punkte = new[] { new Vector3(zahlen[0] + (zahlen[2] - zahlen[0]) * f, zahlen[1] + (zahlen[3] - zahlen[1]) * f, 0) };
			} else if (zahlen.Length == 2) {
				punkte = new[] { new Vector3(zahlen[0], zahlen[1], 0) };
			} else {
				punkte = ziele.Select(t => gui.guiCamera.WorldToScreenPoint(GameObject.FindWithTag(t).transform.position)).ToArray();
			}
			Input.mousePressed = i == 0 && punkte.Length > 0;
			Input.mouseHeld = punkte.Length > 0;
			if (punkte.Length > 0) { Input.mousePosition = punkte[0]; }
			TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary;
			Input.touches = punkte.Select(p => new Touch { phase = phase, position = p }).ToArray();
			FrameLoop.Step();
		}
		Input.mousePressed = Input.mouseHeld = false;
		Input.touches = new Touch[0];
	}

	/// <summary>One status line: the player's car and dashboard, then what the scene adds.</summary>
	public string Status() {
		AutoController p = spieler;
		Transform t = p.transform;
		List<string> w = new List<string> {
			"t=" + F(Time.time), "pos=" + t.position.ToString("F2"), "heading=" + F(t.eulerAngles.y), "speed=" + F(p.fore.speed),
			"turn=" + F(p.turn.speed + p.actions.turnAuto), "wheels=" + p.contacts.wheel.x + "/" + p.contacts.wheel.y,
			"bumper=" + p.contacts.bumper.x + "/" + p.contacts.bumper.y,
			"msg='" + gui.message.text + "'", "msg2='" + gui.message2.text + "'",
			"health=" + F(p.healthBar.transform.localScale.x), "kills=" + p.numberOfKills,
			"light=" + (t.FindChild("Komplex/LichtQuelle").GetComponent<Light>().enabled ? "on" : "off"),
			"tacho=" + F(gui.tachometer.needle.transform.localEulerAngles.z), "aim=" + F(p.fore.speedAim),
		};
		if (kreuzer != null) {
			w.Add("cruise=" + kreuzer.transform.position.ToString("F2"));
			w.Add("quality='" + kreuzer.driving.qualityInfo + "'");
			w.Add("favored='" + kreuzer.direction.favoredInfo + "'");
			w.Add("spiders=[" + string.Join(",", spinnen.Where(Da).Select(sd => sd.health)) + "]");
			w.Add("bombs=" + bomben.Count(Da));
			w.Add("ampel=" + ampel.phase);
		}
		if (pfade != null) {
			w.Add("place=" + (places != null ? places.place : placesup.place));
			string[] namen = { "player", "car2", "car3", "car4" };
			for (int i = 0; i < pfade.Length; i++) {
				w.Add(namen[i] + "=" + (bergpfade != null
					? bergpfade[i].j + "/" + bergpfade[i].roundNumber + "/" + bergpfade[i].raceOver
					: pfade[i].j + "/" + pfade[i].roundNumber + "/" + pfade[i].raceOver));
			}
			string level = MadLevel.currentLevelName;
			w.Add("loaded=" + Application.loadedLevelName);
			w.Add("stars=" + Enumerable.Range(1, 3).Count(n => MadLevelProfile.GetLevelBoolean(level, "star_" + n)));
			w.Add("completed=" + MadLevelProfile.IsCompleted(level));
		}
		return string.Join(" ", w);
	}

	/// <summary>Whether the component's object is still in the scene.</summary>
	public static bool Da(Component c) { return FrameLoop.Objects().Contains(c.gameObject); }

	static string F(float f) { return f.ToString("F2", CultureInfo.InvariantCulture); }
}
