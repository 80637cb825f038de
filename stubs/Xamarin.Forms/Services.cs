// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public static class Device
	{
		/// <summary>
		/// Fixed to Android whatever the host, and OnPlatform below returns its Android argument;
		/// XF reports the platform it runs on.
		/// </summary>
		public static TargetPlatform OS => TargetPlatform.Android;

		public static T OnPlatform<T>(T iOS, T Android, T WinPhone) => Android;

		public static double GetNamedSize(NamedSize size, Type targetElementType)
		{
			// Fixed sizes with targetElementType ignored: Small 14, Medium 17, any other size 22;
			// XF asks the platform.
			return size == NamedSize.Small ? 14 : size == NamedSize.Medium ? 17 : 22;
		}
	}

	public class Command : ICommand
	{
		readonly Action<object> _execute;
		readonly Func<object, bool> _canExecute;

		public Command(Action<object> execute, Func<object, bool> canExecute)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		public Command(Action execute) : this(o => execute(), null)
		{
		}

		public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute())
		{
		}

		// Never raised: no command here changes whether it can run.
		public event EventHandler CanExecuteChanged { add { } remove { } }

		public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

		public void Execute(object parameter) => _execute(parameter);
	}

	public sealed class Command<T> : Command
	{
		/// <summary>
		/// The parameter is cast straight to T, so one of another type throws InvalidCastException
		/// from Execute and CanExecute, where XF's Command&lt;T&gt; gives false from CanExecute and
		/// skips Execute.
		/// </summary>
		public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute((T)o))
		{
		}
	}

	// Messages go to the subscriptions made for the sender type given to Send (and the args type, if any).
	// A subscriber is held weakly, as in XF; so is a callback whose target is the subscriber itself.
	public static class MessagingCenter
	{
		sealed class Subscription
		{
			public WeakReference Subscriber;
			public Delegate StrongCallback;
			public WeakReference CallbackTarget;
			public MethodInfo Method;

			public bool TryInvoke(object[] args)
			{
				if (!Subscriber.IsAlive)
					return false;
				var target = StrongCallback != null ? null : CallbackTarget.Target;
				if (StrongCallback == null && target == null)
					return false;
				try
				{
					if (StrongCallback != null)
						StrongCallback.DynamicInvoke(args);
					else
						Method.Invoke(target, args);
				}
				catch (TargetInvocationException e) when (e.InnerException != null)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return true;
			}
		}

		static readonly Dictionary<(string, Type, Type), List<Subscription>> s_subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

		public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class
		{
			Add(subscriber, (message, typeof(TSender), null), callback);
		}

		public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class
		{
			Add(subscriber, (message, typeof(TSender), typeof(TArgs)), callback);
		}

		public static void Send<TSender>(TSender sender, string message) where TSender : class
		{
			Invoke((message, typeof(TSender), null), new object[] { sender });
		}

		public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
		{
			Invoke((message, typeof(TSender), typeof(TArgs)), new object[] { sender, args });
		}

		static void Add(object subscriber, (string, Type, Type) key, Delegate callback)
		{
			var subscription = new Subscription { Subscriber = new WeakReference(subscriber) };
			if (callback.Target == subscriber)
			{
				subscription.CallbackTarget = new WeakReference(callback.Target);
				subscription.Method = callback.Method;
			}
			else
				subscription.StrongCallback = callback;
			lock (s_subscriptions)
			{
				if (!s_subscriptions.TryGetValue(key, out var list))
					s_subscriptions[key] = list = new List<Subscription>();
				list.Add(subscription);
			}
		}

		static void Invoke((string, Type, Type) key, object[] args)
		{
			List<Subscription> list;
			lock (s_subscriptions)
			{
				if (!s_subscriptions.TryGetValue(key, out var all))
					return;
				list = all.ToList();
			}
			foreach (var subscription in list)
				if (!subscription.TryInvoke(args))
					lock (s_subscriptions)
						s_subscriptions[key].Remove(subscription);
		}
	}

	public static class DependencyService
	{
		static readonly Dictionary<Type, Type> s_types = new Dictionary<Type, Type>();
		static readonly Dictionary<Type, object> s_instances = new Dictionary<Type, object>();

		public static void Register<T, TImpl>() where T : class where TImpl : class, T
		{
			lock (s_types)
			{
				s_types[typeof(T)] = typeof(TImpl);
				s_instances.Remove(typeof(T));
			}
		}

		// One instance per asked-for type, of the type registered for it last; null when none is.
		public static T Get<T>() where T : class
		{
			lock (s_types)
			{
				if (!s_instances.TryGetValue(typeof(T), out var instance) && s_types.TryGetValue(typeof(T), out var type))
					s_instances[typeof(T)] = instance = Activator.CreateInstance(type);
				return (T)instance;
			}
		}
	}
}
