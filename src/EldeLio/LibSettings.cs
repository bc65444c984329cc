using EldeLio.Utils;
using EldeLio.Models.AdminObjects;
using System.Security.Cryptography.X509Certificates;

namespace EldeLio
{
	/// <summary>
	/// Shared settings between Device/* and server
	/// </summary>
	public static class LibSettings
	{
		static LibSettings()
		{
			// Defaults apply until overwritten: a 30 second request timeout and 120 minute
			// sessions.
			HttpTimeoutSec = 30;
			SessionExpirationMins = 120;
		}

		/// <summary>
		/// Cell network request timeout
		/// </summary>
		public static int HttpTimeoutSec { get; set; }

		/// <summary>
		/// Session expiration in minutes
		/// </summary>
		public static int SessionExpirationMins { get; set; }
	}
}
