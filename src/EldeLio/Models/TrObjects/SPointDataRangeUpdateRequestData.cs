using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
	/// <summary>
	/// Both keys and data ranges travel as encoded tokens rather than plain values.
	/// </summary>
	public class SPointDataRangeUpdateRequestData
	{
		public int AdminOrgMasterPKey { get; set; }

		public long AccountContainerPKey { get; set; }

		/// <summary>
		/// Incoming is a list of SecurePasses encoded PKeys.
		/// </summary>
		public string SPointPKeyToken { get; set; }

		/// <summary>
		/// Error location tooltip info: TrackingbApp, SourcePointReader class, SubmitForm()
		/// </summary>
		public string DataRangeToken { get; set; }

	}
}
