// Stand-in for the Unity engine: the player loop that the host program drives, with its scenes,
// life cycle messages and invokes. Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static int frameRate = 50;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static bool buildingPrefab;
		static bool buildingScene;
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly Dictionary<string, int> sceneIndices = new Dictionary<string, int>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int? pendingScene;
		static long frames, invocationCount;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public float repeatRate;
			public long order;
		}

		/// <summary>
		/// Starts over as a new run of the program: no objects, scenes, prefabs, invokes or input, time
		/// 0, and PlayerPrefs read again from their file.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject gameObject in objects)
				gameObject.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			invocations.Clear();
			scenes.Clear();
			sceneIndices.Clear();
			Resources.prefabs.Clear();
			pendingScene = null;
			frames = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.Clear();
			PlayerPrefs.Forget();
			Application.quitRequested = false;
		}

		/// <summary>
		/// Registers the code that builds a scene, as the build settings list it.
		/// </summary>
		public static void AddScene(int index, string name, Action build)
		{
			scenes[index] = build;
			sceneIndices[name] = index;
		}

		/// <summary>
		/// Builds a prefab outside any scene, for Resources.Load and Instantiate.
		/// </summary>
		internal static GameObject BuildPrefab(Func<GameObject> build)
		{
			buildingPrefab = true;
			try
			{
				return build();
			}
			finally
			{
				buildingPrefab = false;
			}
		}

		/// <summary>
		/// One frame: pending Starts, OnMouseOver to the collider under the pointer, Update, due
		/// invokes, then a pending scene load.
		/// </summary>
		public static void Frame()
		{
			frames++;
			Time.time = (float)Now;
			Time.deltaTime = 1f / frameRate;
			Input.BeginFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			GameObject pointed = Physics.UnderPointer();
			if (pointed)
				foreach (MonoBehaviour b in pointed.Components<MonoBehaviour>())
					Send(b, "OnMouseOver");
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.enabled && b && b.gameObject.activeInHierarchy)
					Send(b, "Update");
			RunInvokes();
			if (pendingScene != null)
				LoadScene(pendingScene.Value);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * frameRate); i > 0 && !Application.quitRequested; i--)
				Frame();
		}

		static double Now { get { return frames / (double)frameRate; } }

		static void LoadScene(int index)
		{
			pendingScene = null;
			foreach (GameObject gameObject in objects)
				if (!gameObject.transform.root.gameObject.kept)
					gameObject.destroyed = true;
			Purge();
			buildingScene = true;
			scenes[index]();
			buildingScene = false;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.gameObject.activeInHierarchy)
					Awaken(b);
		}

		internal static void Purge()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => !b);
			invocations.RemoveAll(i => !i.target);
		}

		/// <summary>
		/// Awake for the behaviours of an active object that have not had it, unless a scene or a
		/// prefab is being built.
		/// </summary>
		internal static void Wake(GameObject gameObject)
		{
			if (buildingScene || !gameObject.inScene || !gameObject.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in gameObject.GetComponentsInChildren<MonoBehaviour>())
				Awaken(b);
		}

		static void Awaken(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		internal static void Schedule(MonoBehaviour target, string method, float delay, float repeatRate)
		{
			invocations.Add(new Invocation { target = target, method = method, due = Now + delay, repeatRate = repeatRate, order = invocationCount++ });
		}

		static void RunInvokes()
		{
			while (true)
			{
				Invocation next = null;
				foreach (Invocation i in invocations)
					if (i.due <= Now + 1e-6 && (next == null || i.due < next.due || (i.due == next.due && i.order < next.order)))
						next = i;
				if (next == null)
					return;
				if (next.repeatRate > 0)
					next.due += next.repeatRate;
				else
					invocations.Remove(next);
				if (next.target)
					Send(next.target, next.method);
			}
		}

		/// <summary>
		/// Calls a parameterless method by name, private ones too. As in Unity, an exception is
		/// reported and the frame goes on.
		/// </summary>
		static void Send(MonoBehaviour target, string name)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
