// Stand-in for the Android OS starting the app: points the app at the portal, creates the
// [Application] class through its (IntPtr, JniHandleOwnership) constructor and calls OnCreate,
// then creates the [Activity(MainLauncher = true)] activity and takes it through created, started
// and resumed, so the application's lifecycle callbacks run and the activity loads the app.
//   dotnet run --project stubs/Host -- --portal http://127.0.0.1:5080
// (or COLDCHAIN_PORTAL=...; default http://127.0.0.1:5080, the portal stand-in). Commands are read
// on stdin; the app keeps its files in the Personal folder ($XDG_DOCUMENTS_DIR, else $HOME/Documents).
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Runtime;
using EldeLio.Utils;
using Xamarin.Forms.Platform.Android;

namespace ColdChain.Host
{
	public class AndroidHost
	{
		public const string DefaultPortal = "http://127.0.0.1:5080";

		public Application Application { get; private set; }
		public Activity Activity { get; private set; }

		public TextRenderer Renderer
		{
			get { return (Activity as FormsAppCompatActivity)?.Renderer; }
		}

		/// <summary>
		/// Starts the app of the given head assembly against the portal, on the calling thread
		/// (which becomes the main thread), up to the resumed launcher activity.
		/// </summary>
		public static AndroidHost Launch(string portalUrl, Assembly head = null)
		{
			head = head ?? Assembly.Load("ColdChain.Droid");
			PortalUrlBuilder.SetHost(portalUrl);
			// Android gives each app its files folder (the Personal folder) at install; here it is
			// $XDG_DOCUMENTS_DIR or $HOME/Documents, which .NET reports only once it exists.
			Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

			var host = new AndroidHost();
			var appType = head.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			host.Application = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			host.Application.OnCreate();

			var activityType = head.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			host.Activity = (Activity)Activator.CreateInstance(activityType);
			host.Activity.PerformCreate(null);
			host.Activity.PerformStart();
			host.Activity.PerformResume();
			return host;
		}

		/// <summary>
		/// The activity goes away and the application ends.
		/// </summary>
		public void Stop()
		{
			Activity.PerformPause();
			Activity.PerformStop();
			Activity.PerformDestroy();
			Application.OnTerminate();
		}

		public static int Main(string[] args)
		{
			string portal = Environment.GetEnvironmentVariable("COLDCHAIN_PORTAL");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--portal" && i + 1 < args.Length)
				{
					portal = args[++i];
				}
				else
				{
					Console.Error.WriteLine("Usage: ColdChain.Host [--portal URL]   (or COLDCHAIN_PORTAL=URL; default " + DefaultPortal + ")");
					return 2;
				}
			}

			var host = Launch(string.IsNullOrEmpty(portal) ? DefaultPortal : portal);
			host.Renderer.EchoCommands = Console.IsInputRedirected;
			host.Renderer.Run(Console.In);
			host.Stop();
			return 0;
		}
	}
}
