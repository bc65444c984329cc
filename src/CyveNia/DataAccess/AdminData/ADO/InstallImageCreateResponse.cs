using System.Linq;
using EldeLio.Models.AdminObjects;

namespace CyveNia.DataAccess.AdminData.ADO
{
	/// <summary>
	/// Data class returned to client from request to add an install image
	/// </summary>
	public class InstallImageCreateResponse
	{
		/// <summary>
		/// Outcome of the create request; InstallImage is the image it refers to.
		/// </summary>
		public CreateObjectResult Result { get; set; }

		public InstallImage InstallImage { get; set; }
	}
}
