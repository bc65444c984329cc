/*
 * Holds download filter settings, clamps them into range and serializes them into a broadcast
 * string; the constructor and BuildBroadcastString both run Validate, so values set through the
 * properties are corrected before use.
 */
using EldeLio.Utils;

namespace EldeLio
{
	public class WaspShipSettings
	{
		public string WaspAddrFilter { get; set; }

		public ushort DownloadMaxDays { get; set; }

		public ushort DownloadMinAgeMins { get; set; }


		public WaspShipSettings()
		{
			SetDefaults();
		}

		public void SetDefaults()
		{
			WaspAddrFilter = "";
			DownloadMaxDays = 5;
			DownloadMinAgeMins = 240;
			Validate();
		}

		public void Validate()
		{
			WaspAddrFilter = StrUtils.Right("000000" + WaspAddrFilter, 6).ToUpper();
			// Keeps DownloadMinAgeMins within 10 to 240, so 5 becomes 10 and 300 becomes 240;
			// DownloadMaxDays is only capped at 107.
			if (DownloadMinAgeMins > 240)
				DownloadMinAgeMins = 240;
			if (DownloadMinAgeMins < 10)
				DownloadMinAgeMins = 10;
			if (DownloadMaxDays > 107)
				DownloadMaxDays = 107;
		}


		public string BuildBroadcastString()
		{
			Validate();

			var sb = new System.Text.StringBuilder();
			sb.Append("A#" + ((byte)5).ToString());
			sb.Append('O');
			sb.Append(WaspAddrFilter);
			sb.Append(StrUtils.CvtIntToHex(DownloadMinAgeMins));
			sb.Append(StrUtils.CvtIntToHex(DownloadMaxDays));
			return sb.ToString();
		}

	}
}
