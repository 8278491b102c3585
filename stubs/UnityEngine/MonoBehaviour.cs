// Stand-in for UnityEngine.MonoBehaviour: coroutines (by name or enumerator), StopCoroutine, Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal bool live => enabled && go.live;

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value) =>
			Run(Runtime.Call(this, methodName, value) as IEnumerator, methodName);
		public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

		Coroutine Run(IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = this, name = name };
			// A routine on an inactive object ends here without running and without any log,
			// unlike Unity, which logs an error for that case.
			if (routine is null || !go.live) return c;
			c.stack.Push(routine);
			Runtime.routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var c in Runtime.routines) if (c.owner == this && c.name == methodName) c.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Runtime.routines) if (c.owner == this) c.done = true;
		}
		public void Invoke(string methodName, float time) => Runtime.invokes.Add((Runtime.clock + time, this, methodName));
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;
		internal int frame;

		internal bool Ready()
		{
			if (frame >= Runtime.frame) return false;
			switch (wait)
			{
				case double due: return Runtime.clock >= due - 1e-6;
				case WWW www: return www.Wait();
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		internal void Step()
		{
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Runtime.Report(e); done = true; return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
				wait = top.Current is WaitForSeconds w ? Runtime.clock + w.seconds : top.Current;
				frame = Runtime.frame;
				return;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
