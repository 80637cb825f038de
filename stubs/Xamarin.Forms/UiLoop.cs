// Stand-in for Xamarin.Forms (not served here): written from this project's callers; the UI thread a phone gives.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Internals
{
	// One UI thread: Run() pumps what is posted on the calling thread until Stop().
	public sealed class UiLoop : SynchronizationContext
	{
		static readonly TimeSpan QuietPeriod = TimeSpan.FromMilliseconds(100);
		static int s_http;
		static int s_background;
		static UiLoop s_running;

		// Set on the UI thread: work it starts (Task.Run, a continuation off the UI thread) carries this to other threads,
		// so WaitIdle counts the threads running such work.
		static readonly AsyncLocal<UiLoop> s_startedBy = new AsyncLocal<UiLoop>(change =>
		{
			if (change.ThreadContextChanged && !(change.CurrentValue ?? change.PreviousValue).OnLoopThread)
				Interlocked.Add(ref s_background, change.CurrentValue != null ? 1 : -1);
		});

		// HTTP calls in flight, seen through HttpClient's own activities (System.Net.Http) and counted by WaitIdle
		static UiLoop()
		{
			ActivitySource.AddActivityListener(new ActivityListener
			{
				ShouldListenTo = source => source.Name == "System.Net.Http",
				Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.PropagationData,
				ActivityStarted = _ => Interlocked.Increment(ref s_http),
				ActivityStopped = _ => Interlocked.Decrement(ref s_http),
			});
		}

		readonly object _lock = new object();
		readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new Queue<(SendOrPostCallback, object)>();
		Thread _thread;
		bool _stopped;
		bool _executing;
		int _operations;

		bool OnLoopThread => Thread.CurrentThread == _thread;

		// Errors that escape posted work (an async void handler that throws) end the loop.
		public void Run()
		{
			_thread = Thread.CurrentThread;
			SetSynchronizationContext(this);
			s_running = this;
			s_startedBy.Value = this;
			while (true)
			{
				(SendOrPostCallback Callback, object State) item;
				lock (_lock)
				{
					while (_queue.Count == 0 && !_stopped)
						Monitor.Wait(_lock);
					if (_stopped)
						break;
					item = _queue.Dequeue();
					_executing = true;
				}
				try
				{
					item.Callback(item.State);
				}
				finally
				{
					lock (_lock)
						_executing = false;
				}
			}
		}

		public void Stop()
		{
			lock (_lock)
			{
				_stopped = true;
				Monitor.PulseAll(_lock);
			}
		}

		/// <summary>
		/// Send and CreateCopy are not overridden, so they act as the base SynchronizationContext
		/// does: Send runs the callback at once on the caller's thread, and a copy posts to the
		/// thread pool rather than to this loop.
		/// </summary>
		public override void Post(SendOrPostCallback d, object state)
		{
			lock (_lock)
			{
				_queue.Enqueue((d, state));
				Monitor.PulseAll(_lock);
			}
		}

		public override void OperationStarted() => Interlocked.Increment(ref _operations);

		public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

		public void Invoke(Action a)
		{
			Invoke<object>(() =>
			{
				a();
				return null;
			});
		}

		// Runs f on the loop (from another thread) and waits for it; its exception is rethrown here.
		public T Invoke<T>(Func<T> f)
		{
			T result = default(T);
			ExceptionDispatchInfo error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(_ =>
				{
					try
					{
						result = f();
					}
					catch (Exception e)
					{
						error = ExceptionDispatchInfo.Capture(e);
					}
					finally
					{
						done.Set();
					}
				}, null);
				done.Wait();
			}
			error?.Throw();
			return result;
		}

		// From another thread: true once nothing is queued or running, no async void operation is outstanding,
		// no HTTP call is in flight, no work waits in the thread pool or runs there for the UI thread (a load started with Task.Run),
		// and that has held for a short quiet period; false at the timeout.
		public bool WaitIdle(TimeSpan timeout)
		{
			var clock = Stopwatch.StartNew();
			TimeSpan? quietSince = null;
			while (clock.Elapsed < timeout)
			{
				bool idle;
				lock (_lock)
					idle = _queue.Count == 0 && !_executing && Volatile.Read(ref _operations) == 0 && Volatile.Read(ref s_http) == 0 && Volatile.Read(ref s_background) == 0 && ThreadPool.PendingWorkItemCount == 0;
				if (!idle)
					quietSince = null;
				else if (quietSince == null)
					quietSince = clock.Elapsed;
				else if (clock.Elapsed - quietSince.Value >= QuietPeriod)
					return true;
				Thread.Sleep(5);
			}
			return false;
		}

		// Runs a on the UI loop: at once when on it (or when no loop runs), posted otherwise.
		internal static void RunOnUi(Action a)
		{
			var loop = s_running;
			if (loop == null || loop.OnLoopThread)
				a();
			else
				loop.Post(_ => a(), null);
		}
	}
}
