namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Org master record; features start empty so no feature is enabled until set.
    /// </summary>
    public class AdminOrgMaster
    {
        public AdminOrgMaster()
        {
            OrgMasterFeatures = EOrgMasterFeatures.Empty;
        }
        public int AdminOrgMasterPkey { get; set; }
        public long AdminMasterContainerPkey { get; set; }
        public string OrgName { get; set; }
        /// <summary>
        /// The TrSettings object, serialized to JSON and kept as a string.
        /// </summary>
        public string OrgTrSettings { get; set; } // The JSON-serializable Tr Settings object, as a string
        public EOrgMasterFeatures OrgMasterFeatures { get; set; }//This will be a bitmap enumeration of values

        public class TrSettings
        {
            public float? MaxTempLockDiff { get; set; }
        }

        /// <summary>
        /// True when the bits of features are set in OrgMasterFeatures.
        /// </summary>
        public bool HasOrgMasterFeature(EOrgMasterFeatures features)
        {
            return EldeLio.Utils.NumUtils.IsBitValueSet((ulong)OrgMasterFeatures, (ulong)features);
        }
    }
}
