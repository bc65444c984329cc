/*
 * Registers the application object as its own activity lifecycle listener, so that the
 * CurrentActivity plugin's shared holder is kept pointing at the activity that was most recently
 * created, started or resumed. The listener is added in OnCreate and removed in OnTerminate, and
 * the other callbacks do nothing.
 */
using System;
using Android.App;
using Android.OS;

namespace ColdChain.Droid
{
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
		/// <summary>
		/// The Xamarin runtime uses this constructor to wrap the existing Java application object
		/// from its JNI handle, and it does nothing beyond the base call.
		/// </summary>
		public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transer)
		  :base(handle, transer)
		{
		}

		//*********************************************************************
		public override void OnCreate()
		{
			base.OnCreate();
			// From this point the activity lifecycle events of this application are delivered to
			// this object.
			RegisterActivityLifecycleCallbacks(this);
		}

		//*********************************************************************
		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}

		//*********************************************************************
		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			// Created, started and resumed all write the same holder, so the plugin reports
			// whichever activity reached one of these states last; paused, stopped and destroyed
			// leave it unchanged.
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		//*********************************************************************
		public void OnActivityDestroyed(Activity activity)
		{
			
		}

		//*********************************************************************
		public void OnActivityPaused(Activity activity)
		{
			
		}

		//*********************************************************************
		public void OnActivityResumed(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		//*********************************************************************
		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
			
		}

		//*********************************************************************
		public void OnActivityStarted(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		//*********************************************************************
		public void OnActivityStopped(Activity activity)
		{
			
		}
	}
}
