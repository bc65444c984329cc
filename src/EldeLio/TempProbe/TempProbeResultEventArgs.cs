using System;
using System.Linq;
using SampleTempType = EldeLio.Models.RptObjects.SPSampleTemperature.ESampleSourceType;

namespace EldeLio.TempProbe
{
	/// <summary>
	/// Event args from temp probe page
	/// </summary>
	public class TempProbeResultEventArgs : EventArgs
	{
		/// <summary>
		/// How was the measured temperature handled
		/// </summary>
		public enum EProbeResult
		{
			Accepted,
			Cancelled,
			Empty,
		}

		/// <summary>
		/// Was result accepted?
		/// </summary>
		public EProbeResult Accepted { get; set; }

		/// <summary>
		/// Probe temperature - only valid if Accepted is true!
		/// </summary>
		public float Temperature { get; set;  }

		/// <summary>
		/// Source of temperature
		/// </summary>
		public SampleTempType SampleSourceType { get; set;  }

		/// <summary>
		/// Probe address - only valid if Accepted is true!
		/// </summary>
		public long ProbeAddress { get; set;  }

		/// <summary>
		/// Battery percent 0-99 - only valid if Accepted is true!
		/// </summary>
		public int BatteryLevel { get; set; }

		/// <summary>
		/// TRUE if view is in celsius
		/// </summary>
		public bool ViewCelsius { get; set; }



		/// <summary>
		/// Temperature, probe address and battery are stored as given for every result, but are
		/// meaningful only when the result is Accepted.
		/// </summary>
		public TempProbeResultEventArgs(EProbeResult accepted, float temperature, SampleTempType sampleSourceType, long probeAddress, int batteryLevel, bool viewCelsius)
		{
			Accepted = accepted;
			Temperature = temperature;
			SampleSourceType = sampleSourceType;
			ProbeAddress = probeAddress;
			BatteryLevel = batteryLevel;
			ViewCelsius = viewCelsius;
		}
	}
}
