// Stand-in for the part of Unity's scripting API (UnityEngine) that these scripts call, and for the host's loop
// (Host) that Unity runs. Not the engine: no renderer and no physics engine. The ground is the plane y = 0,
// rigidbodies are moved by their own forces, and the host reports trigger contacts with SendMessage.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var copy = go.Copy(null);
			// The copy is always active here; Unity keeps the original's active state, so an
			// inactive original gives an inactive clone.
			copy.activeSelf = true;
			return (T)(original is GameObject ? copy : (object)copy.GetComponent(original.GetType()));
		}

		public static void Destroy(Object obj)
		{
			// A component passed here fails the cast and throws; Unity's Destroy removes just that
			// component.
			if (obj) Host.doomed.Add((GameObject)obj);
		}

		public static T FindObjectOfType<T>() where T : Object => Host.all.Find(c => c is T && c.gameObject.activeInHierarchy) as T;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Host.objects.Add(this);
		}

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelf = value;
			Host.Wake(this);
		}

		/// <summary>
		/// Awake waits for the next Host.Step or SetActive; Unity runs it within AddComponent on an
		/// active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			Host.all.Add(component);
			return component;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		internal Component GetComponent(Type type) => type == typeof(Transform) ? transform : components.Find(type.IsInstanceOfType);

		public void SendMessage(string methodName, object value)
		{
			foreach (var component in components.ToArray())
				Host.Call(component, methodName, value);
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);

		internal GameObject Copy(Transform parent)
		{
			var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.local = transform.local;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.Attach(parent);
			// Fields are copied as they are, so a reference into the original hierarchy still
			// points there; Unity's Instantiate redirects such references to the clone.
			foreach (var component in components)
				copy.Add(component.Copy());
			foreach (var child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component Copy()
		{
			var copy = (Component)MemberwiseClone();
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

		private IEnumerator Later(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Host.Call(this, methodName);
		}

		public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
	}

	public class Transform : Component
	{
		internal Vector3 local;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		/// <summary>
		/// Rotation is kept as world rotation and localRotation is the same value, so children do
		/// not turn with a parent, unlike Unity.
		/// </summary>
		public Quaternion localRotation { get => rotation; set => rotation = value; }

		public Vector3 position
		{
			// World position is the parent's plus the local offset, ignoring the parent's rotation
			// and scale, which Unity applies to it.
			get => parentTransform == null ? local : parentTransform.position + local;
			set => local = parentTransform == null ? value : value - parentTransform.position;
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				var world = position;
				parentTransform?.children.Remove(this);
				Attach(value);
				position = world;
			}
		}

		internal void Attach(Transform value)
		{
			parentTransform = value;
			value?.children.Add(this);
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public Vector3 localEulerAngles
		{
			get
			{
				var q = rotation;
				return new Vector3(Degrees(Math.Asin(Mathf.Clamp(2f * (q.w * q.x - q.y * q.z), -1f, 1f))),
					Degrees(Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y))),
					Degrees(Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z))));
			}
		}

		private static float Degrees(double radians) => ((float)(radians * 180.0 / Math.PI) + 360f) % 360f;
	}

	public class Rigidbody : Component
	{
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic;
		private Vector3 velocity, angularVelocity, force, torque;

		public void AddRelativeForce(Vector3 relativeForce) => force = force + transform.rotation * relativeForce;

		public void AddRelativeTorque(float x, float y, float z) => torque = torque + transform.rotation * new Vector3(x, y, z);

		/// <summary>
		/// No gravity acts, unlike Unity's default Rigidbody, and torque is divided by mass rather
		/// than by an inertia tensor.
		/// </summary>
		internal void Move(float dt)
		{
			if (!isKinematic)
			{
				velocity = (velocity + force / mass * dt) * Mathf.Clamp01(1f - drag * dt);
				angularVelocity = (angularVelocity + torque / mass * dt) * Mathf.Clamp01(1f - angularDrag * dt);
				var next = transform.position + velocity * dt;
				if (next.y < 0f)
				{
					next.y = 0f;
					velocity.y = Mathf.Max(0f, velocity.y);
				}
				transform.position = next;
				var half = angularVelocity * (dt / 2f);
				float angle = half.magnitude;
				if (angle > 0f)
				{
					float s = (float)Math.Sin(angle) / angle;
					transform.rotation = new Quaternion(half.x * s, half.y * s, half.z * s, (float)Math.Cos(angle)) * transform.rotation;
				}
			}
			force = torque = Vector3.zero;
		}
	}

	public class Collider : Component
	{
	}

	public class ParticleSystem : Component
	{
		private bool emitting = true;

		public EmissionModule emission => new EmissionModule { system = this };

		public struct EmissionModule
		{
			// A module not taken from a particle system has none, so using it throws.
			internal ParticleSystem system;

			public bool enabled { get => system.emitting; set => system.emitting = value; }
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 back => new Vector3(0f, 0f, -1f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Turn(0f, 1f, 0f, y) * Turn(1f, 0f, 0f, x) * Turn(0f, 0f, 1f, z);

		private static Quaternion Turn(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction / direction.magnitude;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
		public static implicit operator int(LayerMask mask) => mask.value;
	}

	public static class Physics
	{
		// The ground is the plane y = 0, on every layer.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			// Object colliders are never hit, unlike Unity's Raycast.
			float distance = ray.direction.y < 0f ? ray.origin.y / -ray.direction.y : -1f;
			if (distance < 0f || distance > maxDistance)
				return false;
			hitInfo.distance = distance;
			hitInfo.point = ray.origin + ray.direction * distance;
			return true;
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);

		public static float Max(float a, float b) => a > b ? a : b;

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

		public static float Clamp01(float value) => Clamp(value, 0f, 1f);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	// The keyboard's and mouse's axes and buttons: the host sets their values.
	public static class Input
	{
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static readonly HashSet<string> Buttons = new HashSet<string>();

		/// <summary>
		/// An axis never set reads 0 here, where Unity throws for an axis missing from the Input
		/// Manager.
		/// </summary>
		public static float GetAxis(string axisName) => Axes.GetValueOrDefault(axisName);

		public static bool GetButton(string buttonName) => Buttons.Contains(buttonName);
	}

	public static class Time
	{
		public static float deltaTime => 0.02f;
		public static float fixedDeltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public static Color cyan => new Color { g = 1f, b = 1f, a = 1f };
	}

	public static class Debug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	// The host's loop, the one part that is not Unity's API: Step() is one frame of 0.02 s.
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> all = new List<Component>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		private static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> waiting = new List<(MonoBehaviour, IEnumerator, float)>();
		private static readonly HashSet<string> reported = new HashSet<string>();

		public static void Reset()
		{
			objects.Clear();
			all.Clear();
			doomed.Clear();
			waiting.Clear();
			reported.Clear();
			Input.Axes.Clear();
			Input.Buttons.Clear();
			CnControls.CnInputManager.Axes.Clear();
			CnControls.CnInputManager.Buttons.Clear();
			Time.time = 0f;
		}

		public static void Step(int count = 1)
		{
			for (int n = 0; n < count; n++)
			{
				for (int i = 0; i < all.Count; i++)
					Wake(all[i]);
				for (int i = 0; i < all.Count; i++)
				{
					if (all[i].awoken && !all[i].started && all[i].gameObject.activeInHierarchy)
					{
						all[i].started = true;
						Call(all[i], "Start");
					}
				}
				// FixedUpdate and physics run once per frame here; Unity runs them as many times
				// as elapsed time needs, possibly none.
				Each("FixedUpdate");
				foreach (var body in all.OfType<Rigidbody>().Where(b => b.gameObject.activeInHierarchy).ToList())
					body.Move(Time.fixedDeltaTime);
				Each("Update");
				Each("LateUpdate");
				// Timers resume here after LateUpdate; Unity resumes WaitForSeconds coroutines
				// after Update and before LateUpdate.
				foreach (var wait in waiting.ToArray())
				{
					if (wait.due <= Time.time + 0.01f && waiting.Remove(wait) && wait.owner)
						Resume(wait.owner, wait.routine);
				}
				foreach (var go in doomed.ToArray())
					Remove(go);
				doomed.Clear();
				Time.time += Time.deltaTime;
			}
		}

		internal static void Wake(GameObject go)
		{
			foreach (var component in go.components)
				Wake(component);
			foreach (var child in go.transform.children)
				Wake(child.gameObject);
		}

		private static void Wake(Component component)
		{
			if (component is MonoBehaviour && !component.awoken && component.gameObject.activeInHierarchy)
			{
				component.awoken = true;
				Call(component, "Awake");
			}
		}

		private static void Each(string method)
		{
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].started && all[i].gameObject.activeInHierarchy)
					Call(all[i], method);
			}
		}

		internal static void Call(Component component, string method, params object[] args)
		{
			var info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				info?.Invoke(component, info.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Report(component, method, e.InnerException);
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					waiting.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? Time.deltaTime)));
			}
			catch (Exception e)
			{
				Report(owner, "coroutine", e);
			}
		}

		// Printed once for each script method and kind, as the console's Collapse shows it.
		private static void Report(Component component, string method, Exception e)
		{
			if (reported.Add(component.GetType().Name + method + e.GetType().Name))
				Console.WriteLine($"{component.GetType().Name}.{method}: {e.GetType().Name}: {e.Message}\n{e.StackTrace?.Split('\n')[0]}");
		}

		private static void Remove(GameObject go)
		{
			if (go.destroyed)
				return;
			go.destroyed = true;
			foreach (var component in go.components)
			{
				if (component.awoken)
					Call(component, "OnDestroy");
				component.destroyed = true;
				all.Remove(component);
			}
			objects.Remove(go);
			foreach (var child in go.transform.children.ToArray())
				Remove(child.gameObject);
			go.transform.parent?.children.Remove(go.transform);
		}
	}
}
