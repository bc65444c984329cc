// Stand-in for Xamarin.Android's Android.App.Activity: a screen of the app. The stand-in host
// drives its lifecycle through the Perform* methods, as Android's activity thread does; each
// step tells the application's registered lifecycle callbacks.
using Android.Content;
using Android.OS;

namespace Android.App
{
	public class Activity : Context
	{
		/// <summary>
		/// The application this activity belongs to.
		/// </summary>
		public Application Application
		{
			get { return Android.App.Application.Context as Application; }
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			Application?.DispatchActivityLifecycle(c => c.OnActivityCreated(this, savedInstanceState));
		}

		protected virtual void OnStart()
		{
			Application?.DispatchActivityLifecycle(c => c.OnActivityStarted(this));
		}

		protected virtual void OnResume()
		{
			Application?.DispatchActivityLifecycle(c => c.OnActivityResumed(this));
		}

		protected virtual void OnPause()
		{
			Application?.DispatchActivityLifecycle(c => c.OnActivityPaused(this));
		}

		protected virtual void OnStop()
		{
			Application?.DispatchActivityLifecycle(c => c.OnActivityStopped(this));
		}

		protected virtual void OnDestroy()
		{
			Application?.DispatchActivityLifecycle(c => c.OnActivityDestroyed(this));
		}

		public void PerformCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
		}

		public void PerformStart()
		{
			OnStart();
		}

		public void PerformResume()
		{
			OnResume();
		}

		public void PerformPause()
		{
			OnPause();
		}

		public void PerformStop()
		{
			OnStop();
		}

		public void PerformDestroy()
		{
			OnDestroy();
		}
	}
}
