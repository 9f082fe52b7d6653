// Stand-in for the Unity engine, not the engine: time, screen, input, ray casts, level loading and
// FrameLoop, the host's plain frame loop that the example and the tests call. Input, Screen and
// Time are set by the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float time;
		public static float deltaTime = 1f / 60f;
		public static int frameCount;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		public static bool touchSupported;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition;
		/// <summary>The left button: held, and pressed in this frame.</summary>
		public static bool mouseHeld, mousePressed;
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mousePressed; }
	}

	public static class Physics {
		/// <summary>
		/// The nearest box of a collider on an active object that the ray enters within maxDistance;
		/// a box that holds the ray's origin is not hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (BoxCollider c in FrameLoop.Colliders()) {
				Vector3 lo = c.transform.position + c.center - c.size * 0.5f, hi = lo + c.size;
				float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
				int axis = -1;
				for (int a = 0; a < 3; a++) {
					float o = Get(ray.origin, a), d = Get(ray.direction, a);
					if (Math.Abs(d) < 1e-8f) {
						if (o < Get(lo, a) || o > Get(hi, a)) { t0 = float.PositiveInfinity; }
						continue;
					}
					float ta = (Get(lo, a) - o) / d, tb = (Get(hi, a) - o) / d;
					if (ta > tb) { float s = ta; ta = tb; tb = s; }
					if (ta > t0) { t0 = ta; axis = a; }
					t1 = Math.Min(t1, tb);
				}
				if (axis < 0 || t0 > t1 || t0 < 0 || t0 > maxDistance || t0 >= best) { continue; }
				best = t0;
				Vector3 n = Vector3.zero;
				Set(ref n, axis, -Math.Sign(Get(ray.direction, axis)));
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * t0, normal = n, collider = c };
			}
			return hitInfo.collider != null;
		}
		static float Get(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
		static void Set(ref Vector3 v, int a, float f) { if (a == 0) v.x = f; else if (a == 1) v.y = f; else v.z = f; }

		internal static bool Overlap(BoxCollider p, BoxCollider q) {
			Vector3 d = p.transform.position + p.center - q.transform.position - q.center, s = (p.size + q.size) * 0.5f;
			return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y && Math.Abs(d.z) <= s.z;
		}
	}

	public static class Debug {
		/// <summary>Does nothing: there is no renderer.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Application {
		/// <summary>The level asked for last; nothing else is loaded.</summary>
		public static string loadedLevelName;
		public static void LoadLevel(int index) { loadedLevelName = index.ToString(); }
		public static void LoadLevel(string name) { loadedLevelName = name; }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>
	/// The host's frame loop. Each step advances Time by 1/60 s; components added since the last
	/// step get Awake, then Start; then Update of every enabled MonoBehaviour on an active object;
	/// OnTriggerEnter when a trigger starts to overlap another collider; coroutines resume; destroyed
	/// objects leave the scene.
	/// </summary>
	public static class FrameLoop {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Component> fresh = new List<Component>();
		internal static List<GameObject> doomed = new List<GameObject>();
		static List<KeyValuePair<IEnumerator, float>> routines = new List<KeyValuePair<IEnumerator, float>>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		/// <summary>Empties the scene and sets the clock back to 0.</summary>
		public static void Reset() {
			scene.Clear(); fresh.Clear(); doomed.Clear(); routines.Clear(); touching.Clear();
			Time.time = 0; Time.frameCount = 0;
		}

		/// <summary>Takes an object and its children out of the scene, as a prefab asset stands outside it.</summary>
		public static void MakePrefab(GameObject g) {
			scene.Remove(g);
			fresh.RemoveAll(c => c.gameObject == g);
			foreach (Transform t in g.transform.children) { MakePrefab(t.gameObject); }
		}

		public static GameObject[] Objects() { return scene.ToArray(); }

		internal static IEnumerable<BoxCollider> Colliders() {
			return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled);
		}

		public static void Step() {
			Time.frameCount++;
			Time.time = Time.frameCount / 60f;
			List<Component> added = fresh.ToList();
			fresh.Clear();
			foreach (Component c in added) { Send(c, "Awake"); }
			foreach (Component c in added) {
				Send(c, "Start");
				if (c is MonoBehaviour) { ((MonoBehaviour)c).started = true; }
			}
			foreach (GameObject g in scene.ToArray()) {
				if (!g.activeInHierarchy) { continue; }
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) {
					if (m.enabled && m.started) { Send(m, "Update"); }
				}
			}
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			BoxCollider[] all = Colliders().ToArray();
			foreach (BoxCollider p in all.Where(c => c.isTrigger)) {
				foreach (BoxCollider q in all.Where(c => c.gameObject != p.gameObject && Physics.Overlap(p, c))) {
					Tuple<Collider, Collider> pair = Tuple.Create<Collider, Collider>(p, q);
					now.Add(pair);
					if (!touching.Contains(pair)) {
						foreach (MonoBehaviour m in p.gameObject.components.OfType<MonoBehaviour>().ToArray()) { Send(m, "OnTriggerEnter", q); }
					}
				}
			}
			touching = now;
			foreach (KeyValuePair<IEnumerator, float> r in routines.ToArray()) {
				if (Time.time >= r.Value) {
					routines.Remove(r);
					Resume(r.Key);
				}
			}
			foreach (GameObject g in doomed) {
				g.transform.parent = null;
				Remove(g);
			}
			doomed.Clear();
		}

		static void Remove(GameObject g) {
			scene.Remove(g);
			foreach (Transform t in g.transform.children.ToArray()) { Remove(t.gameObject); }
		}

		internal static void StartRoutine(IEnumerator routine) { Resume(routine); }

		static void Resume(IEnumerator routine) {
			if (!routine.MoveNext()) { return; }
			WaitForSeconds w = routine.Current as WaitForSeconds;
			// A plain yield resumes in the next frame.
			float at = w != null ? Time.time + w.seconds : (Time.frameCount + 1) / 60f;
			routines.Add(new KeyValuePair<IEnumerator, float>(routine, at - 1e-4f));
		}

		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		/// <summary>Engine messages are private methods, called by name.</summary>
		static void Send(Component c, string message, params object[] args) {
			string key = c.GetType().FullName + "." + message;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m)) {
				m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[key] = m;
			}
			try {
				if (m != null) { m.Invoke(c, args.Length == 0 ? null : args); }
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
