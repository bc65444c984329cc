/*
 * Holds the temperature limits, product label, display flags and status colours for one
 * temperature check. The constructor loads defaults first, including units and last probe from the
 * cached settings. It then overwrites the name and limits from the actionable when one is given,
 * and finally sets the probe type from its argument.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.TempProbe;
using Xamarin.Forms;
using EldeLio.AppUtils;

namespace ColdChain
{
	public class ActionableTempParameters
	{
		public float MinTemperature { get; set; }
		public float MaxTemperature { get; set; }
		public long LastUsedProbe { get; set; }

		public ETempProbeType ProbeType { get; set; } = ETempProbeType.SmartKType;

		public string ProductName { get; set; }

		public bool ViewCelsius { get; set; }
		public bool ShowBattery { get; set; }
		public bool ShowPassFail { get; set; }
		public bool AllowManualInput { get; set; }

		public Color ColorTempOk { get; set; }
		public Color ColorTempTooHot { get; set; }
		public Color ColorTempTooCold { get; set; }
		public Color ColorTempUnknown { get; set; }

		public ActionableTempParameters(FsmAdminActionable actionable, ETempProbeType probeType)
		{
			SetDefaults();

			ApplyActionable(actionable);
			// The argument replaces the SmartKType initial value, since neither SetDefaults nor
			// ApplyActionable touches ProbeType.
			ProbeType = probeType;
		}

		public void SetDefaults()
		{
			// Both limits start at -999, the same value used below when a data range lacks a
			// bound.
			MinTemperature = -999f;
			MaxTemperature = -999f;
			ProductName = "Ad hoc measurement";

			ShowBattery = true;
			ShowPassFail = true;
			AllowManualInput = true;

			ColorTempOk = Color.FromHex("4ABD82");
			ColorTempTooHot = Color.FromHex("c7513d");
			ColorTempTooCold = Color.FromHex("3e6eff");
			ColorTempUnknown = Color.FromHex("adadad");

			// Units and last probe are copied once from the current settings, so later settings
			// changes do not reach an existing instance.
			ViewCelsius = AppCache.Settings.UseCelsius;
			LastUsedProbe = AppCache.Settings.LastUsedProbe;
		}

		public void ApplyActionable(FsmAdminActionable actionable)
		{
			// A null actionable leaves every default in place, so the constructor accepts null.
			if (actionable == null)
			{
				return;
			}

			ProductName = actionable.DescriptionText;

			// A data range found by the actionable's key wins over the actionable's own limits;
			// only when no range is found are MinValue and MaxValue cast to float and used.
			var range = AppCache.FindDataRange(actionable.AdminDataRangePKey);
			if (range != null)
			{
				// Each bound falls back to -999 separately, so a range with only a max gives Min
				// -999 and the real Max.
				MinTemperature = range.MinValue ?? -999f;
				MaxTemperature = range.MaxValue ?? -999f;
			}
			else
			{
				MinTemperature = (float)actionable.MinValue;
				MaxTemperature = (float)actionable.MaxValue;
			}
		}
	}
}
