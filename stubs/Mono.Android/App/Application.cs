// Stand-in for Xamarin.Android's Android.App.Application: the application object that the
// stand-in host creates and starts, with the activity lifecycle callbacks it dispatches.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public class Application : Context
	{
		readonly List<IActivityLifecycleCallbacks> m_callbacks = new List<IActivityLifecycleCallbacks>();

		/// <summary>
		/// The application's context; the last application created.
		/// </summary>
		public static Context Context { get; private set; }

		public Application(IntPtr javaReference, JniHandleOwnership transfer)
		{
			Context = this;
		}

		public virtual void OnCreate()
		{
		}

		public virtual void OnTerminate()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			lock (m_callbacks)
			{
				m_callbacks.Add(callback);
			}
		}

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			lock (m_callbacks)
			{
				m_callbacks.Remove(callback);
			}
		}

		/// <summary>
		/// Calls each registered callback, as Android does when an activity changes state.
		/// </summary>
		internal void DispatchActivityLifecycle(Action<IActivityLifecycleCallbacks> call)
		{
			IActivityLifecycleCallbacks[] callbacks;
			lock (m_callbacks)
			{
				callbacks = m_callbacks.ToArray();
			}
			foreach (var callback in callbacks)
			{
				call(callback);
			}
		}

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityDestroyed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityStarted(Activity activity);
			void OnActivityStopped(Activity activity);
		}
	}
}
