/*
 * Turns one sensor point list item into the display fields of a units list row. CalcDisplayValues
 * first resets every field to a placeholder default, then, when SPointItem is set, overwrites them
 * from its SPDetails, SP and SPState.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System;

namespace EldeLio.Models.RptObjects
{
    public class UnitsListItemSPoint : UnitsListItemBase
    {
        public SPointListItem SPointItem { get; set; }

        public DateTime LastTempDate;
        public string DataAge;
        public string Description;
        public string Location;
        public SPointState.ETempState SpState;
        public long SpProfilePKey;
        public float Temperature;
        public bool IsDefrost;

        /// <summary>
        /// Each call starts again from the defaults, so repeated calls don't carry values over;
        /// when SPointItem is set, SPDetails, SP and SPState must be non-null.
        /// </summary>
        public void CalcDisplayValues(bool isCelsius)
        {
            LastTempDate = DateTime.MinValue;
            DataAge = "N/A";
            Description = "Sensor Point";
            Location = "???";
            SpState = SPointState.ETempState.Unknown;
            SpProfilePKey = 0;
            Temperature = 0.0f;
            IsDefrost = false;

            if (SPointItem != null)
            {
                SPDetails spDetails = SPointItem.SPDetails;
                SPoint sp = spDetails.SP;
                SPointState spState = spDetails.SPState;

                // An item with no last date gets MinValue and an empty DataAge, unlike the N/A
                // shown when no item is set.
                LastTempDate = spState.LastTempDate ?? DateTime.MinValue;

                if (spState.LastTempDate != null)
                {
                    DataAge = DateTimeTools.GetDataAgeLabel(spState.LastTempDate, 0);
                }
                else
                {
                    DataAge = string.Empty;
                }

                Description = sp.Description;
                Location = "SP " + sp.DescriptionID;
                SpState = spDetails.GetCurrentTempState();
                SpProfilePKey = sp.SPointProfilePKey;

                // With no last value, Temperature keeps its 0.0 default.
                if (spState.LastTempValue != null)
                {
                    Temperature = (float)spState.LastTempValue.Value;
                }

                // Only a LastDefrostState of exactly 2 sets IsDefrost; any other value leaves it
                // false.
                IsDefrost = (spDetails.SPState.LastDefrostState == 2);
            }
        }

    }
}
