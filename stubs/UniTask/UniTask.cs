// Stand-in for the UniTask package (Cysharp.Threading.Tasks): the awaitable UniTask / UniTask<T>
// with their async method builders, frame and game-time waits run by the engine's frame loop,
// and awaiting AsyncOperation and web requests.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
	/// <summary>The pending result of one async operation; continuations run on the loop thread.</summary>
	public class UniTaskPromise
	{
		bool done, observed;
		ExceptionDispatchInfo error;
		Action continuation;
		internal Action runner;

		public bool IsDone { get { lock (this) return done; } }

		internal static void Run(Action a)
		{
			// A call from another thread is posted to the frame loop; real UniTask captures no
			// context and runs the continuation on the thread that completes the task.
			if (Engine.IsLoopThread) a();
			else Engine.Post(a);
		}

		protected void Finish(Exception e)
		{
			Action c;
			lock (this)
			{
				if (done) return;
				done = true;
				if (e != null) error = ExceptionDispatchInfo.Capture(e);
				c = continuation;
				continuation = null;
			}
			if (c != null) Run(c);
			else if (e != null && !(e is OperationCanceledException))
				Engine.Post(() => { if (!observed) Debug.LogException(e); });
		}

		public void SetResult() => Finish(null);
		public void SetException(Exception e) => Finish(e ?? new Exception());

		public void OnCompleted(Action c)
		{
			lock (this)
			{
				if (!done) { continuation += c; return; }
			}
			Run(c);
		}

		public void Check()
		{
			observed = true;
			error?.Throw();
		}
	}

	public class UniTaskPromise<T> : UniTaskPromise
	{
		T result;
		public void SetResult(T value) { result = value; Finish(null); }
		public T GetResult() { Check(); return result; }
	}

	[AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
	public readonly struct UniTask
	{
		readonly UniTaskPromise promise;
		public UniTask(UniTaskPromise promise) { this.promise = promise; }

		public Awaiter GetAwaiter() => new Awaiter(promise);

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			readonly UniTaskPromise p;
			public Awaiter(UniTaskPromise p) { this.p = p; }
			public bool IsCompleted => p == null || p.IsDone;
			public void GetResult() => p?.Check();
			public void OnCompleted(Action c) { if (p == null) c(); else p.OnCompleted(c); }
			public void UnsafeOnCompleted(Action c) => OnCompleted(c);
		}

		/// <summary>Starts the factory's task and returns it.</summary>
		public static UniTask Create(Func<UniTask> factory) => factory();

		/// <summary>Completes once `done` returns true, checked once per frame in the engine's loop.</summary>
		static UniTask Wait(Func<bool> done)
		{
			var p = new UniTaskPromise();
			Action add = () => Engine.AddUpdate(() =>
			{
				if (!done()) return true;
				p.SetResult();
				return false;
			});
			UniTaskPromise.Run(add);
			return new UniTask(p);
		}

		/// <summary>Waits in game time (Time.time), which the engine advances each frame.</summary>
		public static UniTask Delay(int millisecondsDelay) => Delay(TimeSpan.FromMilliseconds(millisecondsDelay));
		public static UniTask Delay(TimeSpan delay)
		{
			// The 0.1 ms tolerance lets a wait end on the frame where Time.time reaches its target
			// despite float rounding, so 500 ms started at 2.0 ends once Time.time is at least
			// 2.4999.
			float end = Time.time + (float)delay.TotalSeconds - 1e-4f;
			return Wait(() => Time.time >= end);
		}

		public static UniTask DelayFrame(int delayFrameCount)
		{
			int end = Time.frameCount + Math.Max(1, delayFrameCount);
			return Wait(() => Time.frameCount >= end);
		}

		public static UniTask NextFrame() => DelayFrame(1);
		public static UniTask Yield() => DelayFrame(1);
	}

	[AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
	public readonly struct UniTask<T>
	{
		readonly UniTaskPromise<T> promise;
		public UniTask(UniTaskPromise<T> promise) { this.promise = promise; }

		public Awaiter GetAwaiter() => new Awaiter(this);

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			readonly UniTask<T> t;
			public Awaiter(UniTask<T> t) { this.t = t; }
			public bool IsCompleted => t.promise == null || t.promise.IsDone;
			public T GetResult() => t.promise == null ? default : t.promise.GetResult();
			public void OnCompleted(Action c) { if (t.promise == null) c(); else t.promise.OnCompleted(c); }
			public void UnsafeOnCompleted(Action c) => OnCompleted(c);
		}
	}

	public struct AsyncUniTaskMethodBuilder
	{
		UniTaskPromise promise;
		UniTaskPromise P => promise ??= new UniTaskPromise();

		public static AsyncUniTaskMethodBuilder Create() => default;
		public UniTask Task => new UniTask(P);
		public void Start<TSM>(ref TSM stateMachine) where TSM : IAsyncStateMachine => stateMachine.MoveNext();
		public void SetStateMachine(IAsyncStateMachine stateMachine) { }
		public void SetResult() => P.SetResult();
		public void SetException(Exception exception) => P.SetException(exception);

		public void AwaitOnCompleted<TA, TSM>(ref TA awaiter, ref TSM stateMachine)
			where TA : INotifyCompletion where TSM : IAsyncStateMachine
			=> awaiter.OnCompleted(Runner(P, ref stateMachine));
		public void AwaitUnsafeOnCompleted<TA, TSM>(ref TA awaiter, ref TSM stateMachine)
			where TA : ICriticalNotifyCompletion where TSM : IAsyncStateMachine
			=> awaiter.UnsafeOnCompleted(Runner(P, ref stateMachine));

		/// <summary>Boxes the state machine once (after the promise is set in it) and keeps its MoveNext.</summary>
		internal static Action Runner<TSM>(UniTaskPromise p, ref TSM stateMachine) where TSM : IAsyncStateMachine
		{
			if (p.runner == null)
			{
				IAsyncStateMachine boxed = stateMachine;
				p.runner = boxed.MoveNext;
			}
			return p.runner;
		}
	}

	public struct AsyncUniTaskMethodBuilder<T>
	{
		UniTaskPromise<T> promise;
		UniTaskPromise<T> P => promise ??= new UniTaskPromise<T>();

		public static AsyncUniTaskMethodBuilder<T> Create() => default;
		public UniTask<T> Task => new UniTask<T>(P);
		public void Start<TSM>(ref TSM stateMachine) where TSM : IAsyncStateMachine => stateMachine.MoveNext();
		public void SetStateMachine(IAsyncStateMachine stateMachine) { }
		public void SetResult(T result) => P.SetResult(result);
		public void SetException(Exception exception) => P.SetException(exception);

		public void AwaitOnCompleted<TA, TSM>(ref TA awaiter, ref TSM stateMachine)
			where TA : INotifyCompletion where TSM : IAsyncStateMachine
			=> awaiter.OnCompleted(AsyncUniTaskMethodBuilder.Runner(P, ref stateMachine));
		public void AwaitUnsafeOnCompleted<TA, TSM>(ref TA awaiter, ref TSM stateMachine)
			where TA : ICriticalNotifyCompletion where TSM : IAsyncStateMachine
			=> awaiter.UnsafeOnCompleted(AsyncUniTaskMethodBuilder.Runner(P, ref stateMachine));
	}

	/// <summary>Thrown by an awaited web request that failed (no answer, or an HTTP status of 400 or more).</summary>
	public class UnityWebRequestException : Exception
	{
		/// <summary>
		/// This stub carries only a message built from the error and the URL; the real exception
		/// also exposes the request's response code, text and headers.
		/// </summary>
		public UnityWebRequestException(UnityWebRequest request)
			: base(request.error + " (" + request.url + ")") { }
	}

	public static class UnityAsyncExtensions
	{
		public static AsyncOperationAwaiter GetAwaiter(this AsyncOperation op) => new AsyncOperationAwaiter(op);
		public static WebRequestAwaiter GetAwaiter(this UnityWebRequestAsyncOperation op) => new WebRequestAwaiter(op);

		internal static void OnDone(AsyncOperation op, Action c)
		{
			int fired = 0;
			Action<AsyncOperation> h = _ =>
			{
				if (System.Threading.Interlocked.Exchange(ref fired, 1) == 0) UniTaskPromise.Run(c);
			};
			op.completed += h;
			if (op.isDone) h(op);
		}

		public readonly struct AsyncOperationAwaiter : ICriticalNotifyCompletion
		{
			readonly AsyncOperation op;
			public AsyncOperationAwaiter(AsyncOperation op) { this.op = op; }
			public bool IsCompleted => op.isDone;
			public void GetResult() { }
			public void OnCompleted(Action c) => OnDone(op, c);
			public void UnsafeOnCompleted(Action c) => OnDone(op, c);
		}

		public readonly struct WebRequestAwaiter : ICriticalNotifyCompletion
		{
			readonly UnityWebRequestAsyncOperation op;
			public WebRequestAwaiter(UnityWebRequestAsyncOperation op) { this.op = op; }
			public bool IsCompleted => op.isDone;
			public void OnCompleted(Action c) => OnDone(op, c);
			public void UnsafeOnCompleted(Action c) => OnDone(op, c);

			public UnityWebRequest GetResult()
			{
				var req = op.webRequest;
				if (req.result == UnityWebRequest.Result.ConnectionError || req.result == UnityWebRequest.Result.ProtocolError
					|| req.result == UnityWebRequest.Result.DataProcessingError)
					throw new UnityWebRequestException(req);
				return req;
			}
		}
	}
}
