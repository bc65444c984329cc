/*
 * Runs the probe jobs from the login page menu or from the dashboard against simulated Bluetooth
 * devices. Each test checks the probe page's rendered reading and battery, the toast that reports
 * the result, and the page the app returns to. Tests that need the other probe model switch the
 * setting through the login menu first. One test replaces the simulated devices with its own JSON
 * list, named through an environment variable that Dispose clears before deleting the file.
 */
using System;
using System.IO;
using System.Linq;
using BelneZa;
using ColdChain;
using EldeLio.TempProbe;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// Quick temperature, probe calibration and the Bluetooth quality test, against
	/// the simulated devices (stubs/Mono.Android/devices.json unless a test names its own).
	/// </summary>
	public class ProbeJobsTests : AppJobsBase
	{
		/// <summary>
		/// Set only by UseDevices; a non-null value tells Dispose that the environment variable and
		/// the temporary file must be undone.
		/// </summary>
		string m_devicesFile;

		public override void Dispose()
		{
			// The base Dispose stops the app before the variable is cleared and the file deleted.
			base.Dispose();
			if (m_devicesFile != null)
			{
				Environment.SetEnvironmentVariable("COLDCHAIN_BLE_DEVICES", null);
				File.Delete(m_devicesFile);
			}
		}

		/// <summary>The simulated radio hears only these devices from now on.</summary>
		void UseDevices(string json)
		{
			// Called before the menu job in the test, so the list is in place when the probe page
			// opens.
			m_devicesFile = Path.GetTempFileName();
			File.WriteAllText(m_devicesFile, json);
			Environment.SetEnvironmentVariable("COLDCHAIN_BLE_DEVICES", m_devicesFile);
		}

		void LoginMenu(string option)
		{
			// The menu jobs here run from the login page, without signing in.
			Until(() => Screen.CurrentPage is LoginPage);
			Do("menu");
			Answer(option);
		}

		/// <summary>Settings: the 'Temp' probe, read from its adverts.</summary>
		void UseAdvertisingProbe()
		{
			LoginMenu("Settings");
			Tap("Temperature probe model");
			// Tapping the row changes the model, and this check confirms that it now reads Temp
			// before going back to the login page.
			Shows("Temperature probe model | 'Temp' probe (silver) or 'Smart' probe (black/white) | Temp");
			Do("back");
		}

		void WaitForToast(string toast)
		{
			Until(() => Screen.Toasts.Contains(toast));
		}

		[Fact]
		public void QuickTemp_FromTheDashboard_ConnectsTheSmartProbe_AndAcceptReturnsItsReading()
		{
			SignIn("cook", "cook123");
			Tap("Quick temp");
			// Uses the default devices: the page is ready once the battery is rendered, and Accept
			// hands the reading back as a toast.
			Until(() => Screen.CurrentPage is TempProbeBnPage && Screen.Render().Contains("Battery: 88%"));
			Shows("3.8°C");
			Tap("<Accept>");
			WaitForToast("Temperature: 3.8°C");
			Until(() => Screen.CurrentPage is DashboardPage);
		}

		[Fact]
		public void QuickTemp_WithTheAdvertisingProbe_ReadsTheBnpAdverts()
		{
			UseAdvertisingProbe();
			LoginMenu("Quick temp");
			Shows("00.A0.B5-00.01.07 (battery: 93%)");
			Shows("74.2°C");
			Tap("<Accept>");
			WaitForToast("Temperature: 74.2°C");
		}

		[Fact]
		public void QuickTemp_ManualEntryIsReturnedAtOnce()
		{
			UseAdvertisingProbe();
			LoginMenu("Quick temp");
			Tap("hand_glyph3");
			Answer("5.5");
			WaitForToast("Temperature: 5.5°C");
			Assert.IsType<LoginPage>(Screen.CurrentPage);
		}

		[Fact]
		public void Calibration_PassesAProbeWithinThreeDegrees()
		{
			// One probe reading 0.4°C, which is within three degrees of zero, so calibration
			// passes; the toast names the probe and is matched only by its start and end.
			UseDevices(@"{ ""devices"": [ { ""type"": ""TAProbe"", ""name"": ""TempAlert 7F21"", ""address"": ""D0:5F:B8:21:7F:21"",
				""temperature"": 0.4, ""battery"": 72 } ] }");
			LoginMenu("Probe calibration");
			Until(() => Screen.CurrentPage is TempProbeBnPage && Screen.Render().Contains("Battery: 72%"));
			Shows("0.4°C");
			Tap("<Accept>");
			Until(() => Screen.Toasts.Any(t => t.StartsWith("Probe ") && t.EndsWith(" calibrated")));
		}

		[Fact]
		public void Calibration_FailsAReadingOutsideThreeDegrees()
		{
			LoginMenu("Probe calibration");
			// With the default devices the reading is 3.8°C, beyond the three-degree limit, so the
			// failure toast quotes that offset.
			Until(() => Screen.CurrentPage is TempProbeBnPage && Screen.Render().Contains("Battery: 88%"));
			Shows("Too hot!");
			Tap("<Accept>");
			WaitForToast("Calibration failed, too large offset: 3.8°C");
		}

		[Fact]
		public void QualityTest_Rates25ScanCyclesOfTheAdvertisingProbe()
		{
			UseAdvertisingProbe();
			LoginMenu("Bluetooth quality test");
			Until(() => Screen.CurrentPage is BleQualityTestPage);
			// The result dialog appears after the 25 cycles; all 25 of them heard gives 100% and
			// EXCELLENT.
			Assert.True(Screen.WaitFor(() => Screen.HasDialog, TimeSpan.FromSeconds(60)), Screen.Render());
			Assert.Contains("Total cycles: 25", Screen.Render());
			Assert.Contains("Quality: EXCELLENT  (100%)", Screen.Render());
			Answer("Ok");
			Until(() => Screen.CurrentPage is LoginPage);
		}

		[Fact]
		public void QualityTest_CancelReportsCancelled()
		{
			UseAdvertisingProbe();
			LoginMenu("Bluetooth quality test");
			Until(() => Screen.CurrentPage is BleQualityTestPage);
			TempProbeResultEventArgs result = null;
			((BleQualityTestPage)Screen.CurrentPage).Complete += (s, e) => result = e;
			Tap("<Cancel>");
			Until(() => result != null && Screen.CurrentPage is LoginPage);
			Assert.Equal(TempProbeResultEventArgs.EProbeResult.Cancelled, result.Accepted);
		}

		[Fact]
		public void QualityTest_NeedsTheAdvertisingProbeType()
		{
			// Without UseAdvertisingProbe the default model stays configured, and the quality test
			// refuses it with a toast while staying on the login page.
			LoginMenu("Bluetooth quality test");
			WaitForToast("Operation not supported for the configured probe type");
			Assert.IsType<LoginPage>(Screen.CurrentPage);
		}
	}
}
