using System.Linq;
using xColor = Xamarin.Forms.Color;

namespace EldeLio.TempProbe
{
	/// <summary>
	/// Temp probe constraints
	/// Input to one temp probe measurement
	/// </summary>
	public class TempProbeParameters
	{
		/// <summary>
		/// Temp probe type
		/// </summary>
		public ETempProbeType ProbeType { get; set; } = ETempProbeType.SmartKType;

		/// <summary>
		/// Absolute minimum temperature in degC for pass
		/// If null, no constraint
		/// </summary>
		public float? MinTemperature { get; set; }

		/// <summary>
		/// Absolute maximum temperature in degC for pass
		/// If null, no constraint
		/// </summary>
		public float? MaxTemperature { get; set; }

		/// <summary>
		/// Absolute minimum temperature in degF for pass
		/// If null, no constraint
		/// </summary>
		public float? MinTemperatureF { get; set; }

		/// <summary>
		/// Absolute maximum temperature in degF for pass
		/// If null, no constraint
		/// </summary>
		public float? MaxTemperatureF { get; set; }

		/// <summary>
		/// TRUE if min/max temp have its independent units from global
		/// </summary>
		public bool ForceIndependentTempUnits { get; set; }

		/// <summary>
		/// Calibration offset in degC or degF depending on use, zero = no calibration
		/// </summary>
		public float TempCalibrationOffset { get; set; }

		/// <summary>
		/// TRUE if demo mode is active
		/// </summary>
		public bool DemoMode { get; set; }

		/// <summary>
		/// Last successfully used probe address, zero = never
		/// </summary>
		public long LastUsedProbe { get; set; }

		/// <summary>
		/// Product name associated with test
		/// </summary>
		public string ProductName { get; set; }

		/// <summary>
		/// Image associated with product
		/// </summary>
		public byte[] ProductImageBytes { get; set; }

		/// <summary>
		/// Fully qualified URL ptah to image
		/// </summary>
		public string ProductImageSource { get; set; }

		/// <summary>
		/// TRUE to view temperature in Celsius, FALSE to view temperature in Fahrenheit
		/// </summary>
		public bool ViewCelsius { get; set; }

		/// <summary>
		/// TRUE to show battery level
		/// </summary>
		public bool ShowBattery { get; set; }

		/// <summary>
		/// TRUE to show empty probe button
		/// </summary>
		public bool ShowEmptyButton { get; set; }

		/// <summary>
		/// TRUE to show pass/fail indication
		/// </summary>
		public bool ShowPassFail { get; set; }

		/// <summary>
		/// TRUE to allow manual temperature entry
		/// </summary>
		public bool AllowManualInput { get; set; }

		/// <summary>
		/// Color for all things OK - temperature tile
		/// </summary>
		public xColor ColorTempOk { get; set; }

		/// <summary>
		/// Color for  - too hot
		/// </summary>
		public xColor ColorTempTooHot { get; set; }

		/// <summary>
		/// Color for  - too cold
		/// </summary>
		public xColor ColorTempTooCold { get; set; }

		/// <summary>
		/// Color for  - unknown
		/// </summary>
		public xColor ColorTempUnknown { get; set; }


		/// <summary>
		/// C'tor
		/// </summary>
		public TempProbeParameters()
		{
			// Limits start as -999 rather than null. The null checks in the docs apply only when
			// null is assigned explicitly.
			MinTemperature = -999;
			MaxTemperature = -999;
			MinTemperatureF = -999;
			MaxTemperatureF = -999;
			ForceIndependentTempUnits = false;
			TempCalibrationOffset = 0;
			DemoMode = false;
			LastUsedProbe = 0;
			ProductName = "Ad hoc measurement";
			ProductImageBytes = null;
			ProductImageSource = string.Empty;
			ViewCelsius = true;
			ShowBattery = true;
			ShowEmptyButton = true;
			ShowPassFail = true;
			AllowManualInput = false;
			ColorTempOk = xColor.FromHex("4ABD82");
			ColorTempTooHot = xColor.FromHex("c7513d");
			ColorTempTooCold = xColor.FromHex("3e6eff");
			ColorTempUnknown = xColor.FromHex("adadad");
		}

		/// <summary>
		/// Returns TRUE if temperature is in range allowed
		/// </summary>
		/// <param name="tempCelsius"></param>
		public Utils.TemperatureUtils.EThermalState IsInRange(float tempCelsius, bool viewCelsius)
		{
			// The reading must already be in Celsius; only the limits are converted.
			CalcMinMaxTempCelsius(viewCelsius, out var min, out var max);
			return Utils.TemperatureUtils.CheckTemperaturePass(tempCelsius, min, max);
		}

		/// <summary>
		/// Calculates min/max in celsius
		/// </summary>
		/// <param name="viewCelsius"></param>
		/// <param name="minTempCelsius"></param>
		/// <param name="maxTempCelsius"></param>
		public void CalcMinMaxTempCelsius(bool viewCelsius, out float? minTempCelsius, out float? maxTempCelsius)
		{
			// Without independent units, the Celsius limits are always used and the Fahrenheit
			// fields are ignored.
			if(!ForceIndependentTempUnits)
			{
				minTempCelsius = MinTemperature;
				maxTempCelsius = MaxTemperature;
				return;
			}
			if (viewCelsius)
			{
				minTempCelsius = MinTemperature;
				maxTempCelsius = MaxTemperature;
				return;
			}

			// Fahrenheit limits are converted only when valid as judged by IsTempValid; otherwise
			// the -999 sentinel is kept. This path returns -999 even for a null limit, never null.
			minTempCelsius = -999;
			maxTempCelsius = -999;
			if (Utils.TemperatureUtils.IsTempValid(MinTemperatureF))
			{
				minTempCelsius = Utils.TemperatureUtils.ToCelsius(MinTemperatureF ?? -999);
			}
			if (Utils.TemperatureUtils.IsTempValid(MaxTemperatureF))
			{
				maxTempCelsius = Utils.TemperatureUtils.ToCelsius(MaxTemperatureF ?? -999);
			}
		}
	}
}
