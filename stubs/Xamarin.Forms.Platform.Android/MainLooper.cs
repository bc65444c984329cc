// Stand-in for Android's main looper (the UI thread's message queue): the thread that calls
// Forms.Init becomes the main thread; BeginInvokeOnMainThread, timers and await continuations
// on that thread (through its SynchronizationContext) post here, and Run* methods run the queue.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
	public class MainLooper
	{
		readonly Queue<Action> m_queue = new Queue<Action>();
		readonly object m_lock = new object();
		readonly LooperSynchronizationContext m_context;

		public MainLooper()
		{
			Thread = Thread.CurrentThread;
			m_context = new LooperSynchronizationContext(this);
			SynchronizationContext.SetSynchronizationContext(m_context);
		}

		/// <summary>Makes the looper's context the calling (main) thread's SynchronizationContext.</summary>
		public void InstallContext()
		{
			SynchronizationContext.SetSynchronizationContext(m_context);
		}

		/// <summary>The main (UI) thread.</summary>
		public Thread Thread { get; }

		public bool IsMainThread
		{
			get { return Thread.CurrentThread == Thread; }
		}

		/// <summary>Exceptions that escaped a posted action (Android would crash; the stand-in
		/// prints and keeps them).</summary>
		public List<Exception> Errors { get; } = new List<Exception>();

		public event Action<Exception> UnhandledException;

		public void Post(Action action)
		{
			lock (m_lock)
			{
				m_queue.Enqueue(action);
				Monitor.PulseAll(m_lock);
			}
		}

		/// <summary>
		/// Runs the actions queued now and those they queue, until the queue is empty. Main thread only.
		/// </summary>
		public bool RunPending()
		{
			bool ran = false;
			Action action;
			while (TryDequeue(out action))
			{
				Execute(action);
				ran = true;
			}
			return ran;
		}

		/// <summary>
		/// Waits up to timeout for something to be posted, then runs the queue. Returns whether anything ran.
		/// </summary>
		public bool RunOnce(TimeSpan timeout)
		{
			lock (m_lock)
			{
				if (m_queue.Count == 0)
				{
					Monitor.Wait(m_lock, timeout);
				}
			}
			return RunPending();
		}

		/// <summary>
		/// Runs the queue until the condition holds or the timeout passes; returns the condition.
		/// </summary>
		public bool RunUntil(Func<bool> condition, TimeSpan timeout)
		{
			var watch = Stopwatch.StartNew();
			while (true)
			{
				RunPending();
				if (condition())
				{
					return true;
				}
				var left = timeout - watch.Elapsed;
				if (left <= TimeSpan.Zero)
				{
					return false;
				}
				RunOnce(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
			}
		}

		bool TryDequeue(out Action action)
		{
			lock (m_lock)
			{
				if (m_queue.Count > 0)
				{
					action = m_queue.Dequeue();
					return true;
				}
			}
			action = null;
			return false;
		}

		void Execute(Action action)
		{
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(m_context);
			try
			{
				action();
			}
			catch (Exception e)
			{
				Errors.Add(e);
				UnhandledException?.Invoke(e);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previous);
			}
		}

		class LooperSynchronizationContext : SynchronizationContext
		{
			readonly MainLooper m_looper;

			public LooperSynchronizationContext(MainLooper looper)
			{
				m_looper = looper;
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				m_looper.Post(() => d(state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				if (m_looper.IsMainThread)
				{
					d(state);
					return;
				}
				using (var done = new ManualResetEventSlim())
				{
					Exception error = null;
					m_looper.Post(() =>
					{
						try { d(state); }
						catch (Exception e) { error = e; }
						finally { done.Set(); }
					});
					done.Wait();
					if (error != null)
					{
						throw error;
					}
				}
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}
}
