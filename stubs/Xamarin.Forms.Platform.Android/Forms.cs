// Stand-in for the Forms Android platform's Xamarin.Forms.Forms: Init installs the headless
// platform services, with the calling thread as the main thread.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	public static class Forms
	{
		/// <summary>
		/// The main looper that Init made of the calling thread.
		/// </summary>
		public static MainLooper Looper { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			if (Looper == null || !Looper.IsMainThread)
			{
				Looper = new MainLooper();
			}
			Looper.InstallContext();
			Device.PlatformServices = new HeadlessPlatformServices(Looper);
			Device.Info = new HeadlessDeviceInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
		}
	}
}
