// Stand-in for Unity's player loop: the scenes, the frame and its messages, coroutines. The host drives it through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static List<string> log = new List<string>();
		public static bool quit;
		internal static List<GameObject> destroying = new List<GameObject>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static List<Routine> routines = new List<Routine>();
		private static List<(GameObject target, string message)> mouse = new List<(GameObject, string)>();
		private static string nextLevel;
		private static int frame;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public float until;
		}

		public static void Register(string scene, Action build) => scenes[scene] = build;

		// Takes the objects made so far out of the scene, as the prefabs of a project are.
		public static void Prefabs()
		{
			objects.Clear();
			routines.Clear();
		}

		/// <summary>
		/// Only the messages queued here are sent, whereas Unity sends OnMouse messages by itself,
		/// by testing the pointer against colliders.
		/// </summary>
		public static void Mouse(GameObject target, string message) => mouse.Add((target, message));

		internal static void Load(string scene) => nextLevel = scene;

		public static void Frame()
		{
			frame++;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.gameObject.activeInHierarchy && b.enabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (var (target, message) in mouse)
				foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray())
					Send(b, message);
			foreach (MonoBehaviour b in Behaviours())
				if (b.started)
					Send(b, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner.gameObject || !r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (r.frame < frame && Time.time >= r.until)
					Step(r);
			}
			GUI.controls.Clear();
			// OnGUI is called once a frame here, whereas Unity calls it once per GUI event,
			// several times a frame.
			foreach (MonoBehaviour b in Behaviours())
			{
				GUI.skin = null;
				Send(b, "OnGUI");
			}
			GUI.act = -1;
			EndFrame();
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds && !quit; t += Time.deltaTime)
				Frame();
		}

		public static void SendAll(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				Send(b, message);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Step(r);
		}

		private static void Step(Routine r)
		{
			try
			{
				if (!r.steps.MoveNext())
				{
					routines.Remove(r);
					return;
				}
				r.frame = frame;
				r.until = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			}
			catch (Exception e)
			{
				routines.Remove(r);
				Debug.Log("Exception: " + e);
			}
		}

		// Newest objects first, as Unity's player tends to call them.
		private static MonoBehaviour[] Behaviours()
		{
			return Enumerable.Reverse(objects).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		private static void Send(MonoBehaviour b, string message)
		{
			// Only parameterless methods are found, whereas Unity also calls message methods that
			// take an argument.
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null || !b.gameObject || !b.gameObject.activeInHierarchy || !b.enabled)
				return;
			try
			{
				if (m.Invoke(b, null) is IEnumerator steps)
					b.StartCoroutine(steps);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log("Exception: " + e.InnerException);
			}
		}

		private static void EndFrame()
		{
			foreach (GameObject g in destroying)
				Remove(g);
			destroying.Clear();
			mouse.Clear();
			Input.keys.Clear();
			Input.touches = new Touch[0];
			if (nextLevel != null)
			{
				foreach (GameObject g in objects)
					g.destroyed = true;
				objects.Clear();
				routines.Clear();
				Application.loadedLevelName = nextLevel;
				nextLevel = null;
				scenes[Application.loadedLevelName]();
			}
			Application.EndFrame();
		}

		private static void Remove(GameObject g)
		{
			g.destroyed = true;
			objects.Remove(g);
			g.transform.parent = null;
			foreach (Transform child in g.transform.children.ToArray())
				Remove(child.gameObject);
		}
	}
}
