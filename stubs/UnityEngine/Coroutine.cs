// Stand-in for UnityEngine's Coroutine (engine not available here): Engine.RunFrame resumes it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		MonoBehaviour owner;
		string name;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;
		double until;
		int yieldFrame;

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.owner.inScene || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, name = name };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (co.owner == owner && (name == null || co.name == name)) co.Finish();
		}

		void Finish()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (done || yieldFrame >= Engine.frame) return false;
			if (wait is WaitForSeconds w) return Time.timeAsDouble >= until;
			if (wait is WaitForSecondsRealtime r) return Time.unscaledTime >= until;
			if (wait is Coroutine c) return c.done;
			// Any other yielded value, WaitForEndOfFrame included, resumes on the first later
			// frame in this stub, whereas Unity resumes WaitForEndOfFrame at the end of the same
			// frame.
			return true;
		}

		// Runs the routine to its next yield; a yielded IEnumerator runs nested.
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Fail(e); Finish(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Finish(); return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
				wait = top.Current;
				yieldFrame = Engine.frame;
				if (wait is WaitForSeconds w) until = Time.timeAsDouble + w.seconds;
				if (wait is WaitForSecondsRealtime r) until = Time.unscaledTime + r.seconds;
				return;
			}
		}
	}
}
