/*
 * Summarises a container and its sensor points into the display fields of one units list row.
 * CalcDisplayValues resets every field and takes the description and location from Unit. It then
 * folds each point into shared running values: the newest date, the lowest and highest reading, a
 * sum and count, the highest state, and the defrost, acknowledgement and sampling flags. After the
 * loop it derives the mean, the point-count label and the data age.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class UnitsListItemUnit : UnitsListItemBase
    {
        public HBContainer Unit { get; set; }
        public List<SPointListItem> SPoints;

        public DateTime LastTempDate;
        public string DataAge;
        public string Description1;
        public string Description2;
        public string Location;
        public SPointState.ETempState SpState;
        public long SpProfilePKey;
        public float Temperature;
        public bool IsDefrost;
        public bool IsAcked;
        public bool AllSPsAreSampling;

        /// <summary>
        /// Temperature is reset here because the loop adds into it; without the reset, a second
        /// call would add to the previous mean.
        /// </summary>
        public void CalcDisplayValues(bool isCelsius)
        {
            LastTempDate = DateTime.MinValue;
            DataAge = "N/A";
            Description1 = "Unit";
            Description2 = "0 SP";
            Location = "???";
            SpState = SPointState.ETempState.Unknown;
            SpProfilePKey = 0;
            Temperature = 0.0f;
            IsDefrost = false;
            IsAcked = false;
            AllSPsAreSampling = false;

            if (Unit != null)
            {
                Description1 = Unit.Description;
                Location = Unit.DescriptionID;
            }

            // With no points the defaults stand: Description2 reads 0 SP, DataAge stays N/A, and
            // IsAcked and AllSPsAreSampling stay false.
            if (SPoints != null && SPoints.Count > 0)
            {
                // Sentinels that any real reading replaces. If no point has a value, the labels
                // show N/A, as these numbers are outside the valid range.
                float spMin = 9999;
                float spMax = -9999;
                int tempValueCount = 0;
                // Both flags start true and any single point can clear them.
                bool allSPsAreAcked = true;
                AllSPsAreSampling = true;

                // Lets only the first point that reaches the profile step set SpProfilePKey.
                bool bSpProfileIdOk = true;

                foreach (var spItem in SPoints)
                {
                    // An exception from one point, such as a null SPDetails, is caught and ends
                    // only that point's remaining steps; updates made before the throw stay, and
                    // the loop moves on.
                    try
                    {
                        SPDetails spDetails = spItem.SPDetails;

                        // Only the first alert's AckTime is checked; a point with no alerts counts
                        // as not acknowledged.
                        if (spDetails.AlertsList == null || spDetails.AlertsList.Count == 0 || spDetails.AlertsList[0].AckTime == null)
                        {
                            allSPsAreAcked = false;
                        }

                        // LastTempDate starts at MinValue, so any later real date replaces it.
                        if (spItem.SPDetails.SPState.LastTempDate != null &&
                            spItem.SPDetails.SPState.LastTempDate > LastTempDate)
                        {
                            LastTempDate = spItem.SPDetails.SPState.LastTempDate.Value;
                        }

                        if (spItem.SPDetails.SPState.LastTempValue != null)
                        {
                            float sp_alert_value = (float)spItem.SPDetails.SPState.LastTempValue.Value;

                            if (sp_alert_value > spMax)
                            {
                                spMax = sp_alert_value;
                            }

                            if (sp_alert_value < spMin)
                            {
                                spMin = sp_alert_value;
                            }

                            // Sums the values; the mean is taken after the loop over only the points
                            // that have a value. For example, 4 and (none) give 4.
                            Temperature = Temperature + (float)spItem.SPDetails.SPState.LastTempValue.Value;
                            tempValueCount++;
                        }

                        var spState = spItem.SPDetails.GetCurrentTempState();
                        // Keeps the highest ETempState seen, compared by the enum's underlying
                        // values, starting from Unknown.
                        if (spState > SpState)
                        {
                            SpState = spState;
                        }

                        IsDefrost = IsDefrost || (spItem.SPDetails.SPState.LastDefrostState == 2);

                        if (!spDetails.SP.IsUsageTypeSet(EUsageType.Sample))
                        {
                            AllSPsAreSampling = false;
                        }

                        if (bSpProfileIdOk)
                        {
                            SpProfilePKey = spItem.SPDetails.SP.SPointProfilePKey;
                            bSpProfileIdOk = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Divides the sum by the number of points that had readings; with none,
                // Temperature stays 0.0.
                if (tempValueCount > 0)
                {
                    Temperature = Temperature / tempValueCount;
                }
                IsAcked = allSPsAreAcked;

                // For example, readings of 2.5, 4.0 and 6.0 give 3 SP followed by the labels for
                // 2.5 and 6.0 as low and high; a single point shows only 1 SP.
                if (SPoints.Count > 1)
                {
                    Description2 = string.Format("{0} SP, {1} to {2}", SPoints.Count, TemperatureUtils.GetTemperatureLabel((float?)spMin, isCelsius, false)
                        , TemperatureUtils.GetTemperatureLabel((float?)spMax, isCelsius, false));
                }
                else
                {
                    Description2 = string.Format("{0} SP", SPoints.Count);
                }

                // DataAge keeps N/A unless some point supplied a date.
                if (LastTempDate != DateTime.MinValue)
                {
                    DataAge = DateTimeTools.GetDataAgeLabel(LastTempDate, 0);
                }
            }
        }

    }
}
