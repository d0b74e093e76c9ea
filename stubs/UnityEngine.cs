// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): not Unity, only the
// members that the game's scripts and the example host call, in plain C#. It has no rendering, physics or audio:
// the host builds the scenes, steps the frame loop (Engine.Step) and delivers input and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The frame loop over the current scene's objects, with the pending Invoke calls and coroutines.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Pending> pending = new List<Pending>();

		/// <summary>
		/// One frame: a requested scene load, Start before a behaviour's first Update, Update for enabled
		/// behaviours on active objects, then the due Invoke calls and coroutine steps.
		/// </summary>
		public static void Step(float seconds)
		{
			SceneManager.LoadRequested();
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> running = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
			foreach (MonoBehaviour behaviour in running.Where(b => !b.started))
			{
				behaviour.started = true;
				behaviour.Send("Start");
			}
			foreach (MonoBehaviour behaviour in running)
			{
				behaviour.Send("Update");
			}
			foreach (Pending call in pending.Where(p => p.at <= Time.time).ToList())
			{
				pending.Remove(call);
				call.Run();
			}
		}
	}

	/// <summary>
	/// An Invoke call by method name, or a coroutine waiting for its next step.
	/// </summary>
	class Pending
	{
		public MonoBehaviour owner;
		public string method;
		public IEnumerator routine;
		public float at;

		public void Run()
		{
			if (routine == null)
			{
				owner.Send(method);
			}
			else if (routine.MoveNext())
			{
				at = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
				Engine.pending.Add(this);
			}
		}
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// Adds the component and calls its Awake.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			component.Send("Awake");
			return component;
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = components.OfType<T>().FirstOrDefault();
			return component != null;
		}

		/// <summary>
		/// As in the editor, a component the object lacks raises MissingComponentException.
		/// </summary>
		public T GetComponent<T>()
		{
			return TryGetComponent(out T component) ? component : throw new MissingComponentException("There is no " + typeof(T).Name + " attached to " + name);
		}

		/// <summary>
		/// The first such component on this object or its parents, or null.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (t.gameObject.TryGetComponent(out T component))
				{
					return component;
				}
			}
			return default;
		}

		/// <summary>
		/// Calls the method of that name, private ones included, on each of the object's components.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in components.ToList())
			{
				component.Send(methodName, value);
			}
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal void Send(string methodName, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.pending.Add(new Pending { owner = this, method = methodName, at = Time.time + time });
		}

		/// <summary>
		/// Runs the routine to its first yield now, and on from there in the frame loop.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			new Pending { owner = this, routine = routine }.Run();
		}

		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// Position and rotation. Parents serve component lookup only, so the local rotation is the rotation.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);
		public Transform parent;

		public Quaternion localRotation
		{
			get => rotation;
			set => rotation = value;
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;
		public int pixelWidth, pixelHeight;
	}

	public class Animator : Behaviour
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Material
	{
		public string name;
	}

	public class Texture
	{
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message)
		{
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>
	/// Keys and touches of the current frame, set by the host.
	/// </summary>
	public static class Input
	{
		public static KeyCode? pressed, released;
		public static Touch[] touches = new Touch[0];

		public static int touchCount => touches.Length;
		public static bool GetKeyDown(KeyCode key) => pressed == key;
		public static bool GetKeyUp(KeyCode key) => released == key;
		public static Touch GetTouch(int index) => touches[index];
	}

	/// <summary>
	/// Saved values, kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) => ints.GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Application
	{
		public static bool quit;

		public static void Quit()
		{
			quit = true;
			Console.WriteLine("Application.Quit");
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Asin(float f) => (float)Math.Asin(f);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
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

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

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

		/// <summary>
		/// Turns about z, then x, then y, by the angles in degrees.
		/// </summary>
		public static Quaternion Euler(Vector3 angles) => Turn(angles.y, 0, 1, 0) * Turn(angles.x, 1, 0, 0) * Turn(angles.z, 0, 0, 1);

		static Quaternion Turn(float degrees, float x, float y, float z)
		{
			float half = degrees * Mathf.PI / 360;
			float sin = (float)Math.Sin(half);
			return new Quaternion(x * sin, y * sin, z * sin, (float)Math.Cos(half));
		}

		/// <summary>
		/// Eases from a toward b along the shorter way, normalised.
		/// </summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			float side = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			Quaternion q = new Quaternion(a.x + (side * b.x - a.x) * t, a.y + (side * b.y - a.y) * t, a.z + (side * b.z - a.z) * t, a.w + (side * b.w - a.w) * t);
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(turned.x, turned.y, turned.z);
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Component
	{
		public bool interactable = true;
	}

	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// A requested scene replaces the current one, with its pending calls, at the start of the next frame,
	/// built by the builder that the host registered under its name.
	/// </summary>
	public static class SceneManager
	{
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		public static string loadedScene;
		static string requested;

		public static void LoadSceneAsync(string sceneName)
		{
			Console.WriteLine("SceneManager: loading " + sceneName);
			requested = sceneName;
		}

		internal static void LoadRequested()
		{
			if (requested == null)
			{
				return;
			}
			Engine.objects.Clear();
			Engine.pending.Clear();
			loadedScene = requested;
			requested = null;
			builders[loadedScene]();
		}
	}
}
