/*
 * Holds one master profile with the same threshold, trigger and display fields as SPointProfile,
 * but no account data. DefaultSet keeps an SPointProfileDefaultSet value as a byte, so Celsius is
 * 1 and Farhenheit is 2. A new instance holds 0 there, which matches neither member. Description
 * stores the result of StrUtils.Left with a limit of 30.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileMasters
    {
        public enum SPointProfileDefaultSet
        {
            Celsius=1, Farhenheit=2,                                    
        }

        public long PKey { get; set; }
        public byte DefaultSet { get; set; } //see enum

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
