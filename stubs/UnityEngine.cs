// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.SceneManagement): only the members that
// the scripts call, doing what Unity does in a plain way, with no rendering, no gravity and no contacts.
// Engine is this stand-in's own entry: the example and the tests register and load scenes and step frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 right => new Vector2(1, 0);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator *(float d, Vector2 v) => new Vector2(d * v.x, d * v.y);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public class Object {
	public string name;

	public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, Quaternion.identity);

	/// <summary>Clones the whole hierarchy into the scene. Fields of the cloned components that point into the
	/// original hierarchy point into the clone; Awake runs at once on the clone's scripts.</summary>
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
		var map = new Dictionary<Object, Object>();
		GameObject copy = Copy(original, map);
		copy.transform.position = position;
		foreach (Component c in map.Values.OfType<Component>())
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(c) is Object value && map.TryGetValue(value, out Object inClone)) f.SetValue(c, inClone);
		foreach (MonoBehaviour script in map.Values.OfType<MonoBehaviour>().ToList()) Engine.Call(script, "Awake");
		return copy;
	}

	static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
		var copy = new GameObject(original.name) { tag = original.tag };
		copy.components.Clear();
		map[original] = copy;
		foreach (Component c in original.components) {
			Component k = c.Clone();
			k.gameObject = copy;
			copy.components.Add(k);
			map[c] = k;
		}
		copy.transform = copy.GetComponent<Transform>();
		copy.transform.parent = null;
		copy.transform.children = new List<Transform>();
		foreach (Transform child in original.transform.children) {
			Transform childCopy = Copy(child.gameObject, map).transform;
			childCopy.parent = copy.transform;
			copy.transform.children.Add(childCopy);
		}
		return copy;
	}

	/// <summary>Removes the object with its children at the end of the frame, after their OnDestroy; null is ignored.</summary>
	public static void Destroy(Object obj) {
		// Only a GameObject is queued. Passing a component does nothing here, while Unity removes
		// that component.
		if (obj is GameObject go) Engine.doomed.Add(go);
	}

	/// <summary>
	/// The cast throws when given a component, which Unity accepts and applies to the component's
	/// GameObject.
	/// </summary>
	public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
}

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform;
	internal List<Component> components = new List<Component>();
	internal bool kept;

	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	/// <summary>
	/// No Awake runs here, while Unity calls Awake on the new script at once. Scripts added while a
	/// scene is built get theirs from Engine.Load.
	/// </summary>
	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
	/// <summary>
	/// A tag that no object carries gives null here, defined or not, while Unity throws for a tag
	/// missing from the project's tag list.
	/// </summary>
	public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	/// <summary>
	/// Copies every field, private ones too, and shares lists and arrays with the original. Unity's
	/// Instantiate copies only serialized fields and gives the clone its own lists.
	/// </summary>
	internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component {
	public Vector3 localPosition;
	public Vector3 localScale = new Vector3(1, 1, 1);
	internal Transform parent;
	internal List<Transform> children = new List<Transform>();

	/// <summary>
	/// Adds the parent's position only and ignores scale, while Unity also applies the parent's
	/// scale and rotation.
	/// </summary>
	public Vector3 position {
		get => parent == null ? localPosition : parent.position + localPosition;
		set => localPosition = parent == null ? value : value - parent.position;
	}

	/// <summary>Keeps the world position.</summary>
	public void SetParent(Transform newParent) {
		Vector3 world = position;
		parent?.children.Remove(this);
		parent = newParent;
		newParent?.children.Add(this);
		position = world;
	}

	public Transform GetChild(int index) => children[index];
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal List<Routine> routines = new List<Routine>();
	internal bool started;

	internal override Component Clone() {
		var copy = (MonoBehaviour)base.Clone();
		copy.routines = new List<Routine>();
		copy.started = false;
		return copy;
	}

	/// <summary>Runs the routine to its first yield at once.</summary>
	public void StartCoroutine(IEnumerator routine) {
		var r = new Routine { steps = routine };
		routines.Add(r);
		Engine.Advance(this, r);
	}

	public void StopAllCoroutines() => routines.Clear();
}

