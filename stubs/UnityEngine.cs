// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), not Unity itself: only the members
// that the game's scripts call, with boxes for physics and printed lines for sound, links and ads,
// plus Engine, the few calls that a host needs to build scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this / magnitude : this;
		public float this[int i]
		{
			// Any index other than 0 or 1 gives z here, while Unity throws for an index outside 0
			// to 2.
			get => i == 0 ? x : i == 1 ? y : z;
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v.normalized * max : v;
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
		static Quaternion Turn(float degrees, Vector3 axis)
		{
			double half = degrees * Math.PI / 360;
			Vector3 v = axis * (float)Math.Sin(half);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
		}
		// Unity's order: Z first, then X, then Y.
		public static Quaternion Euler(float x, float y, float z) =>
			Turn(y, Vector3.up) * Turn(x, new Vector3(1, 0, 0)) * Turn(z, new Vector3(0, 0, 1));
		public Vector3 eulerAngles
		{
			get
			{
				double ex = Math.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
				double ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				Func<double, float> degrees = r => (float)((r * 180 / Math.PI + 360) % 360);
				return new Vector3(degrees(ex), degrees(ey), degrees(ez));
			}
		}
	}

	public struct Color
	{
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
		public static Color red => new Color(1, 0, 0);
		public static Color white => new Color(1, 1, 1);
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static float Abs(float f) => Math.Abs(f);
		public static float Floor(float f) => (float)Math.Floor(f);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct Plane
	{
		Vector3 normal;
		float distance;
		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			enter = along == 0 ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / along;
			return enter > 0;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Collider thisCollider, otherCollider;
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public class Object
	{
		public virtual string name { get; set; }
		public static implicit operator bool(Object o) => o != null;
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The clone gets only the name and a new Transform. The original's components are not
			// copied, unlike Unity, which copies the whole object.
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
		public override string ToString() => name + " (" + GetType().Name + ")";
	}

	public sealed class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public bool CompareTag(string tag) => this.tag == tag;
		/// <summary>
		/// Only the object's own flag changes here. A child of an inactive object still counts as
		/// active to Colliders and Behaviours, and no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			if (component is Transform t)
			{
				components.Remove(transform);
				transform = t;
			}
			components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}

	// Every transform is kept in world space: a child doesn't follow its parent.
	public class Transform : Component
	{
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent
		{
			get => _parent;
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}
		public Vector3 localPosition { get => position; set => position = value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.Find(c => c.name == name);
		public void Rotate(float x, float y, float z)
		{
			Quaternion q = rotation * Quaternion.Euler(x, y, z);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, pivot = new Vector2(0.5f, 0.5f);
		// Bottom-left first, then clockwise, relative to the pivot.
		public void GetLocalCorners(Vector3[] corners)
		{
			float left = -pivot.x * sizeDelta.x, bottom = -pivot.y * sizeDelta.y;
			float right = left + sizeDelta.x, top = bottom + sizeDelta.y;
			corners[0] = new Vector3(left, bottom, 0);
			corners[1] = new Vector3(left, top, 0);
			corners[2] = new Vector3(right, top, 0);
			corners[3] = new Vector3(right, bottom, 0);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Component
	{
		class Routine { public IEnumerator steps; public int frame; public double time; }
		class Repeat { public string method; public double next; public float rate; }
		internal bool started;
		readonly List<Routine> routines = new List<Routine>();
		readonly List<Repeat> repeats = new List<Repeat>();

		public static void print(object message) => Debug.Log(message);
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));
		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { steps = routine };
			routines.Add(r);
			Resume(r);
		}
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			repeats.Add(new Repeat { method = methodName, next = Time.now + time, rate = repeatRate });

		// Methods are found by name, private ones included, as Unity finds Start and Update.
		internal object Call(string method, params object[] args) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

		void Resume(Routine r)
		{
			if (!r.steps.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = Engine.frame + 1;
			r.time = r.steps.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
		}
		internal void RunCoroutines()
		{
			foreach (Routine r in routines.ToArray())
				if (Engine.frame >= r.frame && Time.now >= r.time - 1e-6)
					Resume(r);
		}
		internal void RunInvokes()
		{
			foreach (Repeat r in repeats.ToArray())
				if (Time.now >= r.next - 1e-6)
				{
					r.next += r.rate;
					Call(r.method);
				}
		}
	}

	public class Collider : Component
	{
		/// <summary>
		/// Here any Collider is a box with this size, whereas in Unity the size belongs to
		/// BoxCollider.
		/// </summary>
		public Vector3 size;
		public bool isTrigger;
		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// This Rigidbody applies no gravity or velocity and never moves anything; it only marks a
		/// box for collision messages, unlike Unity's.
		/// </summary>
		public bool isKinematic;
	}

	// Orthographic, 100 screen pixels to a world unit.
	public class Camera : Component
	{
		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(transform.position + transform.rotation * new Vector3(position.x / 100, position.y / 100, 0), transform.forward);
	}

	public class AudioSource : Component
	{
		public bool isPlaying;
		public float pitch = 1;
		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("sound: " + name);
		}
		public void Stop() => isPlaying = false;
	}

	public class Animation : Component
	{
		public void CrossFade(string animation) => Console.WriteLine(name + " plays " + animation);
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static Collider[] Colliders() =>
			Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<Collider>()).ToArray();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
			Raycast(new Ray(origin, direction), out hitInfo);

		// The nearest box that the ray enters; a box that holds the origin doesn't count.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Colliders())
			{
				float enter = float.MinValue, leave = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float o = ray.origin[i], d = ray.direction[i];
					if (d == 0)
					{
						if (o < c.min[i] || o > c.max[i]) leave = -1;
						continue;
					}
					float t1 = (c.min[i] - o) / d, t2 = (c.max[i] - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					leave = Math.Min(leave, Math.Max(t1, t2));
				}
				if (enter > 0 && enter <= leave && enter < hitInfo.distance)
					hitInfo = new RaycastHit { distance = enter, point = ray.GetPoint(enter), collider = c };
			}
			return hitInfo.collider != null;
		}

		internal static void Clear() => touching.Clear();

		// Enter and exit messages for each pair of boxes of which one has a Rigidbody.
		internal static void Step()
		{
			Collider[] colliders = Colliders();
			for (int j = 0; j < colliders.Length; j++)
				for (int k = j + 1; k < colliders.Length; k++)
				{
					Collider a = colliders[j], b = colliders[k];
					if (!a.rigidbody && !b.rigidbody)
						continue;
					bool overlap = true;
					for (int i = 0; i < 3; i++)
						overlap &= a.min[i] < b.max[i] && b.min[i] < a.max[i];
					bool trigger = a.isTrigger || b.isTrigger;
					if (overlap && touching.Add((a, b)))
					{
						if (trigger)
						{
							Send(a, "OnTriggerEnter", b);
							Send(b, "OnTriggerEnter", a);
						}
						else
						{
							Send(a, "OnCollisionEnter", Hit(a, b));
							Send(b, "OnCollisionEnter", Hit(b, a));
						}
					}
					else if (!overlap && touching.Remove((a, b)) && trigger)
					{
						// Only trigger pairs get an exit message here. Unity also sends
						// OnCollisionExit and the Stay messages, which this stub never sends.
						Send(a, "OnTriggerExit", b);
						Send(b, "OnTriggerExit", a);
					}
				}
		}

		static Collision Hit(Collider self, Collider other)
		{
			Vector3 point = new Vector3();
			for (int i = 0; i < 3; i++)
				point[i] = (Math.Max(self.min[i], other.min[i]) + Math.Min(self.max[i], other.max[i])) / 2;
			ContactPoint contact = new ContactPoint { thisCollider = self, otherCollider = other, point = point,
				normal = (self.transform.position - other.transform.position).normalized };
			return new Collision { gameObject = other.gameObject, contacts = new[] { contact } };
		}

		static void Send(Collider to, string message, object argument)
		{
			foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>())
				b.Call(message, argument);
		}
	}

	public static class Time
	{
		internal static double now;
		public static float timeScale = 1;
		/// <summary>
		/// The step is fixed here, 0.02 seconds scaled by timeScale, while Unity's deltaTime
		/// follows the real frame time.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
		public static float time => (float)now;
	}

	public enum KeyCode { Q, E, Escape, Mouse0 }
	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	// The host sets the state: held keys, the mouse pointer and the touches.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
		/// <summary>
		/// The button number is ignored here, so every button reads as Mouse0, whereas Unity tells
		/// buttons apart.
		/// </summary>
		public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0);
		public static bool GetMouseButtonUp(int button) => !held.Contains(KeyCode.Mouse0) && heldBefore.Contains(KeyCode.Mouse0);
		internal static void EndFrame() => heldBefore = new HashSet<KeyCode>(held);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and are lost when the process ends, unlike Unity, which saves
		/// them.
		/// </summary>
		public static readonly Dictionary<string, int> store = new Dictionary<string, int>();
		public static int GetInt(string key) => store.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => store[key] = value;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name)
		{
			Console.WriteLine("loads scene " + name);
			Engine.next = name;
		}
		public static void OpenURL(string url) => Console.WriteLine("opens " + url);
		public static void Quit()
		{
			Console.WriteLine("the game quits");
			Engine.quit = true;
		}
	}

	// The player log.
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		/// <summary>
		/// This draws nothing, while Unity draws the ray in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	// For a host: registers the scenes' builders, loads a scene and runs the frames.
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static int frame;
		internal static string next;
		public static bool quit;

		public static void Register(string scene, Action build) => builders[scene] = build;

		public static void Load(string scene)
		{
			objects.Clear();
			Physics.Clear();
			next = null;
			Application.loadedLevelName = scene;
			builders[scene]();
			StartAll();
		}

		// Start runs as the scene loads, before the player can act, and for a behaviour added later,
		// at the start of the next frame.
		static void StartAll()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started)
				{
					b.started = true;
					b.Call("Start");
				}
		}

		static MonoBehaviour[] Behaviours() =>
			objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();

		public static void Frame()
		{
			frame++;
			Time.now += Time.deltaTime;
			StartAll();
			Physics.Step();
			foreach (MonoBehaviour b in Behaviours())
				b.Call("Update");
			foreach (MonoBehaviour b in Behaviours())
				b.RunCoroutines();
			foreach (MonoBehaviour b in Behaviours())
				b.RunInvokes();
			foreach (MonoBehaviour b in Behaviours())
				b.Call("LateUpdate");
			Input.EndFrame();
			if (next != null)
				Load(next);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Slider : Component
	{
		/// <summary>
		/// The value is never clamped here, while Unity keeps a Slider between its minimum and
		/// maximum, 0 and 1 by default.
		/// </summary>
		public float value;
	}

	public class Image : Component
	{
	}
}
