// Stand-in for Xamarin.Android's [Application]: marks the app's Application class (the manifest's
// <application> element).
using System;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
	}
}