class Routine {
	public IEnumerator steps;
	public float wait;
	public int frame;
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time {
	/// <summary>
	/// Engine.Step sets this to timeScale divided by 60 on each frame, a fixed frame time, while
	/// Unity measures each frame.
	/// </summary>
	public static float deltaTime;
	public static float timeScale = 1;
}

public static class Input {
	internal static bool held, down, space;
	public static Vector3 mousePosition;
	/// <summary>
	/// The button number is ignored, so every button reads as the one touch. Unity tracks buttons
	/// 0, 1 and 2 apart.
	/// </summary>
	public static bool GetMouseButton(int button) => held;
	public static bool GetMouseButtonDown(int button) => down;
	/// <summary>
	/// Only "space" can read true. An unknown key name returns false here, while Unity throws for
	/// it.
	/// </summary>
	public static bool GetKey(string name) => name == "space" && space;
}

/// <summary>Orthographic, on a fixed 1280x720 screen.</summary>
public class Camera : Behaviour {
	internal const float width = 1280, height = 720;
	public float orthographicSize = 5;
	public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	float unit => 2 * orthographicSize / height;

	public Vector3 ScreenToWorldPoint(Vector3 p) {
		Vector3 c = transform.position;
		return new Vector3(c.x + (p.x - width / 2) * unit, c.y + (p.y - height / 2) * unit, c.z + p.z);
	}

	public Vector3 WorldToScreenPoint(Vector3 p) {
		Vector3 c = transform.position;
		return new Vector3(width / 2 + (p.x - c.x) / unit, height / 2 + (p.y - c.y) / unit, p.z - c.z);
	}
}

public class Rigidbody2D : Component {
	public float mass = 1, drag;
	public Vector2 velocity;
	public float angularVelocity;
	internal Vector2 force;
	internal float torque;
	/// <summary>
	/// The position is ignored, so an off-centre force adds no torque, unlike in Unity.
	/// </summary>
	public void AddForceAtPosition(Vector2 force, Vector2 position) => this.force = this.force + force;
	public void AddTorque(float torque) => this.torque += torque;
}

public class HingeJoint2D : Component { }

public class Collider2D : Behaviour {
	public bool isTrigger;
	public Vector2 offset;
	internal virtual Vector2 half => Vector2.zero;
	internal virtual float round => 0;

	/// <summary>Both shapes are boxes with rounded corners: a box has no rounding, a circle no box.</summary>
	internal bool Overlaps(Vector2 center, Vector2 otherHalf, float otherRound) {
		Vector2 mine = transform.position + (Vector3)offset;
		float dx = Math.Max(0, Math.Abs(mine.x - center.x) - half.x - otherHalf.x);
		float dy = Math.Max(0, Math.Abs(mine.y - center.y) - half.y - otherHalf.y);
		return dx * dx + dy * dy <= (round + otherRound) * (round + otherRound);
	}

	internal bool Overlaps(Collider2D other) => Overlaps(other.transform.position + (Vector3)other.offset, other.half, other.round);
}

public class BoxCollider2D : Collider2D {
	public Vector2 size;
	internal override Vector2 half => new Vector2(size.x / 2, size.y / 2);
}

public class CircleCollider2D : Collider2D {
	public float radius;
	internal override float round => radius;
}

public struct RaycastHit2D {
	public Collider2D collider;
}

/// <summary>
/// Raycast ignores the direction and tests only the origin point, while Unity reports the first
/// collider along the ray.
/// </summary>
public static class Physics2D {
	/// <summary>The enabled collider under the point, the nearest to the camera (lowest z) when several.</summary>
	public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D {
		collider = Engine.Colliders().Where(c => c.Overlaps(origin, Vector2.zero, 0)).OrderBy(c => c.transform.position.z).FirstOrDefault()
	};
}

public class Sprite : Object { }

public class SpriteRenderer : Behaviour {
	public Sprite sprite;
	public Color color = new Color(1, 1, 1, 1);
}

public class GUIText : Behaviour {
	public string text = "";
	public Color color = new Color(1, 1, 1, 1);
}

public class AudioSource : Behaviour {
	public bool mute;
}

public static class Application {
	public static int targetFrameRate;
	public static string productName = "The Car Game";
	public static string openedURL;

