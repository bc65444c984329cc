/*
 * Request to create or update a unit's integration. It carries org, account and unit keys, a
 * description, an integration status, a custom link, and a flag for whether the organization has
 * the transport integration feature.
 */
using EldeLio.Models.IntObjects;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
	#region Create Update

	public class UnitIntegrationCreateUpdateRequest	
	{
		public int AdminOrgMasterPKey { get; set; }
        public long AccountContainerPKey { get; set; }
		public long UnitContainerPKey { get; set; }
		public string Description { get; set; }
		public EIntegrationStatus IntegrationStatus { get; set; }
		public string CustomLink { get; set; }
		public bool HasOrgFeatureTransportIntegration { get; set; }
    }

	#endregion Create Update
}
