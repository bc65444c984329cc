namespace EldeLio
{
	/// <summary>
	/// Additional debug data passed from mobile SW while talking to TDL functions
	/// </summary>
	public class TdlPiggybackedHcData
	{
		public const string PLATFORM_OTHER = "Other";
		public const string PLATFORM_ANDROID = "Android";
		public const string PLATFORM_IOS = "iOS";

		/// <summary>
		/// Platform name, one of constants
		/// </summary>
		public string Platform { get; set; }

		/// <summary>
		/// SW code version
		/// </summary>
		public string CodeVersion { get; set; }

		/// <summary>
		/// Last used probe ID
		/// </summary>
		public long LastProbeId { get; set; }

		/// <summary>
		/// Last probe battery level as percentage
		/// </summary>
		public int LastProbeBatteryLevel { get; set; }

		public TdlPiggybackedHcData()
		{
			// Defaults to Android even though an iOS constant exists, so callers on other
			// platforms must set Platform.
			Platform = PLATFORM_ANDROID;
		}
	}
}
