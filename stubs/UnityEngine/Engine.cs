// Part of the UnityEngine stand-in, not a Unity class: it keeps the scene and runs frames, as the player loop would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances time by this fixed step of about 33 ms, not by measured real time as
		/// in Unity.
		/// </summary>
		internal static float frameStep = 1f / 30f;
		internal static int frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Exception> errors = new List<Exception>();

		// The one public member Unity does not have: runs one frame of the player loop.
		public static void RunFrame()
		{
			// Only Start, Update, LateUpdate, coroutines and pending destroys run in a frame;
			// Unity's FixedUpdate, physics and rendering steps have no counterpart here.
			frame++;
			Time.unscaledDeltaTime = frameStep;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.unscaledTime += frameStep;
			Time.timeAsDouble += (double)frameStep * Time.timeScale;
			Input.NextFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.started) { mb.started = true; Messages.Send(mb, "Start", null); }
			Call("Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!(co.wait is WaitForEndOfFrame) && co.Ready()) co.Step();
			for (bool more = true; more; )
			{
				more = false;
				foreach (Coroutine co in coroutines.ToArray())
					if (co.wait is Coroutine && co.Ready()) { co.Step(); more = true; }
			}
			Call("LateUpdate");
			foreach (Coroutine co in coroutines.ToArray())
				if (co.wait is WaitForEndOfFrame && !co.done) co.Step();
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started) Messages.Send(mb, message, null);
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.owner.inScene && mb.owner.activeInHierarchy) Messages.Send(mb, message, arg);
		}

		internal static void Fail(Exception e)
		{
			errors.Add(e);
			Debug.LogError(e);
		}

		internal static void SyncTree(GameObject root)
		{
			foreach (GameObject g in root.Hierarchy())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) Sync(mb);
		}

		// Runs Awake, OnEnable or OnDisable as the behaviour's state in the scene requires.
		internal static void Sync(MonoBehaviour mb)
		{
			GameObject g = mb.owner;
			if (mb.destroyed || !g.inScene) return;
			if (!mb.awoken && g.activeInHierarchy) { mb.awoken = true; Messages.Send(mb, "Awake", null); }
			bool shouldLive = g.activeInHierarchy && mb.isEnabled && !mb.destroyed;
			if (shouldLive && !mb.live) { mb.live = true; Messages.Send(mb, "OnEnable", null); }
			else if (!shouldLive && mb.live) { mb.live = false; Messages.Send(mb, "OnDisable", null); }
			if (!g.activeInHierarchy) Coroutine.Stop(mb, null);
		}

		internal static IEnumerable<Object> SceneObjects(Type type)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.inScene || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of " + obj.name); return; }
			List<Component> doomed = new List<Component>();
			if (obj is GameObject go) foreach (GameObject g in go.Hierarchy()) doomed.AddRange(g.components);
			else if (obj is Component c) doomed.Add(c);
			foreach (Component c in doomed)
				if (c is MonoBehaviour mb && mb.live) { mb.live = false; Messages.Send(mb, "OnDisable", null); }
			foreach (Component c in doomed)
				if (c is MonoBehaviour mb && mb.awoken) Messages.Send(mb, "OnDestroy", null);
			foreach (Component c in doomed)
			{
				if (c is MonoBehaviour mb) { Coroutine.Stop(mb, null); behaviours.Remove(mb); }
				c.destroyed = true;
				if (!(obj is GameObject)) c.owner.components.Remove(c);
			}
			if (obj is GameObject root)
			{
				foreach (GameObject g in root.Hierarchy()) { g.destroyed = true; objects.Remove(g); }
				root.transform.parent?.children.Remove(root.transform);
			}
			obj.destroyed = true;
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			errors.Clear();
			frame = 0;
			Time.timeAsDouble = 0;
			Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.unscaledTime = 0;
			Time.timeScale = 1f;
			Input.Clear();
			PlayerPrefs.Reload();
			Camera.SetMain(null);
			Resources.Clear();
		}
	}
}
