using System;
using System.Collections.Generic;
using System.Linq;

namespace EldeLio.TempProbe
{
	/// <summary>
	/// Calibration for temp probe device
	/// </summary>
	public class TempProbeCalibration
	{
		public const float MaxOffset = 3;

		public int MaxProbes { get; set; }

		/// <summary>
		/// All probes in system
		/// </summary>
		public List<OneProbe> Probes { get; private set;  }


		/// <summary>
		/// C'tor
		/// </summary>
		public TempProbeCalibration()
		{
			MaxProbes = 10;
			Probes = new List<OneProbe>();
		}

		/// <summary>
		/// Adds one probe to calibration database
		/// </summary>
		/// <param name="probeAddress"></param>
		/// <param name="tempOffset"></param>
		public void Add(long probeAddress, float tempOffset)
		{
			var probe = FindProbe(probeAddress);
			if (probe == null)
			{
				// Keeps at most MaxProbes entries by dropping the oldest-added ones first. A
				// lowered MaxProbes trims several at once.
				while (Probes.Count >= MaxProbes)
					Probes.RemoveAt(0);

				probe = new OneProbe
				{
					ProbeAddress = probeAddress,
					TempOffset = tempOffset,
					CalibrationDate = DateTime.UtcNow
				};
				Probes.Add(probe);
			}
			else
			{
				// An existing probe keeps its list position, so recalibration does not protect it
				// from eviction.
				probe.ProbeAddress = probeAddress;
				probe.TempOffset = tempOffset;
				probe.CalibrationDate = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Returns calibration offset of probe, -999 if not calibrated
		/// </summary>
		/// <param name="probeAddress"></param>
		/// <returns></returns>
		public float GetOffset(long probeAddress)
		{
			var probe = FindProbe(probeAddress);
			if (probe != null)
			{
				return probe.TempOffset;
			}
			// The -999 sentinel means not calibrated. Check IsCalibrated rather than using this
			// value as an offset.
			return -999;
		}

		/// <summary>
		/// Returns calibration data for one probe
		/// </summary>
		/// <param name="probeAddress"></param>
		/// <returns></returns>
		public OneProbe FindProbe(long probeAddress)
		{
			OneProbe result = null;
			foreach (var probe in Probes)
			{
				if (probe.ProbeAddress == probeAddress)
				{
					result = probe;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Retuns TRUE if probe is calibrated
		/// </summary>
		/// <param name="probeAddress"></param>
		/// <returns></returns>
		public bool IsCalibrated(long probeAddress)
		{
			return FindProbe(probeAddress) != null;
		}




		/// <summary>
		/// Calibration data for one probe
		/// </summary>
		public class OneProbe
		{
			/// <summary>
			/// probe address of which the calibration data belong
			/// </summary>
			public long ProbeAddress { get; set; }

			/// <summary>
			/// Temp offset from calibration in degC
			/// </summary>
			public float TempOffset { get; set; }

			/// <summary>
			/// Date of calibration
			/// </summary>
			public DateTime CalibrationDate { get; set; }


			/// <summary>
			/// C'tor
			/// </summary>
			public OneProbe()
			{
				ProbeAddress = 0;
				// Defaults to the same -999 "not calibrated" sentinel that GetOffset returns.
				TempOffset = -999;
				CalibrationDate = DateTime.MinValue;
			}
		}
	}
}
