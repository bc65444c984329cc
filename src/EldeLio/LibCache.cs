using System;

namespace EldeLio
{
	/// <summary>
	/// Shared data between Devica/* and server
	/// </summary>
	public static class LibCache
	{
		static LibCache()
		{
			// No token until a session is set.
			SessionToken = null;
		}

		/// <summary>
		/// Current session token if present
		/// </summary>
		public static Guid? SessionToken { get; set; }
	}
}
