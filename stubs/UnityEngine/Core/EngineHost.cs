// Engine stand-in: the host's side of the engine. The host (example/, tests) builds the objects a
// scene would hold and calls Step() to run frames; nothing is drawn or heard. Time is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		private static List<Object> liveObjects = new List<Object>();
		private static int deadCount;
		private static List<GameObject> roots = new List<GameObject>();
		private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static List<Object> destroyQueue = new List<Object>();
		private static List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
		private static List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static Dictionary<ValueTuple<Type, string, int>, MethodInfo> messageCache = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();
		private static int startCounter;

		/// <summary>Seconds each frame advances the simulated clock (1/60 s unless the host sets another).</summary>
		public static float FixedTimeStep = 1f / 60f;

		/// <summary>Debug.isDebugBuild as the host sets it (a release player by default).</summary>
		public static bool IsDebugBuild;

		/// <summary>Application.isEditor as the host sets it (a player by default).</summary>
		public static bool IsEditor;

		/// <summary>Application.platform as the host sets it.</summary>
		public static RuntimePlatform Platform = RuntimePlatform.Android;

		/// <summary>Application.systemLanguage as the host sets it.</summary>
		public static SystemLanguage Language = SystemLanguage.English;

		/// <summary>URLs handed to Application.OpenURL, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>Raised for every Debug message (type, text).</summary>
		public static event Action<LogType, string> MessageLogged;

		/// <summary>Number of errors and exceptions logged since the last Reset.</summary>
		public static int ErrorCount;

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested;

		private class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static void Logged(LogType type, string text)
		{
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
			{
				ErrorCount++;
			}
			if (MessageLogged != null)
			{
				MessageLogged(type, text);
			}
		}

		// ---- registries ----

		internal static void RegisterObject(Object o)
		{
			liveObjects.Add(o);
		}

		internal static void UnregisterObject(Object o)
		{
			deadCount++;
			if (deadCount > 256 && deadCount > liveObjects.Count / 2)
			{
				liveObjects.RemoveAll(x => x.destroyed);
				behaviours.RemoveAll(x => x.destroyed);
				deadCount = 0;
			}
		}

		internal static List<Object> FindLiveObjects(Type type)
		{
			List<Object> found = new List<Object>();
			bool component = typeof(Component).IsAssignableFrom(type) || type.IsInterface;
			foreach (Object o in liveObjects)
			{
				if (o.destroyed || !type.IsInstanceOfType(o))
				{
					continue;
				}
				GameObject go = o as GameObject;
				Component c = o as Component;
				if (go != null && !go.activeInHierarchy)
				{
					continue;
				}
				if (c != null && (c.owner == null || !c.owner.activeInHierarchy))
				{
					continue;
				}
				if (component && c == null)
				{
					continue;
				}
				found.Add(o);
			}
			return found;
		}

		internal static void AddRoot(GameObject go)
		{
			roots.Add(go);
		}

		internal static GameObject[] Roots(int sceneHandle)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in roots)
			{
				if (!go.destroyed && !go.isAsset && go.sceneHandle == sceneHandle && !go.dontDestroyOnLoad)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject root in roots.ToArray())
				{
					if (root.destroyed || root.name != first || !root.activeInHierarchy)
					{
						continue;
					}
					if (slash < 0)
					{
						return root;
					}
					Transform t = root.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
				if (name.StartsWith("/"))
				{
					return null;
				}
				foreach (Object o in FindLiveObjects(typeof(GameObject)))
				{
					GameObject go = (GameObject)o;
					Transform t = go.transform.Find(path);
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
				return null;
			}
			foreach (Object o in FindLiveObjects(typeof(GameObject)))
			{
				if (o.name == name)
				{
					return (GameObject)o;
				}
			}
			return null;
		}

		// ---- hierarchy and activity ----

		internal static List<GameObject> CollectActive(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			CollectActive(go, list);
			return list;
		}

		private static void CollectActive(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			list.Add(go);
			foreach (Transform child in go.transformComponent.children)
			{
				CollectActive(child.gameObject, list);
			}
		}

		private static void CollectAll(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transformComponent.children)
			{
				CollectAll(child.gameObject, list);
			}
		}

		internal static void ActivityChanged(GameObject go, List<GameObject> before)
		{
			List<GameObject> after = CollectActive(go);
			HashSet<GameObject> wasActive = new HashSet<GameObject>(before);
			HashSet<GameObject> isActive = new HashSet<GameObject>(after);
			foreach (GameObject g in before)
			{
				if (!isActive.Contains(g))
				{
					Deactivate(g);
				}
			}
			foreach (GameObject g in after)
			{
				if (!wasActive.Contains(g))
				{
					Activate(g);
				}
			}
		}

		private static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !g.activeInHierarchy)
				{
					continue;
				}
				if (!mb.awoken)
				{
					mb.awoken = true;
					CallMessage(mb, "Awake");
				}
				if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && g.activeInHierarchy)
				{
					mb.onEnableCalled = true;
					CallMessage(mb, "OnEnable");
				}
			}
		}

		private static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
				{
					continue;
				}
				CoroutineScheduler.StopAll(mb);
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					CallMessage(mb, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.owner == null || !mb.owner.activeInHierarchy || !mb.awoken || mb.destroyed)
			{
				return;
			}
			if (mb.enabled && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				CallMessage(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				CallMessage(mb, "OnDisable");
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			behaviours.Add(mb);
			if (c.owner.activeInHierarchy)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake");
				if (mb.enabled && !mb.destroyed && c.owner.activeInHierarchy && !mb.onEnableCalled)
				{
					mb.onEnableCalled = true;
					CallMessage(mb, "OnEnable");
				}
			}
		}

		// Registers the components of a freshly built copy, then wakes it if it is active.
		internal static void CloneCreated(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			CollectAll(root, all);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components)
				{
					if (c is MonoBehaviour)
					{
						behaviours.Add((MonoBehaviour)c);
					}
				}
			}
			foreach (GameObject g in CollectActive(root))
			{
				Activate(g);
			}
		}

		internal static void ScriptableCreated(ScriptableObject so)
		{
			CallMessage(so, "Awake");
			CallMessage(so, "OnEnable");
		}

		internal static void Reparent(Transform child, Transform newParent)
		{
			GameObject go = child.gameObject;
			List<GameObject> before = CollectActive(go);
			if (child.parentTransform != null)
			{
				child.parentTransform.children.Remove(child);
			}
			else
			{
				roots.Remove(go);
			}
			child.parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(child);
				bool asset = newParent.gameObject.isAsset;
				int handle = newParent.gameObject.sceneHandle;
				List<GameObject> all = new List<GameObject>();
				CollectAll(go, all);
				foreach (GameObject g in all)
				{
					g.isAsset = asset;
					g.sceneHandle = handle;
				}
				go.dontDestroyOnLoad = false;
			}
			else
			{
				roots.Add(go);
			}
			ActivityChanged(go, before);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0f)
			{
				delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
				return;
			}
			if (!destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			CollectAll(go, all);
			foreach (GameObject g in all)
			{
				if (g.activeInHierarchy)
				{
					Deactivate(g);
				}
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.destroyed)
					{
						CoroutineScheduler.StopAll(mb);
						CallMessage(mb, "OnDestroy");
					}
				}
			}
			if (go.transformComponent.parentTransform != null)
			{
				go.transformComponent.parentTransform.children.Remove(go.transformComponent);
				go.transformComponent.parentTransform = null;
			}
			else
			{
				roots.Remove(go);
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components)
				{
					c.destroyed = true;
					UnregisterObject(c);
				}
				g.destroyed = true;
				roots.Remove(g);
				UnregisterObject(g);
			}
		}

		internal static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				CoroutineScheduler.StopAll(mb);
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					CallMessage(mb, "OnDisable");
				}
				if (mb.awoken)
				{
					CallMessage(mb, "OnDestroy");
				}
			}
			if (c.owner != null)
			{
				c.owner.components.Remove(c);
			}
			c.destroyed = true;
			UnregisterObject(c);
		}

		private static void RunDestroys()
		{
			for (int i = delayedDestroys.Count - 1; i >= 0; i--)
			{
				if (delayedDestroys[i].Key <= Time.time)
				{
					destroyQueue.Add(delayedDestroys[i].Value);
					delayedDestroys.RemoveAt(i);
				}
			}
			int guard = 0;
			while (destroyQueue.Count > 0 && guard++ < 100)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					if (!o.destroyed)
					{
						o.DestroyNow();
					}
				}
			}
		}

		// Destroys the scene roots that DontDestroyOnLoad did not keep (a single scene load).
		internal static void DestroySceneRoots()
		{
			foreach (GameObject go in roots.ToArray())
			{
				if (!go.destroyed && !go.isAsset && !go.dontDestroyOnLoad)
				{
					go.DestroyNow();
				}
			}
		}

		// ---- messages ----

		private static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			ValueTuple<Type, string, int> key = ValueTuple.Create(type, name, argCount);
			MethodInfo found;
			if (messageCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			messageCache[key] = found;
			return found;
		}

		private static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException != null ? e.InnerException : e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>Sends an engine message (Start, Update, OnTriggerEnter ...) to one behaviour, as the engine does.</summary>
		public static bool CallMessage(Object target, string name, params object[] args)
		{
			MethodInfo m = FindMessage(target.GetType(), name, args.Length);
			if (m == null && args.Length == 1)
			{
				m = FindMessage(target.GetType(), name, 0);
				args = new object[0];
			}
			if (m == null)
			{
				return false;
			}
			object result = Call(target, m, args);
			MonoBehaviour mb = target as MonoBehaviour;
			if (result is IEnumerator && mb != null && (name == "Start" || name.StartsWith("On")))
			{
				CoroutineScheduler.Start(mb, (IEnumerator)result, null);
			}
			return true;
		}

		internal static bool SendUserMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = value != null ? FindMessage(mb.GetType(), name, 1) : null;
			object[] args = new object[] { value };
			if (m == null)
			{
				m = FindMessage(mb.GetType(), name, 0);
				args = new object[0];
			}
			if (m == null && value == null)
			{
				m = FindMessage(mb.GetType(), name, 1);
				args = new object[] { null };
			}
			if (m == null)
			{
				return false;
			}
			object result = Call(mb, m, args);
			if (result is IEnumerator)
			{
				CoroutineScheduler.Start(mb, (IEnumerator)result, null);
			}
			return true;
		}

		internal static IEnumerator InvokeForEnumerator(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = value != null ? FindMessage(mb.GetType(), name, 1) : FindMessage(mb.GetType(), name, 0);
			if (m == null)
			{
				m = FindMessage(mb.GetType(), name, value != null ? 0 : 1);
			}
			if (m == null)
			{
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			return Call(mb, m, args) as IEnumerator;
		}

		/// <summary>Sends a message to every live behaviour on an active object (OnApplicationPause ...).</summary>
		public static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.owner != null && mb.owner.activeInHierarchy && mb.awoken)
				{
					CallMessage(mb, name, args);
				}
			}
		}

		// ---- invoke ----

		internal static void ScheduleInvoke(MonoBehaviour mb, string method, float time)
		{
			InvokeEntry e = new InvokeEntry();
			e.target = mb;
			e.method = method;
			e.time = Time.time + Mathf.Max(0f, time);
			invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(e => ReferenceEquals(e.target, mb) && (method == null || e.method == method));
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || e.time > Time.time)
				{
					continue;
				}
				if (e.target.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				invokes.Remove(e);
				CallMessage(e.target, e.method);
			}
		}

		// ---- the frame ----

		private static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.started = true;
					startCounter++;
					CallMessage(mb, "Start");
				}
			}
		}

		private static void RunPass(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					CallMessage(mb, message);
				}
			}
		}

		/// <summary>Runs one frame: canvases laid over the screen, Start, FixedUpdate, physics, Update, Invoke and coroutines, scene loads, LateUpdate, end of frame, destroys.</summary>
		public static void Step()
		{
			Time.Advance(FixedTimeStep);
			Input.BeginFrame();
			Canvas.PlaceAll();
			RunStarts();
			if (Time.timeScale > 0f)
			{
				// FixedUpdate and the physics step run exactly once per frame here whenever
				// timeScale is above zero, with every frame one FixedTimeStep long; Unity runs
				// them as often as fixedDeltaTime fits into the elapsed time, which can be zero or
				// several times per frame.
				RunPass("FixedUpdate");
				Physics.Simulate(Time.deltaTime);
			}
			RunStarts();
			RunPass("Update");
			RunInvokes();
			CoroutineScheduler.Run(false);
			SceneManager.ProcessLoads();
			RunPass("LateUpdate");
			UpdateVisibility();
			CoroutineScheduler.Run(true);
			// Objects passed to Destroy stay live until here, after WaitForEndOfFrame coroutines
			// have resumed; Unity destroys them after the Update loop and before rendering, so
			// ahead of those coroutines.
			RunDestroys();
			Input.EndFrame();
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		/// <summary>Runs frames until the simulated clock has advanced by the given seconds.</summary>
		public static void RunFor(float seconds)
		{
			float end = Time.unscaledTime + seconds - FixedTimeStep * 0.5f;
			while (Time.unscaledTime < end)
			{
				Step();
			}
		}

		static partial void UpdateVisibilityPass();

		private static void UpdateVisibility()
		{
			UpdateVisibilityPass();
		}

		/// <summary>Suspends or resumes the application: OnApplicationPause(bool) to every behaviour.</summary>
		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		/// <summary>Ends the application as the player does: OnApplicationQuit, then PlayerPrefs are saved.</summary>
		public static void Quit()
		{
			// Only OnApplicationQuit is sent here, and the objects stay alive; Unity, on quitting,
			// also disables and destroys the scene objects, so OnDisable and OnDestroy follow.
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object (OnDestroy runs), then forgets scenes, assets, timers and input state, and reloads PlayerPrefs from persistentDataPath.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
			{
				if (!go.destroyed && !go.isAsset)
				{
					go.DestroyNow();
				}
			}
			foreach (Object o in liveObjects)
			{
				o.destroyed = true;
			}
			liveObjects.Clear();
			roots.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			invokes.Clear();
			assets.Clear();
			placeholders.Clear();
			deadCount = 0;
			ErrorCount = 0;
			QuitRequested = false;
			OpenedURLs.Clear();
			CoroutineScheduler.Clear();
			SceneManager.ResetScenes();
			Time.ResetClock();
			Input.ResetDevice();
			Screen.ResetScreen();
			PlayerPrefs.Reload();
			Physics.ResetWorld();
			// A fixed seed makes every Reset replay the same random sequence; Unity seeds Random
			// from an arbitrary value at each launch.
			UnityEngine.Random.InitState(1);
		}
	}
}