	public static void OpenURL(string url) {
		openedURL = url;
		Console.WriteLine("Application.OpenURL: " + url);
	}
}

public static class SystemInfo {
	public static string deviceUniqueIdentifier => Environment.MachineName;
}

public static class Random {
	static System.Random generator = new System.Random();
	public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

/// <summary>Kept in a plain file, PLAYERPREFS_FILE or PlayerPrefs.txt in the working folder, written on each change.</summary>
public static class PlayerPrefs {
	public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
	static Dictionary<string, string> values;
	static Dictionary<string, string> Values => values ??= File.Exists(path)
		? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
		: new Dictionary<string, string>();

	public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
	public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
	public static void SetInt(string key, int value) => Set(key, "i" + value);
	public static void SetString(string key, string value) => Set(key, "s" + value);

	/// <summary>
	/// Writes the file on every changed value, while Unity writes its preferences when the
	/// application quits or Save is called.
	/// </summary>
	static void Set(string key, string value) {
		if (Values.TryGetValue(key, out string old) && old == value) return;
		Values[key] = value;
		File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
	}

	public static void DeleteAll() {
		values = new Dictionary<string, string>();
		File.Delete(path);
	}
}

/// <summary>The sign-in and leaderboard service: sign-in always succeeds, the best score is kept per board.</summary>
public class LocalUser {
	public bool authenticated;
	public void Authenticate(Action<bool> callback) {
		authenticated = true;
		callback(true);
	}
}

public static class Social {
	public static LocalUser localUser = new LocalUser();
	public static Dictionary<string, long> scores = new Dictionary<string, long>();

	public static void ReportScore(long score, string board, Action<bool> callback) {
		if (localUser.authenticated) scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
		callback(localUser.authenticated);
	}

	public static void ShowLeaderboardUI() {
		foreach (var s in scores) Console.WriteLine("Leaderboard " + s.Key + ": best " + s.Value);
	}
}

/// <summary>This stand-in's own entry: scenes, and one frame at a time with that frame's input.</summary>
public static class Engine {
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<GameObject> doomed = new List<GameObject>();
	internal static string sceneToLoad;
	static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
	static int frame;

	public static void Register(string name, Action build) => scenes[name] = build;

	/// <summary>Drops every object, kept ones too, and clears the frame state.</summary>
	public static void Reset() {
		Drop(objects.ToList());
		doomed.Clear();
		touching.Clear();
		sceneToLoad = null;
		Time.timeScale = 1;
		Input.held = Input.down = Input.space = false;
	}

	/// <summary>Drops every object not kept by DontDestroyOnLoad and builds the scene anew.</summary>
	public static void Load(string name) {
		Drop(objects.Where(o => !Root(o).kept).ToList());
		int first = objects.Count;
		scenes[name]();
		foreach (MonoBehaviour script in Scripts(objects.Skip(first).ToList())) Call(script, "Awake");
	}

	/// <summary>Takes the object and its children out of the scene, to be cloned by Instantiate.</summary>
	internal static GameObject Prefab(GameObject root) {
		objects.RemoveAll(o => Root(o) == root);
		return root;
	}

