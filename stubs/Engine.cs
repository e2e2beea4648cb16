// A plain stand-in for the part of the Unity engine API that the game's scripts call. Unity is not
// rebuilt here: this holds objects, components, frames, coroutines, scene loads and PlayerPrefs in
// memory so that the scripts run, and Engine is the handle the host (example/) drives it by.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine: the scene's objects, the lines the engine writes, the scene
	/// builder, frames and held keys.
	/// </summary>
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		public static readonly List<string> Lines = new List<string> ();
		public static System.Action<string> BuildScene;
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine> ();
		internal static readonly List<GameObject> Doomed = new List<GameObject> ();
		internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode> ();
		internal static string pendingScene;
		internal static double now;
		internal static int frame;

		public static void Hold (KeyCode key)
		{
			Held.Add (key);
		}

		/// <summary>
		/// One frame of the given length: Start where it has not run, Update, then the waiting
		/// coroutines; destroyed objects and a scene asked for go at its end.
		/// </summary>
		public static void Frame (float seconds)
		{
			LoadPendingScene ();
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			frame++;
			foreach (MonoBehaviour behaviour in Running ())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					Call (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Running ())
			{
				if (behaviour.started)
				{
					Call (behaviour, "Update");
				}
			}
			foreach (Coroutine coroutine in Coroutines.ToArray ())
			{
				if (coroutine.Ready ())
				{
					coroutine.Step ();
				}
			}
			Held.Clear ();
			// Only the doomed object itself leaves Objects; its children stay listed and can keep
			// running, while Unity destroys a GameObject's children with it.
			foreach (GameObject doomed in Doomed)
			{
				doomed.transform.SetParent (null);
				Objects.Remove (doomed);
				Coroutines.RemoveAll (coroutine => coroutine.owner.gameObject == doomed);
			}
			Doomed.Clear ();
			LoadPendingScene ();
		}

		static void LoadPendingScene ()
		{
			while (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				Objects.Clear ();
				Coroutines.Clear ();
				Doomed.Clear ();
				BuildScene (scene);
			}
		}

		static List<MonoBehaviour> Running ()
		{
			List<MonoBehaviour> running = new List<MonoBehaviour> ();
			foreach (GameObject gameObject in Objects.ToArray ())
			{
				if (gameObject.activeInHierarchy)
				{
					foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour> ())
					{
						if (behaviour.enabled)
						{
							running.Add (behaviour);
						}
					}
				}
			}
			return running;
		}

		static void Call (MonoBehaviour behaviour, string method)
		{
			MethodInfo found = behaviour.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (found != null)
			{
				found.Invoke (behaviour, null);
			}
		}
	}

	/// <summary>
	/// A running coroutine: it goes on in the first frame after its yield once the scaled time it
	/// waits for has passed.
	/// </summary>
	internal class Coroutine
	{
		internal MonoBehaviour owner;
		IEnumerator routine;
		int yieldFrame;
		double resumeTime;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready ()
		{
			return Engine.frame > yieldFrame && Engine.now >= resumeTime;
		}

		internal void Step ()
		{
			if (!routine.MoveNext ())
			{
				Engine.Coroutines.Remove (this);
				return;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			yieldFrame = Engine.frame;
			resumeTime = Engine.now + (wait == null ? 0 : wait.seconds);
		}
	}

	public class Object
	{
		public string name;

		public static void Destroy (Object target)
		{
			// Only a GameObject can be destroyed in this stub: a component passed here throws
			// InvalidCastException, where Unity destroys just that component.
			Engine.Doomed.Add ((GameObject)target);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		bool active = true;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			active = value;
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> ()
		{
			T[] found = GetComponents<T> ();
			return found.Length > 0 ? found [0] : default (T);
		}

		public T[] GetComponents<T> ()
		{
			List<T> found = new List<T> ();
			foreach (Component component in components)
			{
				if (component is T match)
				{
					found.Add (match);
				}
			}
			return found.ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// position is a plain field that ignores the parent, so moving or reparenting a parent
		/// moves no child, unlike Unity, where a child's world position follows its parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent { get; private set; }
		readonly List<Transform> children = new List<Transform> ();

		public void SetParent (Transform newParent)
		{
			if (parent != null)
			{
				parent.children.Remove (this);
			}
			parent = newParent;
			if (parent != null)
			{
				parent.children.Add (this);
			}
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine (IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine (this, routine);
			Engine.Coroutines.Add (coroutine);
			coroutine.Step ();
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
	}

	public enum KeyCode
	{
		B,
		Escape
	}

	public static class Input
	{
		public static bool GetKey (KeyCode key)
		{
			return Engine.Held.Contains (key);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int> ();

		public static IEnumerable<string> Keys
		{
			get { return values.Keys; }
		}

		public static int GetInt (string key)
		{
			return values.TryGetValue (key, out int value) ? value : 0;
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
		}

		public static void DeleteAll ()
		{
			values.Clear ();
		}
	}

	public static class Mathf
	{
		public static float Floor (float value)
		{
			return (float)System.Math.Floor (value);
		}

		public static int FloorToInt (float value)
		{
			return (int)System.Math.Floor (value);
		}

		public static int RoundToInt (float value)
		{
			return (int)System.Math.Round (value);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Engine.Lines.Add (message.ToString ());
		}
	}

	public static class Application
	{
		public static void LoadLevel (string scene)
		{
			Debug.Log ("LoadLevel " + scene);
			Engine.pendingScene = scene;
		}

		/// <summary>
		/// Nothing is opened; the URL is only written as a line.
		/// </summary>
		public static void OpenURL (string url)
		{
			Debug.Log ("OpenURL " + url);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// No sound plays and volume is ignored; only the clip's name is written as a line.
		/// </summary>
		public void PlayOneShot (AudioClip clip, float volume)
		{
			Debug.Log ("PlayOneShot " + clip.name);
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> values = new Dictionary<string, bool> ();

		public void SetBool (string parameter, bool value)
		{
			values [parameter] = value;
		}

		public bool GetBool (string parameter)
		{
			return values.TryGetValue (parameter, out bool value) && value;
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Component
	{
		float value = 1;

		public float alpha
		{
			get { return value; }
			set { this.value = System.Math.Clamp (value, 0f, 1f); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
	}
}
