// Stand-in for the Unity engine (UnityEngine), which can't run here: only the members that the game's
// scripts, the example and the tests call, and a small frame loop (Host) for the program that plays the
// host's part. No physics, rendering, audio output or asset loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		// A copy of the object with its children and components; their references to parts of the
		// original point at the copy's own parts. The copy enters the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, copies);
			foreach(Object part in copies.Values)
			{
				for(Type type = part.GetType(); part is Component && !(part is Transform) && type != typeof(Object); type = type.BaseType)
				{
					foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						field.SetValue(part, Remap(field.GetValue(part), copies));
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.Enter(copy);
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.active = original.active;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach(Component part in original.components.Skip(1))
			{
				Component partCopy = (Component)part.MemberwiseClone();
				copies[part] = partCopy;
				copy.components.Add(partCopy);
			}
			foreach(Transform child in original.transform.children)
			{
				Copy(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> copies)
		{
			Object[] array = value as Object[];
			if(array != null)
			{
				array = (Object[])array.Clone();
				for(int i = 0; i < array.Length; i ++)
				{
					array[i] = (Object)Remap(array[i], copies);
				}
				return array;
			}
			Object copy;
			return value is Object && copies.TryGetValue((Object)value, out copy) ? copy : value;
		}

		/// <summary>
		/// Only GameObjects are handled, and they are removed at once; a component passed in is
		/// ignored, unlike Unity, which removes the component and defers destruction to the end of
		/// the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if(gameObject != null)
			{
				gameObject.transform.parent = null;
				Host.Kill(gameObject);
			}
		}

		// The components of that type on the scene's active objects.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; private set; }

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// No OnEnable or OnDisable is sent here, unlike Unity, which calls them on the
			// object's behaviours.
			active = value;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		// Calls the method of that name, private ones too, on each behaviour of the object.
		public void SendMessage(string methodName, object value)
		{
			// A method that no behaviour has is skipped silently here, whereas Unity's SendMessage
			// logs an error by default.
			foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				Host.Call(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Quaternion localRotation;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if(parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if(value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(coroutine);
			Host.Step(coroutine);
			return coroutine;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wait;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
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

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return min < max ? random.Next(min, max) : min;
		}
	}

	// Kept in memory.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> saved = new Dictionary<string, object>();

		public static bool HasKey(string key)
		{
			return saved.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return saved.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			saved[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return saved.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			saved[key] = value;
		}

		public static void DeleteAll()
		{
			saved.Clear();
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime
		{
			// Each frame lasts a fixed 1/64 second times timeScale in this stub, while Unity
			// measures each frame's real duration.
			get { return Host.frameTime * timeScale; }
		}
	}

	public enum KeyCode { C, H, R }

	public static class Input
	{
		internal static List<KeyCode> held = new List<KeyCode>();

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			// True for every frame the key is held, unlike Unity, which reports only the first
			// frame; since Press holds a key for one frame, the result is the same.
			return held.Contains(key);
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		// The host builds the scene of the loaded level's name.
		public static Action<string> onLoadLevel;

		public static void LoadLevel(string name)
		{
			foreach(GameObject gameObject in Host.scene.ToArray())
			{
				Host.Kill(gameObject);
			}
			Host.coroutines.Clear();
			loadedLevelName = name;
			onLoadLevel?.Invoke(name);
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioClip : Object { }

	// Keeps the clip it played last.
	public class AudioSource : Behaviour
	{
		public AudioClip lastPlayed;

		public void PlayOneShot(AudioClip clip)
		{
			// No sound is played here, unlike Unity; the clip is only recorded.
			lastPlayed = clip;
		}
	}

	// Keeps the animation it played last.
	public class Animation : Behaviour
	{
		public string lastPlayed;

		public void CrossFade(string animation)
		{
			// No animation is blended here, unlike Unity; only the name is recorded.
			lastPlayed = animation;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider { }

	public class Collision
	{
		public Collider collider;
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class HideInInspector : Attribute { }

	// The engine's frame loop, run by the host: Awake when an object enters the scene, Start before its
	// first Update, Update each frame for active behaviours, then the coroutines, whose WaitForSeconds
	// counts scaled time. A script's exception is written out and the frame goes on, as in the editor.
	public static class Host
	{
		public const float frameTime = 1f / 64f;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		// Puts built objects, with their children, into the scene, then wakes their behaviours.
		public static void Enter(params GameObject[] roots)
		{
			List<GameObject> entered = new List<GameObject>();
			foreach(GameObject root in roots)
			{
				Collect(root, entered);
			}
			scene.AddRange(entered);
			foreach(MonoBehaviour behaviour in entered.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
			{
				Call(behaviour, "Awake", null);
			}
		}

		static void Collect(GameObject gameObject, List<GameObject> entered)
		{
			entered.Add(gameObject);
			foreach(Transform child in gameObject.transform.children)
			{
				Collect(child.gameObject, entered);
			}
		}

		internal static void Kill(GameObject gameObject)
		{
			gameObject.destroyed = true;
			gameObject.components.ForEach(c => c.destroyed = true);
			scene.Remove(gameObject);
			gameObject.transform.children.ForEach(c => Kill(c.gameObject));
		}

		public static void Run(float seconds)
		{
			for(int i = (int)Math.Round(seconds / frameTime); i > 0; i --)
			{
				Frame();
			}
		}

		// Holds the key down for one frame.
		public static void Press(KeyCode key)
		{
			Input.held.Add(key);
			Frame();
			Input.held.Clear();
		}

		static void Frame()
		{
			MonoBehaviour[] live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
			foreach(MonoBehaviour behaviour in live.Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start", null);
			}
			foreach(MonoBehaviour behaviour in live)
			{
				if(behaviour)
				{
					Call(behaviour, "Update", null);
				}
			}
			foreach(Coroutine coroutine in coroutines.ToArray())
			{
				if(!coroutine.owner)
				{
					coroutines.Remove(coroutine);
				}
				else if((coroutine.wait -= Time.deltaTime) <= 0f)
				{
					Step(coroutine);
				}
			}
		}

		internal static void Step(Coroutine coroutine)
		{
			try
			{
				if(coroutine.routine.MoveNext())
				{
					WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
					coroutine.wait = wait == null ? 0f : wait.seconds;
					return;
				}
			}
			catch(Exception e)
			{
				Log(e);
			}
			coroutines.Remove(coroutine);
		}

		internal static void Call(MonoBehaviour behaviour, string methodName, object value)
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new object[] { value }, null);
			}
			catch(Exception e)
			{
				Log(e);
			}
		}

		static void Log(Exception e)
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim());
		}
	}
}
