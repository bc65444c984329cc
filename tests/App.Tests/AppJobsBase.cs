using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using BelneZa;
using ColdChain;
using ColdChain.Host;
using PortalServer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// The app started from the stand-in host against a portal stand-in of its own, in a fresh
	/// Personal folder; the test drives the text renderer as a user would.
	/// </summary>
	public abstract class AppJobsBase : IDisposable
	{
		protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

		readonly string m_home;
		protected PortalHost Portal;
		protected AndroidHost Host;
		protected TextRenderer Screen;

		protected AppJobsBase()
		{
			m_home = Path.Combine(Path.GetTempPath(), "coldchain-jobs-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", m_home);
			// A fresh install: the on-hold tasks, kept in memory for the process, start empty too
			// (the app reloads them from the file only when the file is there).
			AppStorage.OnHoldTasks = new OnHoldTasksCache();
			TextRenderer.DefaultOutput = TextWriter.Null;
			Portal = PortalHost.Start(0);
			GatewayProxy.Portal = new Uri(Portal.Url);
			Launch();
		}

		public virtual void Dispose()
		{
			Host?.Stop();
			// The looper's context, installed on this thread by the launch, would take the
			// portal's stop continuations: they could not run while Dispose waits for them.
			System.Threading.SynchronizationContext.SetSynchronizationContext(null);
			Portal?.Dispose();
			GatewayProxy.Portal = null;
			if (Directory.Exists(m_home))
			{
				Directory.Delete(m_home, true);
			}
		}

		protected string PersonalFile(string name) => Path.Combine(m_home, name);

		/// <summary>Starts the app (again) on the test's thread, up to the login page.</summary>
		protected void Launch()
		{
			Host = AndroidHost.Launch(Portal.Url);
			Screen = Host.Renderer;
			Until(() => Screen.CurrentPage is LoginPage);
		}

		/// <summary>
		/// The test thread is the app's main thread: its await continuations go to the main
		/// looper, as on the phone. (xunit would otherwise count the app's pending async void
		/// handlers, such as an unanswered alert, and wait for them after the test.)
		/// </summary>
		static void InstallLooperContext()
		{
			Forms.Looper.InstallContext();
		}

		protected void Restart()
		{
			Host.Stop();
			Launch();
		}

		protected void Until(Func<bool> condition)
		{
			InstallLooperContext();
			Assert.True(Screen.WaitFor(condition, Wait), Screen.Render());
		}

		protected void Shows(string text)
		{
			Until(() => Screen.Render().Contains(text));
		}

		protected void Do(string command)
		{
			InstallLooperContext();
			Assert.Null(Screen.Execute(command));
		}

		/// <summary>Taps the numbered item whose text holds the given text, once it is shown.</summary>
		protected void Tap(string text)
		{
			Until(() => !Screen.HasDialog && Screen.Loading == null && Screen.FindNumber(text) > 0);
			Do("tap " + Screen.FindNumber(text));
		}

		protected void Type(string field, string text)
		{
			Until(() => Screen.FindNumber(field) > 0);
			Do("type " + Screen.FindNumber(field) + " " + text);
		}

		/// <summary>Answers the open alert, action sheet or prompt, once one is shown.</summary>
		protected void Answer(string answer)
		{
			Until(() => Screen.HasDialog);
			Do(answer);
		}

		protected void SignIn(string user, string password)
		{
			Type("Username", user);
			Type("Password", password);
			Tap("<Sign In>");
			Until(() => Screen.CurrentPage is DashboardPage && Screen.Loading == null);
		}

		/// <summary>Signs in and waits until the schedule has loaded into the dashboard tiles.</summary>
		protected void SignInToTasks(string user = "cook", string password = "cook123")
		{
			SignIn(user, password);
			Shows("Daily tasks: 1");
		}

		protected void OpenTask(string tile, string task)
		{
			Tap(tile);
			Until(() => Screen.CurrentPage is SelListPage);
			Tap(task);
			Answer("CC");   // Ask for initials is on by default
		}

		/// <summary>Opens the probe page of an item; it connects to the simulated probe first.</summary>
		protected void OpenProbe(string item)
		{
			Tap(item);
			Until(() => Screen.CurrentPage is TempProbeBnPage && Screen.Render().Contains("Battery"));
		}

		protected void TypeTemperature(string item, string value)
		{
			OpenProbe(item);
			Tap("hand_glyph3");
			Answer(value);
			Until(() => Screen.CurrentPage is TaskChecksPage || Screen.CurrentPage is SelListPage);
		}
	}

	/// <summary>
	/// The proxy setting (http_proxy for the app) as a test sets it: the gateway uploads, which go
	/// to fixed host names, reach the test's portal stand-in; 127.0.0.1 is reached directly. Set
	/// when the test assembly loads, before any request fixes HttpClient's proxy.
	/// </summary>
	sealed class GatewayProxy : IWebProxy
	{
		public static Uri Portal;

		public ICredentials Credentials { get; set; }

		public Uri GetProxy(Uri destination) => Portal;

		public bool IsBypassed(Uri host) => Portal == null || host.IsLoopback;

		[ModuleInitializer]
		internal static void Install()
		{
			HttpClient.DefaultProxy = new GatewayProxy();
		}
	}
}
