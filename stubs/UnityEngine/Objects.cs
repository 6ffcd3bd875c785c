// A stand-in for the Unity engine (UnityEngine), not Unity itself: objects, components, coroutines
// and the small player loop that runs the project's MonoBehaviours as Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;
		internal bool keep;

		public static void DontDestroyOnLoad(Object target)
		{
			if (target == null) return;
			target.keep = true;
			if (target is Component component) component.gameObject.keep = true;
		}

		public static void Destroy(Object target)
		{
			if (target == null) return;
			target.destroyed = true;
			if (target is Component component) component.gameObject.components.Remove(component);
			if (target is GameObject gameObject)
			{
				foreach (Component c in gameObject.components) c.destroyed = true;
				PlayerLoop.objects.Remove(gameObject);
			}
		}

		public static implicit operator bool(Object target)
		{
			return !ReferenceEquals(target, null) && !target.destroyed;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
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
			Coroutine coroutine = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal object Call(string method, params object[] args)
		{
			for (Type type = GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, args.Select(a => a.GetType()).ToArray(), null);
				if (info != null)
				{
					try { return info.Invoke(this, args); }
					catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this, name = name };
			PlayerLoop.objects.Add(this);
		}

		/// <summary>As in Unity, Awake runs at once.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			return AddComponent<T>(null);
		}

		/// <summary>As a scene loads a component: its inspector values are set before Awake.</summary>
		public T AddComponent<T>(Action<T> inspectorValues) where T : Component, new()
		{
			T component = new T { gameObject = this, name = name };
			if (inspectorValues != null) inspectorValues(component);
			components.Add(component);
			if (component is MonoBehaviour behaviour) behaviour.Call("Awake");
			return component;
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public static GameObject Find(string name)
		{
			return PlayerLoop.objects.FirstOrDefault(o => o.name == name);
		}

		/// <summary>Calls the method on every MonoBehaviour of this object that has it.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) behaviour.Call(methodName, value);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>A running routine: resumed each frame once what it yielded is done.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		private readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		private object waitingOn;
		private int yieldFrame;
		private float yieldTime;
		internal bool done;

		internal bool timed
		{
			get { return waitingOn is WaitForSeconds; }
		}

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		private bool Ready()
		{
			switch (waitingOn)
			{
				case null: return PlayerLoop.frameCount > yieldFrame;
				case WaitForSeconds wait: return Time.time >= yieldTime + wait.seconds;
				case WWW www: return www.isDone;
				case Coroutine coroutine: return coroutine.done;
				default: return PlayerLoop.frameCount > yieldFrame;
			}
		}

		internal void Step()
		{
			if (done) return;
			if (owner.destroyed) { done = true; return; }
			if (!Ready()) return;
			if (!routine.MoveNext())
			{
				// As in Unity, routines waiting on this one resume in the same frame.
				done = true;
				foreach (Coroutine waiter in PlayerLoop.coroutines.Where(c => c.waitingOn == this).ToList()) waiter.Step();
				return;
			}
			waitingOn = routine.Current;
			yieldFrame = PlayerLoop.frameCount;
			yieldTime = Time.time;
		}
	}

	/// <summary>
	/// The player loop of this stand-in: scenes are registered by name as code that builds their
	/// objects; each frame runs Start once, Update, coroutines, then OnGUI, and swaps scenes last.
	/// </summary>
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		private static string levelToLoad;
		public static int frameCount;
		public static bool quit;
		public static string loadedLevelName = string.Empty;

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>Forgets every object, scene and routine: a fresh player, as for a new run.</summary>
		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			scenes.Clear();
			levelToLoad = null;
			quit = false;
			frameCount = 0;
			Time.time = 0;
			Time.timeScale = 1;
			GUI.Reset();
		}

		internal static void RequestLoad(string name)
		{
			levelToLoad = name;
		}

		public static void LoadLevelNow(string name)
		{
			KeyValuePair<string, Action> scene = scenes.First(s => s.Key == name);
			foreach (GameObject gameObject in objects.Where(o => !o.keep).ToList()) Object.Destroy(gameObject);
			loadedLevelName = name;
			scene.Value();
		}

		public static void LoadFirstLevel()
		{
			LoadLevelNow(scenes[0].Key);
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToList().SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b && b.enabled);
		}

		public static void RunFrame()
		{
			frameCount++;
			Time.time += Time.deltaTime * Time.timeScale;
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (behaviour.started || !behaviour) continue;
				behaviour.started = true;
				if (behaviour.Call("Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
			}
			foreach (MonoBehaviour behaviour in Behaviours()) behaviour.Call("Update");
			foreach (Coroutine coroutine in coroutines.ToList()) coroutine.Step();
			coroutines.RemoveAll(c => c.done);
			GUI.BeginFrame();
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				behaviour.Call("OnGUI");
				GUI.EndOnGUI();
			}
			GUI.EndFrame();
			if (quit)
			{
				foreach (MonoBehaviour behaviour in Behaviours()) behaviour.Call("OnApplicationQuit");
			}
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadLevelNow(name);
			}
		}

		/// <summary>True while a request is in flight or a routine still runs; one that only waits out a timer does not count.</summary>
		public static bool busy
		{
			get { return WWW.inFlight > 0 || coroutines.Any(c => !c.done && !c.timed); }
		}

		/// <summary>Runs at least two frames (one takes the input, the next draws its screen), then until nothing is in flight (at most maxFrames).</summary>
		public static void RunUntilIdle(int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !quit; i++)
			{
				RunFrame();
				if (i > 0 && !busy) break;
				WWW.WaitForAny(20);
			}
		}

		/// <summary>Runs frames for this much game time.</summary>
		public static void RunFor(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end && !quit)
			{
				RunFrame();
				WWW.WaitForAny(1);
			}
		}
	}
}
