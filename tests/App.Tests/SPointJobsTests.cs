/*
 * Signs in and walks through sensor and probe points, gateway details and the gateway Wi-Fi editor
 * on the text renderer. The sensor test reads the details page's private graph image by reflection
 * and compares the PNG's stored width and height with the image view's size. The Wi-Fi tests
 * capture console output with ConsoleRecord while Start runs, because the simulated radio prints
 * its advertising there. They then pause 1.5 seconds to check that nothing more is advertised.
 * ConsoleRecord swaps Console.Out for a synchronized writer and puts the old writer back on
 * Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelneZa;
using ColdChain;
using Xamarin.Forms;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// Storage points, gateways and a gateway's Wi-Fi over Bluetooth advertising, from
	/// the dashboard as a user goes.
	/// </summary>
	public class SPointJobsTests : AppJobsBase
	{
		[Fact]
		public void SensorPoint_ShowsItsTemperature_AndAGraphOfItsOwnSizeOnFirstAppearance()
		{
			SignIn("cook", "cook123");
			Tap("View Sensors");
			Until(() => Screen.CurrentPage is ViewSPointsPage);
			Tap("Freezer Air");
			Until(() => Screen.CurrentPage is SPointDetailsPage);
			Shows(string.Join(Environment.NewLine, "Freezer", "-12.5°C", "Alert"));

			// m_graph is private to the page, so reflection reads it; the cast expects the field
			// to hold an Image.
			var graph = (Image)typeof(SPointDetailsPage).GetField("m_graph", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(Screen.CurrentPage);
			// Waits until the graph has been given a stream source and no loading is shown before
			// reading it.
			Until(() => graph.Source is StreamImageSource && Screen.Loading == null);
			var png = new MemoryStream();
			((StreamImageSource)graph.Source).Stream(CancellationToken.None).Result.CopyTo(png);
			var bytes = png.ToArray();
			// A PNG begins with these four signature bytes, and bytes 16 to 23 hold the IHDR width
			// and height, each as a big-endian 32-bit integer.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
			Assert.Equal((int)graph.Width, BigEndian(bytes, 16));
			Assert.Equal((int)graph.Height, BigEndian(bytes, 20));
		}

		[Fact]
		public void ProbePoint_ListsItsReadingsOfTheLastWeek()
		{
			SignIn("cook", "cook123");
			Tap("View Probe Points");
			Until(() => Screen.CurrentPage is ViewSPointsPage);
			Tap("Cooler Probe");
			// Each reading row shows the value, the result, the user, and whether the reading came
			// from the probe or was typed.
			Shows("3.9°C, Pass | User: CC (probe)");
			Shows("3.4°C, Pass | User: CC (manual)");
		}

		[Fact]
		public void Gateway_DetailsShowItsReportingState()
		{
			SignIn("cook", "cook123");
			OpenGateway();
			Shows("Reporting state:  Reporting");
			Shows("Code version:  0.0.412");
		}

		[Fact]
		public void Gateways_AreRefusedToATasksOnlyUser()
		{
			SignIn("tasker", "task123");
			// The menu is used directly, without OpenGateway, because the refusal keeps the
			// dashboard and no gateway list appears.
			Do("menu");
			Answer("Gateways");
			Until(() => Screen.Toasts.Any(t => t.Contains("Tasks-only user")));
			Assert.IsType<DashboardPage>(Screen.CurrentPage);
		}

		[Fact]
		public void WiFi_EditedSettingsAreSaved_StartAdvertisesTheHeader_AndStopStopsIt()
		{
			SignIn("cook", "cook123");
			OpenWiFiConfiguration();
			Do("menu");     // Edit
			Until(() => Screen.CurrentPage is WiFiSettingsEditorPage);
			Tap("SSID");
			Answer("HarborGuest");
			Tap("Password");
			Answer("secret99");
			Tap("IP address");
			Until(() => Screen.CurrentPage is WiFiDhcpEditorPage);
			Tap("IP type");
			// One tap switches IP type to Static; the configuration page later reports the address
			// as Static 192.168.0.23.
			Shows("IP type  Static");
			Tap("<Accept>");
			Until(() => Screen.CurrentPage is WiFiSettingsEditorPage);
			Tap("<Accept>");
			Until(() => Screen.CurrentPage is WiFiConfigurationPage);
			Shows("Wi-Fi SSID:  HarborGuest");
			Shows("IP address:  Static 192.168.0.23");
			// The edited settings are written as JSON into EvteVikClient.cfg in the Personal
			// folder.
			Assert.Contains("\"Ssid\":\"HarborGuest\"", File.ReadAllText(PersonalFile("EvteVikClient.cfg")));

			// Recording starts before Start so that the advertiser's first line is captured.
			using (var radio = new ConsoleRecord())
			{
				Tap("<Start>");
				Until(() => radio.Text.Contains("[BLE advertiser] advertising name \"A#3G00A001\""));
				Do("tap " + Screen.FindNumber("<Stop>"));   // the loading shown does not block Stop
				Until(() => radio.Text.Contains("[BLE advertiser] stopped") && Screen.Loading == null);
				// Marks how much had been printed when the stop was reported, so the later check
				// looks only at output after it.
				int advertised = radio.Text.Length;
				// WaitFor with a condition that never holds acts as a fixed 1.5-second pause.
				Screen.WaitFor(() => false, TimeSpan.FromSeconds(1.5));
				Assert.DoesNotContain("advertising name", radio.Text.Substring(advertised));
			}
		}

		[Fact]
		public void WiFi_StartRefusesAPasswordTooLong()
		{
			SignIn("cook", "cook123");
			OpenWiFiConfiguration();
			Do("menu");
			Tap("Password");
			// 64 characters is one over the 63 allowed, so Start shows the error and the
			// advertiser prints nothing.
			Answer(new string('p', 64));
			Tap("<Accept>");
			Until(() => Screen.CurrentPage is WiFiConfigurationPage);

			using (var radio = new ConsoleRecord())
			{
				Tap("<Start>");
				Shows("Pass too long (64). Max len = 63");
				Screen.WaitFor(() => false, TimeSpan.FromSeconds(1.5));
				Assert.DoesNotContain("[BLE advertiser]", radio.Text);
				Assert.Null(Screen.Loading);
			}
		}

		void OpenGateway()
		{
			Do("menu");
			Answer("Gateways");
			Until(() => Screen.CurrentPage is ViewGatewaysPage);
			Tap("Kitchen Gateway");
			Until(() => Screen.CurrentPage is GatewayDetailsPage);
		}

		void OpenWiFiConfiguration()
		{
			OpenGateway();
			Do("menu");
			Answer("Configure Wi-Fi");
			Until(() => Screen.CurrentPage is WiFiConfigurationPage);
			Shows("Device SN:  00A001");
		}

		static int BigEndian(byte[] bytes, int at)
		{
			// Reads four bytes at the offset as a big-endian integer; for example, 00 00 01 40
			// gives 320.
			return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
		}
	}

	/// <summary>
	/// What is printed on the console meanwhile: the simulated radio's record (advertising).
	/// </summary>
	sealed class ConsoleRecord : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_text = new StringWriter();
		readonly TextWriter m_writer;

		public ConsoleRecord()
		{
			// Console output may arrive from other threads while the test reads Text, hence the
			// synchronized wrapper.
			m_writer = TextWriter.Synchronized(m_text);
			Console.SetOut(m_writer);
		}

		public string Text
		{
			// the synchronized writer locks itself
			get { lock (m_writer) { return m_text.ToString(); } }
		}

		public void Dispose()
		{
			// Restores Console.Out as it was when the record began.
			Console.SetOut(m_console);
		}
	}
}
