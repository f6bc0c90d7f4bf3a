// Stand-in for the Unity engine: the frame loop (starts, updates, coroutines, invokes, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float frameTime = 1f / 30f;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		internal static string pendingScene;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void RunFor(float seconds)
		{
			for (float t = 0; t < seconds - frameTime / 2; t += frameTime)
				RunFrame();
		}

		public static void RunFrame()
		{
			// Every frame advances by the same fixed step, unlike Unity, where deltaTime varies
			// with the real frame time.
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			Time.frameCount++;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb && !mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
			// Only Start and Update run as per-frame messages, and LateUpdate and FixedUpdate are
			// never called, unlike Unity.
			foreach (MonoBehaviour mb in Behaviours())
				if (mb && mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
					Call(mb, "Update", null);
			foreach (Coroutine co in coroutines.ToList())
				if (!(co.waitFor is WaitForEndOfFrame) && co.Ready())
					co.Step();
			foreach (Invocation inv in invokes.Where(i => i.time <= Time.time).ToList())
			{
				if (inv.rate < 0)
					invokes.Remove(inv);
				else
					inv.time += inv.rate;
				if (inv.owner)
					Call(inv.owner, inv.method, null);
			}
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.owner && co.waitFor is WaitForEndOfFrame)
					co.Step();
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => !i.owner);
			foreach (var entry in destroyQueue.Where(d => d.time <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.obj);
			}
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
					DestroyNow(go);
				SceneManager.Loaded(scene);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb && mb.enabled && mb.gameObject.activeInHierarchy)
				Call(mb, "OnEnable", null);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!(c is MonoBehaviour mb) || !mb || go.activeInHierarchy != nowActive)
					continue;
				if (nowActive)
					Wake(mb);
				else
				{
					if (mb.enabled && mb.awoken)
						Call(mb, "OnDisable", null);
					foreach (Coroutine co in coroutines.Where(co => co.owner == mb))
						co.done = true;
				}
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf && go.activeInHierarchy == nowActive)
					ActivationChanged(child.gameObject, nowActive);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList())
					DestroyComponent(c);
				go.transform.parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Transform t)
				DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy)
					Call(mb, "OnDisable", null);
				Call(mb, "OnDestroy", null);
			}
			c.destroyed = true;
			foreach (Coroutine co in coroutines.Where(co => co.owner == c))
				co.done = true;
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = found;
		}

		internal static void Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null)
				return;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			if (args != null && value == null && m.GetParameters()[0].ParameterType.IsValueType)
				args = null;
			if (args == null && m.GetParameters().Length == 1)
				return;
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int steppedAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			if (!owner)
				done = true;
			return !done && steppedAt < Time.frameCount && (waitFor is Coroutine other ? other.done : Time.time >= resumeAt);
		}

		internal void Step()
		{
			steppedAt = Time.frameCount;
			while (!done)
			{
				bool moved;
				try
				{
					moved = stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!moved)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				waitFor = stack.Peek().Current;
				if (waitFor is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				resumeAt = waitFor is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		static Scene active;

		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName)
		{
			EngineLoop.pendingScene = sceneName;
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			// The build index is used as the scene name, so the active scene's name becomes the
			// number's text, unlike Unity, which loads the scene listed at that index in the build
			// settings.
			LoadScene(sceneBuildIndex.ToString());
		}

		public static Scene GetActiveScene()
		{
			return active;
		}

		internal static void Loaded(string sceneName)
		{
			active = new Scene { name = sceneName };
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}
}
