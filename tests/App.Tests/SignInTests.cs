using System;
using System.IO;
using System.Linq;
using BelneZa.UI;
using ColdChain;
using ColdChain.Host;
using Plugin.CurrentActivity;
using PortalServer;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app and its stand-in platform are process-wide (Application.Current, Device.PlatformServices).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
	/// <summary>
	/// Sign-in and the account choice through the real pages: the stand-in host starts the app against the portal
	/// stand-in, and the test types and taps on the text renderer as a user would.
	/// </summary>
	public class SignInTests : IDisposable
	{
		static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

		readonly string m_home;
		PortalHost m_portal;
		AndroidHost m_host;
		TextRenderer m_screen;

		public SignInTests()
		{
			// The app keeps its files in the Personal folder: a fresh one per test.
			m_home = Path.Combine(Path.GetTempPath(), "coldchain-app-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", m_home);
			TextRenderer.DefaultOutput = TextWriter.Null;
		}

		public void Dispose()
		{
			m_host?.Stop();
			m_portal?.Dispose();
			if (Directory.Exists(m_home))
			{
				Directory.Delete(m_home, true);
			}
		}

		/// <summary>Starts portal and app on the test's thread, which becomes the main thread.</summary>
		void Start()
		{
			m_portal = PortalHost.Start(0);
			m_host = AndroidHost.Launch(m_portal.Url);
			m_screen = m_host.Renderer;
			Assert.True(m_screen.WaitFor(() => m_screen.CurrentPage is LoginPage, Wait), m_screen.Render());
		}

		void Do(string command)
		{
			Assert.Null(m_screen.Execute(command));
		}

		void SignIn(string user, string password, string button)
		{
			Do("type " + m_screen.FindNumber("Username") + " " + user);
			Do("type " + m_screen.FindNumber("Password") + " " + password);
			Do("tap " + m_screen.FindNumber(button));
		}

		void WaitForToast(string toast)
		{
			Assert.True(m_screen.WaitFor(() => m_screen.Toasts.Contains(toast), Wait), string.Join("; ", m_screen.Toasts));
		}

		[Fact]
		public void SignIn_OpensTheAccountDashboard()
		{
			Start();
			Assert.Same(m_host.Activity, CrossCurrentActivity.Current.Activity);

			SignIn("cook", "cook123", "<Sign In>");

			Assert.True(m_screen.WaitFor(() => m_screen.CurrentPage is DashboardPage, Wait), m_screen.Render());
			Assert.True(m_screen.WaitFor(() => m_screen.Render().Contains("Harbor Kitchen"), Wait), m_screen.Render());
		}

		[Fact]
		public void SignIn_AsAnOrganisation_LoadsTheChosenSubaccount()
		{
			Start();
			SignIn("orgmgr", "org123", "<Sign In>");
			Assert.True(m_screen.WaitFor(() => m_screen.Render().Contains("Coastal South"), Wait), m_screen.Render());

			Do("tap " + m_screen.FindNumber("Coastal South"));

			Assert.True(m_screen.WaitFor(() => m_screen.CurrentPage is DashboardPage, Wait), m_screen.Render());
			Assert.Equal("Coastal South", EldeLio.AppUtils.AppCache.TopContainer.Description);
		}

		[Fact]
		public void SignIn_WithAWrongPassword_ShowsTheLoginErrorAndStays()
		{
			Start();
			SignIn("cook", "wrong", "<Sign In>");

			WaitForToast("Invalid user name or password");
			Assert.IsType<LoginPage>(m_screen.CurrentPage);
		}

		[Fact]
		public void SignIn_WithAnEmptyName_ShowsTheToastAndSendsNothing()
		{
			Start();
			SignIn("", "cook123", "<Sign In>");

			WaitForToast("Name cannot be empty");
			Assert.Null(m_screen.Loading);
			Assert.IsType<LoginPage>(m_screen.CurrentPage);
		}

		[Fact]
		public void Website_SignsInAndOpensTheSiteAddress()
		{
			Start();
			SignIn("cook", "cook123", "<Website>");

			Assert.True(m_screen.WaitFor(() => m_screen.CurrentPage is WebviewPage, Wait), m_screen.Render());
			Assert.Contains("web page: https://login.tempportal.example/Account/LoginMobile/?SessionId=", m_screen.Render());
		}
	}
}
