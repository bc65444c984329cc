/*
 * Holds one sensor point profile: temperature bounds, trigger settings and display data, plus
 * fields read from its profile master. The bounds here are decimal, while SPoint keeps
 * TempNormalFrom through TempWarningTo as float. Copying values between the two therefore needs an
 * explicit conversion. Description stores the result of StrUtils.Left with a limit of 30.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointProfile
    {
        /// <summary>
        /// sensor point pkey
        /// </summary>
        public long PKey { get; set; }
        public long ProfileMasterPKey { get; set; }

        //these properties from profile master are included in read query
        public long AccountID { get; set; } 
        public byte DisplayOrder { get; set; }
        public bool Selectable { get; set; }

        private string _description { get; set; }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = StrUtils.Left(value, 30);
            }
        }

        public short ImageLink { get; set; }

        public decimal TempNormalFrom { get; set; }
        public decimal TempNormalTo { get; set; }
        public decimal TempWarningFrom { get; set; }
        public decimal TempWarningTo { get; set; }
        public int TriggerMinutes { get; set; }
        public int TriggerDataPoints { get; set; }
        public decimal TempStandard { get; set; }
        public bool AllowTempStandardChange { get; set; }
    }
}
