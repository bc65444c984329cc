/*
 * Names sensor points in SPointPkeyList, a ProfilePkey and a RequestType; as an enum field,
 * RequestType reads Unknown (0) until set.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class SPointsUpdateRequestData
    {
        public enum SPointsUpdateRequestType
        {
            Unknown = 0x00,
            UpdateProfiles = 0x01,
            UpdateProfilesClearOverides = 0x02,
        }
    	public List<long> SPointPkeyList { get; set; }
		public long ProfilePkey { get; set; }
        public SPointsUpdateRequestType RequestType { get; set; }
    }
}
