// Stand-in for the Unity engine, not the engine: scene objects, components and the plain parts
// (camera, colliders, renderers, sound) that the game's scripts, the example and the tests call.
// Nothing is drawn or heard; cameras project orthographically.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Only a GameObject can be cloned here, since the cast throws for a component; Unity also
		/// accepts a component, clones its object and returns the matching component.
		/// </summary>
		public static Object Instantiate(Object original) {
			return ((GameObject)original).Copy(null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject g = ((GameObject)original).Copy(null);
			g.transform.position = position;
			g.transform.rotation = rotation;
			return g;
		}
		/// <summary>The object leaves the scene at the end of the frame.</summary>
		public static void Destroy(Object obj) { FrameLoop.doomed.Add((GameObject)obj); }
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = Attach(new Transform());
			FrameLoop.scene.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) { active = value; }
		public bool CompareTag(string t) { return tag == t; }

		T Attach<T>(T c) where T : Component {
			c.gameObject = this;
			components.Add(c);
			FrameLoop.fresh.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) { return c; }
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() {
			// Inactive children are included here, whereas Unity's parameterless
			// GetComponentsInChildren skips components on inactive objects.
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public static GameObject Find(string name) {
			// Only an exact name matches here; Unity's Find also accepts a path with slashes.
			return FrameLoop.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) {
			return FrameLoop.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		/// <summary>Copies this object, its components and its children; the copy is named as Unity names clones.</summary>
		internal GameObject Copy(Transform parent) {
			GameObject g = new GameObject(parent == null ? name + "(Clone)" : name);
			g.tag = tag;
			g.layer = layer;
			g.active = active;
			g.transform.parent = parent;
			g.transform.localPosition = transform.localPosition;
			g.transform.localRotation = transform.localRotation;
			g.transform.localScale = transform.localScale;
			// Each component is a shallow MemberwiseClone, so a field that points to another
			// object in the original hierarchy still points to the original; Unity's Instantiate
			// remaps such references to the copy.
			foreach (Component c in components.Where(c => c != transform)) { g.Attach(c.Copy()); }
			foreach (Transform t in transform.children) { t.gameObject.Copy(g.transform); }
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal override Component Copy() {
			MonoBehaviour m = (MonoBehaviour)base.Copy();
			m.started = false;
			return m;
		}
		public void StartCoroutine(IEnumerator routine) { FrameLoop.StartRoutine(routine); }
	}

	/// <summary>Position and rotation relative to the parent; scale is kept but does not enter positions.</summary>
	public class Transform : Component {
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentT != null) { parentT.children.Remove(this); }
				parentT = value;
				if (value != null) { value.children.Add(this); }
				position = p;
				rotation = r;
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
			set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Matrix4x4 worldToLocalMatrix { get { return new Matrix4x4(Quaternion.Inverse(rotation)); } }

		/// <summary>Rotates in local space.</summary>
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		/// <summary>Finds a descendant by a path of child names such as "A/B".</summary>
		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.Find(c => c.name == n);
				if (t == null) { return null; }
			}
			return t;
		}
	}

	/// <summary>An orthographic camera over the whole screen.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = orthographicSize * 2f;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * h * aspect, (v.y - 0.5f) * h, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographicSize * 2f;
			return new Vector3((l.x / (h * aspect) + 0.5f) * Screen.width, (l.y / h + 0.5f) * Screen.height, l.z);
		}
		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	/// <summary>Tested as an axis-aligned box: the object's rotation and scale are not applied.</summary>
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component {
		public Vector3 centerOfMass;
	}

	public class Light : Behaviour {
		public Color color = new Color(1, 1, 1);
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1);
		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer {
		public Material sharedMaterial = new Material();
		bool ownMaterial;
		/// <summary>The first access gives this renderer its own copy of the shared material.</summary>
		public Material material {
			get {
				if (!ownMaterial) {
					// Unity names this per-renderer copy with an " (Instance)" suffix; here the
					// copy keeps the source's name unchanged.
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
		internal override Component Copy() {
			MeshRenderer m = (MeshRenderer)base.Copy();
			m.ownMaterial = false;
			return m;
		}
	}

	public class SpriteRenderer : Renderer {
		public Color color = new Color(1, 1, 1);
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Plays nothing: Play only marks the source as playing its clip.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}
}
