// Stand-in for the game engine's player loop (namespace UnityEngine): the host (example, tests) runs
// frames with Step or Run. Each frame advances Time, delivers plug-in callbacks posted before it,
// calls Start once on each component of an active object before its first Update, then Update,
// then Tick (the tween library's update).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 60f;

		static List<Component> components = new List<Component>();
		static readonly Queue<Action> callbacks = new Queue<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static event Action Tick;

		/// <summary>
		/// The engine's message queue for native plug-ins: the callback runs on a later frame, never
		/// inside the call that posted it.
		/// </summary>
		public static void Post(Action callback)
		{
			callbacks.Enqueue(callback);
		}

		public static void Step(float deltaTime = FrameTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			for (int count = callbacks.Count; count > 0; count--)
				callbacks.Dequeue()();
			components = components.Where(b => !b.destroyed).ToList();
			List<MonoBehaviour> live = components.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList();
			foreach (MonoBehaviour behaviour in live)
				if (!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			foreach (MonoBehaviour behaviour in live)
				if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
					Call(behaviour, "Update");
			if (Tick != null)
				Tick();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001); frames > 0; frames--)
				Step();
		}

		/// <summary>A new scene: every object is destroyed, pending callbacks and input are dropped.</summary>
		public static void Clear()
		{
			foreach (Component behaviour in components.ToList())
				if (!behaviour.destroyed)
					Object.Destroy(behaviour.gameObject);
			components.Clear();
			callbacks.Clear();
			Input.touches = new Touch[0];
			Input.SetMouseButton(0, false);
			Input.EndFrame();
		}

		/// <summary>The live components of a type, for the host to look at.</summary>
		public static List<T> Live<T>() where T : Component
		{
			return components.OfType<T>().Where(c => !c.destroyed).ToList();
		}

		internal static void Register(Component component)
		{
			components.Add(component);
		}

		/// <summary>Calls a message method (Awake, Start, Update, OnDestroy) if the component's class has one.</summary>
		internal static void Call(Component component, string message)
		{
			Type type = component.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(type, message)] = method;
			}
			if (method != null)
				method.Invoke(component, null);
		}
	}
}