	public static void Step(bool space = false, Vector3? touch = null) {
		frame++;
		Input.down = touch != null && !Input.held;
		Input.held = touch != null;
		Input.space = space;
		if (touch != null) Input.mousePosition = touch.Value;
		Time.deltaTime = Time.timeScale / 60f;

		List<MonoBehaviour> fresh;
		// Start runs on disabled scripts too, while Unity holds it back until the script is
		// enabled.
		while ((fresh = Scripts(objects).Where(s => !s.started).ToList()).Count > 0)
			foreach (MonoBehaviour script in fresh) {
				script.started = true;
				Call(script, "Start");
			}
		foreach (MonoBehaviour script in Scripts(objects).Where(s => s.started && s.enabled).ToList()) Call(script, "Update");
		foreach (MonoBehaviour script in Scripts(objects).ToList())
			foreach (Routine r in script.routines.ToList())
				if (script.routines.Contains(r) && r.frame != frame && (r.wait -= Time.deltaTime) <= 1e-4f) Advance(script, r);

		// Physics and trigger messages come after Update here, while Unity steps physics and sends
		// trigger messages before Update in a frame.
		foreach (Rigidbody2D body in objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null)) {
			float dt = Time.deltaTime;
			body.velocity = 1 / (1 + body.drag * dt) * (body.velocity + dt / body.mass * body.force);
			body.angularVelocity += body.torque / body.mass * dt;
			body.force = Vector2.zero;
			body.torque = 0;
			body.transform.position = body.transform.position + (Vector3)(dt * body.velocity);
		}

		List<Collider2D> colliders = Colliders().ToList();
		var now = new HashSet<(Collider2D, Collider2D)>();
		// A pair counts whenever one collider is a trigger, while Unity also needs a Rigidbody2D
		// on one of the two.
		for (int i = 0; i < colliders.Count; i++)
			for (int j = i + 1; j < colliders.Count; j++)
				if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
		foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
			if (a.enabled && b.enabled) {
				foreach (MonoBehaviour script in Scripts(new[] { a.gameObject })) Call(script, "OnTriggerEnter2D", b);
				foreach (MonoBehaviour script in Scripts(new[] { b.gameObject })) Call(script, "OnTriggerEnter2D", a);
			}
		touching = now;

		Drop(doomed.SelectMany(Tree).Distinct().ToList());
		doomed.Clear();
		if (sceneToLoad != null) {
			string name = sceneToLoad;
			sceneToLoad = null;
			Load(name);
		}
	}

	/// <summary>One frame touching the middle of the object with that tag (an empty spot for null), then one
	/// frame released. False when no object has the tag.</summary>
	public static bool Tap(string tag) {
		GameObject target = tag == null ? null : GameObject.FindWithTag(tag);
		if (tag != null && target == null) return false;
		Step(touch: target == null ? new Vector3(Camera.width / 2, Camera.height - 10, 0) : Camera.main.WorldToScreenPoint(target.transform.position));
		Step();
		return true;
	}

	internal static IEnumerable<Collider2D> Colliders() => objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled);

	static IEnumerable<MonoBehaviour> Scripts(IEnumerable<GameObject> from) => from.SelectMany(o => o.components.OfType<MonoBehaviour>());

	static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

	static IEnumerable<GameObject> Tree(GameObject o) => new[] { o }.Concat(o.transform.children.SelectMany(c => Tree(c.gameObject)));

	static void Drop(List<GameObject> gone) {
		foreach (MonoBehaviour script in Scripts(gone).ToList()) Call(script, "OnDestroy");
		foreach (GameObject o in gone) {
			o.transform.parent?.children.Remove(o.transform);
			objects.Remove(o);
		}
	}

	internal static void Advance(MonoBehaviour script, Routine r) {
		r.frame = frame;
		if (!r.steps.MoveNext()) script.routines.Remove(r);
		else r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0;
	}

	internal static void Call(MonoBehaviour script, string method, params object[] args) =>
		script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
}
}

namespace UnityEngine.SceneManagement {
public static class SceneManager {
	/// <summary>At the end of the frame.</summary>
	public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
}
}
