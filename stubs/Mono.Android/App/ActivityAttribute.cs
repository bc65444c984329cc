// Stand-in for Xamarin.Android's [Activity]: marks an activity (the manifest's <activity>
// element); MainLauncher marks the one the launcher starts, which the stand-in host looks for.
using System;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
	}
}
