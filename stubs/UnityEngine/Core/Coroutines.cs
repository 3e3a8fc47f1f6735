// Engine stand-in: coroutines and the yield instructions they wait on, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return progressValue; }
		}

		public bool allowSceneActivation { get; set; }

		internal AsyncOperation()
		{
			allowSceneActivation = true;
		}

		internal static AsyncOperation Completed()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			op.progressValue = 1f;
			return op;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator rootRoutine;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal object waitingOn;
		internal int waitFrame;
		internal float waitUntil;

		internal Coroutine()
		{
		}
	}

	internal static class CoroutineScheduler
	{
		private static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
			{
				return null;
			}
			if (owner.owner == null || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.methodName = name;
			co.rootRoutine = routine;
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		private static void Finish(Coroutine co)
		{
			co.finished = true;
			co.stack.Clear();
			running.Remove(co);
			foreach (Coroutine other in running.ToArray())
			{
				if (other.waitingOn == co && !other.finished)
				{
					other.waitingOn = null;
					Advance(other);
				}
			}
		}

		// Runs the coroutine until it waits on something or ends.
		private static void Advance(Coroutine co)
		{
			co.waitingOn = null;
			while (!co.finished)
			{
				if (co.stack.Count == 0)
				{
					Finish(co);
					return;
				}
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.finished)
				{
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.stack.Push((IEnumerator)current);
					continue;
				}
				Coroutine inner = current as Coroutine;
				if (inner != null && inner.finished)
				{
					continue;
				}
				co.waitingOn = current;
				co.waitFrame = Time.frameCount;
				WaitForSeconds wfs = current as WaitForSeconds;
				if (wfs != null)
				{
					co.waitUntil = Time.time + wfs.seconds;
				}
				return;
			}
		}

		private static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= co.waitUntil && Time.frameCount > co.waitFrame;
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).finished;
			}
			if (w is AsyncOperation)
			{
				return ((AsyncOperation)w).isDone;
			}
			if (w is WWW)
			{
				return ((WWW)w).isDone;
			}
			return Time.frameCount > co.waitFrame;
		}

		internal static void Run(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.finished)
				{
					continue;
				}
				if (co.owner.destroyed || co.owner.owner == null || !co.owner.owner.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				if (Ready(co, endOfFrame))
				{
					Advance(co);
				}
			}
		}

		internal static void Stop(Coroutine co)
		{
			if (co != null && !co.finished)
			{
				Finish(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (ReferenceEquals(co.owner, owner) && co.methodName == name)
				{
					Finish(co);
				}
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (ReferenceEquals(co.owner, owner) && co.rootRoutine == routine)
				{
					Finish(co);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (ReferenceEquals(co.owner, owner))
				{
					Finish(co);
				}
			}
		}

		internal static void Clear()
		{
			running.Clear();
		}
	}
}
