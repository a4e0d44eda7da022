// Stand-in for the game engine's UnityEngine API (the engine is not on these machines):
// the scene and the loop that the host and the tests drive one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// Every object and component made since the last Reset, in creation order (prefabs included).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();

		// Pairs of collider serials (lower first) that overlapped at the last trigger check.
		static HashSet<(long, long)> overlapping = new HashSet<(long, long)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static IEnumerable<GameObject> SceneObjects => objects.FindAll(go => !go.destroyed && go.InScene);

		internal static bool IsLive(Component c) => !c.IsDestroyed && c.gameObject.IsLive;

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				if (!b.started && IsLive(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.started && IsLive(b)).ToList())
			{
				if (IsLive(b))
				{
					Send(b, "Update");
				}
			}
			foreach (AudioSource source in components.OfType<AudioSource>().Where(s => !s.IsDestroyed && s.gameObject.InScene))
			{
				source.Advance(deltaTime);
			}
			CheckTriggers();
			RemoveDestroyed();
			Input.EndFrame();
		}

		public static void Reset()
		{
			objects.Clear();
			components.Clear();
			overlapping.Clear();
			Input.Reset();
			Time.deltaTime = 0f;
			Application.quitRequested = false;
			Screen.width = 640;
			Screen.height = 960;
		}

		public static void SendMessageToAll(string methodName, object argument)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				if (IsLive(b))
				{
					Send(b, methodName, argument);
				}
			}
		}

		// OnTriggerEnter2D goes to both sides of each pair that started to overlap since the last check.
		static void CheckTriggers()
		{
			List<Collider2D> colliders = components.OfType<Collider2D>().Where(IsLive).ToList();
			HashSet<(long, long)> now = new HashSet<(long, long)>();
			List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					if (a.gameObject != b.gameObject && a.Overlaps(b))
					{
						now.Add((a.serial, b.serial));
						if (!overlapping.Contains((a.serial, b.serial)))
						{
							entered.Add((a, b));
						}
					}
				}
			}
			overlapping = now;
			foreach ((Collider2D a, Collider2D b) in entered)
			{
				SendTrigger(a.gameObject, b);
				SendTrigger(b.gameObject, a);
			}
		}

		static void SendTrigger(GameObject target, Collider2D other)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
			{
				if (IsLive(b))
				{
					Send(b, "OnTriggerEnter2D", other);
				}
			}
		}

		static void RemoveDestroyed()
		{
			foreach (GameObject go in objects)
			{
				if (go.destroyed)
				{
					go.transform.Detach();
				}
				go.components.RemoveAll(c => c.destroyed);
			}
			objects.RemoveAll(go => go.destroyed);
			components.RemoveAll(c => c.IsDestroyed);
		}

		// Calls the method of that name, private ones included, when the behaviour has it.
		static void Send(MonoBehaviour target, string methodName, params object[] args)
		{
			Type type = target.GetType();
			if (!messages.TryGetValue((type, methodName), out MethodInfo method))
			{
				method = FindMethod(type, methodName);
				messages[(type, methodName)] = method;
			}
			if (method is not null)
			{
				object[] passed = method.GetParameters().Length == 0 ? null : args;
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, passed, null);
			}
		}

		static MethodInfo FindMethod(Type type, string methodName)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo found = t.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if (found is not null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
