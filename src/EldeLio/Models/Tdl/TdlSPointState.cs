/*
 * Carries one point's identity, custom link and unit, with the last temperature and last pass
 * temperature values and their dates.
 */
using System;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Holder for SPoint latest readings when requested a single device details
    /// </summary>
    public class TdlSPointState
    {
        public long PKey;
        public string SPDesc;
        public long DeviceID;
        public string CustomLink;

        public long UnitPkey;
        public string UnitDesc;

        public float? LastTempValue;
        public DateTime? LastTempDate;
        public float? LastPassTempValue;
        public DateTime? LastPassTempDate;

        /// <summary>
        /// PKey, DeviceID and UnitPkey stay 0, the strings start empty, and the four nullable
        /// reading fields stay null until a value is known.
        /// </summary>
        public TdlSPointState() : base()
        {
            this.SPDesc = string.Empty;
            this.CustomLink = string.Empty;
            this.UnitDesc = string.Empty;
            this.LastTempValue = null;
            this.LastTempDate = null;
            this.LastPassTempValue = null;
            this.LastPassTempDate = null;
        }
    }
}
