/*
 * Builds 24-hour audit grids for up to six set points or units. Each grid starts with a "(Temp
 * Range)" header row, followed by one row per hour 0–23 with the temperature of each column. The
 * two set-point builders turn a set point's admin data range or temperature profile into range
 * text for the header. They also grade each hourly reading as Low, High or OK and join those
 * grades into the row's Status. The unit builder copies range text and grades that the unit audit
 * points already carry. Every AuditHours list read here must have at least 24 entries, since each
 * hour indexes it directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.GridObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;

namespace EldeLio.RptBuilders
{
    public class HourlyAuditBuilder
    {
        /// <summary>
        /// Grades a reading against a profile, returning "" when the reading or profile is null.
        /// The warning band is checked on both sides first; the narrower normal band only counts
        /// when usenormal is true. Example: warning 0 to 10, normal 2 to 8, temp 1 gives "Low" with
        /// usenormal and "OK" without; temp 11 gives "High" either way.
        /// </summary>
        public static string GetTempStatus(decimal? temp, SPointProfile prof, bool usenormal)
        {
            if ((temp == null) || (prof == null))
            {
                return "";
            }
            // Bounds are inclusive: a reading equal to a bound passes that test, so temp 10
            // against a warning top of 10 is not High.
            if (temp < prof.TempWarningFrom)
            {
                return "Low";
            }
            if (temp < prof.TempNormalFrom && usenormal)
            {
                return "Low";
            }
            if (temp > prof.TempWarningTo)
            {
                return "High";
            }
            if (temp > prof.TempNormalTo && usenormal)
            {
                return "High";
            }
            return "OK";
        }

        /// <summary>
        /// Grades a reading, preferring a data range over the profile. When dataRange is non-null,
        /// the profile and usenormal are ignored and only the range's own bounds apply. With no
        /// data range, it behaves exactly like the profile-only overload.
        /// </summary>
        public static string GetTempStatus(decimal? temp, DataRange dataRange, SPointProfile prof, bool usenormal)
        {
            if (dataRange != null)
            {
                // With a data range a null reading yields "" even if prof is null, because the
                // profile is never examined on this branch.
                if (temp == null)
                {
                    return "";
                }
                // A missing MinValue or MaxValue leaves that side unbounded. Example: MinValue
                // null, MaxValue 5, temp 7 gives "High", while temp -40 gives "OK".
                if (dataRange.MinValue.HasValue)
                {
                    // The range bound is converted to decimal before being compared with the
                    // stored reading.
                    if (temp < (decimal) dataRange.MinValue.Value)
                    {
                        return "Low";
                    }
                }
                if (dataRange.MaxValue.HasValue)
                {
                    if (temp > (decimal) dataRange.MaxValue.Value)
                    {
                        return "High";
                    }
                }
                
            }
            else
            {
                if ((temp == null) || (prof == null))
                {
                    return "";
                }
                if (temp < prof.TempWarningFrom)
                {
                    return "Low";
                }
                if (temp < prof.TempNormalFrom && usenormal)
                {
                    return "Low";
                }
                if (temp > prof.TempWarningTo)
                {
                    return "High";
                }
                if (temp > prof.TempNormalTo && usenormal)
                {
                    return "High";
                }
            }
            
            // Reached when no bound was crossed, including a data range with neither bound set.
            return "OK";
        }

        /// <summary>
        /// Formats a profile band as "{from}{label} to {to}{label}": the normal band when usenormal
        /// is true, otherwise the warning band. prof must not be null, since its fields are read
        /// without a check.
        /// </summary>
        public static string ProfileDescription(bool iscelsius, bool usenormal, SPointProfile prof)
        {
            decimal tmpFrom;
            decimal tmpTo;
            if (usenormal)
            {
                // Each bound is converted to the display unit and then rounded to a whole number.
                // Math.Round on decimal with no mode rounds halves to even, so 2.5 shows as 2 and
                // 3.5 as 4.
                tmpFrom = Math.Round(TemperatureUtils.GetTemperatureInUnits(prof.TempNormalFrom, iscelsius, true), 0);
                tmpTo = Math.Round(TemperatureUtils.GetTemperatureInUnits(prof.TempNormalTo, iscelsius, true), 0);
            }
            else
            {
                tmpFrom = Math.Round(TemperatureUtils.GetTemperatureInUnits(prof.TempWarningFrom, iscelsius, true), 0);
                tmpTo = Math.Round(TemperatureUtils.GetTemperatureInUnits(prof.TempWarningTo, iscelsius, true), 0);
            }
            // The same unit label follows both numbers; GetUnitsLabel decides its text from
            // iscelsius.
            var tempLabel = TemperatureUtils.GetUnitsLabel(iscelsius);
            return string.Format("{0}{1} {2} {3}{4}", tmpFrom, tempLabel, "to", tmpTo, tempLabel);
        }

        /// <summary>
        /// Formats a temperature range, taking the data range when one is given and otherwise the
        /// profile. With a data range, prof is never read and may be null. With no data range, prof
        /// must be non-null.
        /// </summary>
        public static string ProfileDescription(bool iscelsius, bool usenormal, DataRange dataRange, SPointProfile prof)
        {
            decimal tmpFrom;
            decimal tmpTo;
            decimal tmpWarFrom;
            decimal tmpWarTo;
            if (dataRange != null)
            {
                // A missing range bound is filled with -999 or 999 so the text always has two
                // numbers. These fillers then go through the same unit conversion and rounding as
                // real bounds.
                tmpFrom = (decimal) (dataRange.MinValue.HasValue ? dataRange.MinValue : -999).Value;
                tmpTo =
                    (decimal) (dataRange.MaxValue.HasValue ? dataRange.MaxValue : 999).Value;
                // A data range has only one band, so the warning bounds copy it and usenormal
                // makes no difference to the text on this path.
                tmpWarFrom = tmpFrom;
                tmpWarTo = tmpTo;
            }
            else
            {
                tmpFrom = prof.TempNormalFrom;
                tmpTo = prof.TempNormalTo;
                tmpWarFrom = prof.TempWarningFrom;
                tmpWarTo = prof.TempWarningTo;
            }

            // Only here is the band chosen. Normal bounds are used when usenormal is set,
            // otherwise warning bounds, and either pair is then converted and rounded like the
            // profile-only overload.
            if (usenormal)
            {
                tmpFrom = Math.Round(TemperatureUtils.GetTemperatureInUnits(tmpFrom, iscelsius, true), 0);
                tmpTo = Math.Round(TemperatureUtils.GetTemperatureInUnits(tmpTo, iscelsius, true), 0);
            }
            else
            {
                tmpFrom = Math.Round(TemperatureUtils.GetTemperatureInUnits(tmpWarFrom, iscelsius, true), 0);
                tmpTo = Math.Round(TemperatureUtils.GetTemperatureInUnits(tmpWarTo, iscelsius, true), 0);
            }
            var tempLabel = TemperatureUtils.GetUnitsLabel(iscelsius);
            return string.Format("{0}{1} {2} {3}{4}", tmpFrom, tempLabel, "to", tmpTo, tempLabel);
        }

        /// <summary>
        /// Builds the set-point grid, using a point's admin data range instead of its profile where
        /// one is set. Only the first six audit points are shown, one per column SP1–SP6. Each
        /// audit point must have an entry in filteredSpoints whose SP.Pkey matches, or the Find
        /// calls below return null and the dereference throws.
        /// </summary>
        public static List<SPAudit24HourGridItem> CreateSPAuditGridObjectListDataRanges(
            List<SPTempHourlyAuditPoint> auditPoints, bool iscelsius, bool usenormaltemps,
            List<SPointListItem> filteredSpoints, List<SPointProfile> sproflist)
        {
            // Cache of the profile for each column, filled during hour 0 so that LookupSPProfs[j]
            // belongs to auditPoints[j]. An entry may be null when no profile in sproflist has the
            // point's SPointProfilePKey.
            List<SPointProfile> LookupSPProfs = new List<SPointProfile>();


            var ret = new List<SPAudit24HourGridItem>();
            var ahr = new SPAudit24HourGridItem();
            ahr.Time = "(Temp Range)";
            // The Count test inside the predicate stops the index from running past the list. With
            // fewer points every predicate is false, FirstOrDefault returns null, and the header
            // cell becomes "". The header matches on SPDetails.SPointPkey, while the hourly loop
            // matches on SPDetails.SP.Pkey.
            ahr.SP1 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 0 && a.SPDetails.SPointPkey == auditPoints[0].SPointPkey));
            ahr.SP2 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 1 && a.SPDetails.SPointPkey == auditPoints[1].SPointPkey));
            ahr.SP3 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 2 && a.SPDetails.SPointPkey == auditPoints[2].SPointPkey));
            ahr.SP4 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 3 && a.SPDetails.SPointPkey == auditPoints[3].SPointPkey));
            ahr.SP5 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 4 && a.SPDetails.SPointPkey == auditPoints[4].SPointPkey));
            ahr.SP6 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(
                    a => auditPoints.Count > 5 && a.SPDetails.SPointPkey == auditPoints[5].SPointPkey));
            ret.Add(ahr);

            // A byte counter is enough for hours 0 to 23; each pass builds one grid row.
            for (byte i = 0; i < 24; i++)
            {
                var newrow = new SPAudit24HourGridItem();
                newrow.Time = StrUtils.ConvertHourToStringFormat(i);
                if (auditPoints.Count > 0)
                {
                    // The converted reading gets a "d" suffix when the point was defrosting that
                    // hour. string.Format here just returns "d" or "".
                    newrow.SP1 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[0].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[0].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    // A zero AlertPkey means no alert for that hour, so it is shown as a blank
                    // cell rather than "0".
                    newrow.AlertID1 = auditPoints[0].AuditHours[i].AlertPkey.ToString(
                        CultureInfo.InvariantCulture);
                    if (newrow.AlertID1 == "0")
                    {
                        newrow.AlertID1 = "";
                    }
                }
                if (auditPoints.Count > 1)
                {
                    newrow.SP2 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[1].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[1].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID2 = auditPoints[1].AuditHours[i].AlertPkey.ToString(
                        CultureInfo.InvariantCulture);
                    if (newrow.AlertID2 == "0")
                    {
                        newrow.AlertID2 = "";
                    }
                }
                if (auditPoints.Count > 2)
                {
                    newrow.SP3 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[2].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[2].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID3 = auditPoints[2].AuditHours[i].AlertPkey.ToString(
                        CultureInfo.InvariantCulture);
                    if (newrow.AlertID3 == "0")
                    {
                        newrow.AlertID3 = "";
                    }
                }
                if (auditPoints.Count > 3)
                {
                    newrow.SP4 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[3].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[3].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID4 = auditPoints[3].AuditHours[i].AlertPkey.ToString(
                        CultureInfo.InvariantCulture);
                    if (newrow.AlertID4 == "0")
                    {
                        newrow.AlertID4 = "";
                    }
                }
                if (auditPoints.Count > 4)
                {
                    newrow.SP5 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[4].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[4].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID5 = auditPoints[4].AuditHours[i].AlertPkey.ToString(
                        CultureInfo.InvariantCulture);
                    if (newrow.AlertID5 == "0")
                    {
                        newrow.AlertID5 = "";
                    }
                }
                if (auditPoints.Count > 5)
                {
                    newrow.SP6 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[5].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[5].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID6 = auditPoints[5].AuditHours[i].AlertPkey.ToString(
                        CultureInfo.InvariantCulture);
                    if (newrow.AlertID6 == "0")
                    {
                        newrow.AlertID6 = "";
                    }
                }
                // Builds Status from one grade per populated column, joined with commas in column
                // order. Example: three points reading OK, Low and OK give "OK,Low,OK" before
                // summarising.
                for (byte j = 0; j < 6; j++)
                {
                    if (auditPoints.Count > j)
                    {
                        // The cache grows by one only on the first hour. Because j rises from 0,
                        // the new entry always lands at index j. On later hours the count already
                        // exceeds j, so no lookup repeats.
                        if (LookupSPProfs.Count < j + 1)
                        {
                            var profpkey =
                                filteredSpoints.Find(a => a.SPDetails.SP.Pkey == auditPoints[j].SPointPkey)
                                    .SPDetails.SP.SPointProfilePKey;
                            LookupSPProfs.Add(sproflist.FirstOrDefault(a => a.PKey == profpkey));
                        }
                        var spDetail = filteredSpoints.Find(a => a.SPDetails.SP.Pkey == auditPoints[j].SPointPkey).SPDetails.SP;
                        // A data range counts only when AdminDataRangePKey is set and positive,
                        // the same rule the header helper uses. This keeps the header text and the
                        // hourly grades on the same source.
                        var spDataRange = spDetail.AdminDataRangePKey != null && spDetail.AdminDataRangePKey > 0 ? spDetail.DataRange : null;
                        if (string.IsNullOrEmpty(newrow.Status))
                        {
                            // With no data range and no matching profile, GetTempStatus returns
                            // "", so a column can add an empty token, as in "OK,,High".
                            newrow.Status = GetTempStatus(auditPoints[j].AuditHours[i].Temp, spDataRange, LookupSPProfs[j], usenormaltemps);
                        }
                        else
                        {
                            newrow.Status = newrow.Status + "," + GetTempStatus(auditPoints[j].AuditHours[i].Temp, spDataRange, LookupSPProfs[j], usenormaltemps);
                        }
                    }
                }
                // The comma-joined grades go through UniqueTokensSummary before storage. With no
                // audit points, Status is still unset when it is passed.
                newrow.Status = StrUtils.UniqueTokensSummary(newrow.Status, false);
                ret.Add(newrow);
            }

            return ret;
        }

        /// <summary>
        /// Builds the same set-point grid, but grades hourly readings against profiles only. The
        /// header still comes from the data-range-aware helper, so a point with an admin data range
        /// shows that range in the header. Its hourly Status, however, is judged against its
        /// profile bands.
        /// </summary>
        public static List<SPAudit24HourGridItem> CreateSPAuditGridObjectList(List<SPTempHourlyAuditPoint> auditPoints, bool iscelsius, bool usenormaltemps,
                                                                               List<SPointListItem> filteredSpoints, List<SPointProfile> sproflist)
        {
            // Per-column profile cache, filled during hour 0 exactly as in the data-range builder.
            // Index j matches auditPoints[j], and an entry may be null.
            List<SPointProfile> LookupSPProfs = new List<SPointProfile>();

            var ret = new List<SPAudit24HourGridItem>();
            var ahr = new SPAudit24HourGridItem();
            ahr.Time = "(Temp Range)";
            ahr.SP1 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 0 && a.SPDetails.SPointPkey == auditPoints[0].SPointPkey));
            ahr.SP2 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 1 && a.SPDetails.SPointPkey == auditPoints[1].SPointPkey));
            ahr.SP3 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 2 && a.SPDetails.SPointPkey == auditPoints[2].SPointPkey));
            ahr.SP4 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 3 && a.SPDetails.SPointPkey == auditPoints[3].SPointPkey));
            ahr.SP5 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(a => auditPoints.Count > 4 && a.SPDetails.SPointPkey == auditPoints[4].SPointPkey));
            ahr.SP6 = GetSPHourlyProfileDescriptionDataRange(sproflist, iscelsius, usenormaltemps,
                filteredSpoints.FirstOrDefault(
                    a => auditPoints.Count > 5 && a.SPDetails.SPointPkey == auditPoints[5].SPointPkey));
            ret.Add(ahr);

            for (byte i = 0; i < 24; i++)
            {
                var newrow = new SPAudit24HourGridItem();
                newrow.Time = StrUtils.ConvertHourToStringFormat(i);
                if (auditPoints.Count > 0)
                {
                    // The cell is the converted reading plus "d" when defrosting. A zero alert key
                    // below is blanked.
                    newrow.SP1 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[0].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[0].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID1 = auditPoints[0].AuditHours[i].AlertPkey.ToString(CultureInfo.InvariantCulture);
                    if (newrow.AlertID1 == "0")
                    {
                        newrow.AlertID1 = "";
                    }
                }
                if (auditPoints.Count > 1)
                {
                    newrow.SP2 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[1].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[1].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID2 = auditPoints[1].AuditHours[i].AlertPkey.ToString(CultureInfo.InvariantCulture);
                    if (newrow.AlertID2 == "0")
                    {
                        newrow.AlertID2 = "";
                    }
                }
                if (auditPoints.Count > 2)
                {
                    newrow.SP3 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[2].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[2].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID3 = auditPoints[2].AuditHours[i].AlertPkey.ToString(CultureInfo.InvariantCulture);
                    if (newrow.AlertID3 == "0")
                    {
                        newrow.AlertID3 = "";
                    }
                }
                if (auditPoints.Count > 3)
                {
                    newrow.SP4 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[3].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[3].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID4 = auditPoints[3].AuditHours[i].AlertPkey.ToString(CultureInfo.InvariantCulture);
                    if (newrow.AlertID4 == "0")
                    {
                        newrow.AlertID4 = "";
                    }
                }
                if (auditPoints.Count > 4)
                {
                    newrow.SP5 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[4].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[4].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID5 = auditPoints[4].AuditHours[i].AlertPkey.ToString(CultureInfo.InvariantCulture);
                    if (newrow.AlertID5 == "0")
                    {
                        newrow.AlertID5 = "";
                    }
                }
                if (auditPoints.Count > 5)
                {
                    newrow.SP6 = TemperatureUtils.GetTemperatureInUnitsNullable(auditPoints[5].AuditHours[i].Temp, iscelsius, true).ToString() +
                                 string.Format(auditPoints[5].AuditHours[i].Defrost == SPointState.EDefrostState.Defrosting ? "d" : "");
                    newrow.AlertID6 = auditPoints[5].AuditHours[i].AlertPkey.ToString(CultureInfo.InvariantCulture);
                    if (newrow.AlertID6 == "0")
                    {
                        newrow.AlertID6 = "";
                    }
                }
                // Grades each populated column against its cached profile and joins the grades
                // with commas. A null profile or null reading contributes an empty token.
                for (byte j = 0; j < 6; j++)
                {
                    if (auditPoints.Count > j)
                    {
                        // The lookup happens once per column. It needs a matching entry in
                        // filteredSpoints, or Find returns null and the dereference throws.
                        if (LookupSPProfs.Count < j + 1)
                        {
                            var profpkey =
                                filteredSpoints.Find(a => a.SPDetails.SP.Pkey == auditPoints[j].SPointPkey)
                                    .SPDetails.SP.SPointProfilePKey;
                            LookupSPProfs.Add(sproflist.FirstOrDefault(a => a.PKey == profpkey));
                        }
                        if (string.IsNullOrEmpty(newrow.Status))
                        {
                            newrow.Status = GetTempStatus(auditPoints[j].AuditHours[i].Temp, LookupSPProfs[j], usenormaltemps);
                        }
                        else
                        {
                            newrow.Status = newrow.Status + "," + GetTempStatus(auditPoints[j].AuditHours[i].Temp, LookupSPProfs[j], usenormaltemps);
                        }
                    }
                }
                // Collapses the joined grades with UniqueTokensSummary before the row is stored.
                newrow.Status = StrUtils.UniqueTokensSummary(newrow.Status, false);
                ret.Add(newrow);
            }

            return ret;

        }


        /// <summary>
        /// Gives the header text from a point's profile alone and ignores any data range. It
        /// returns "" when the item is null or when no profile in sproflist has a matching PKey.
        /// </summary>
        private static string GetSPHourlyProfileDescription(List<SPointProfile> sproflist, bool iscelsius, bool usenormal,
                                                            SPointListItem sPointListItem)
        {

            var ret="";
            if (sPointListItem != null)
            {
                var profpkey = sPointListItem.SPDetails.SP.SPointProfilePKey;
                    var sp = sproflist.FirstOrDefault(a => a.PKey == profpkey);
                    if (sp != null)
                    {
                        ret = ProfileDescription(iscelsius, usenormal, sp);
                    }
            }
            return ret;

           }


        /// <summary>
        /// Gives the header text for one column. A positive AdminDataRangePKey selects the point's
        /// DataRange; otherwise the profile with a matching PKey is used. It returns "" for a null
        /// item or an unmatched profile, which is the usual case for header columns with no audit
        /// point.
        /// </summary>
        private static string GetSPHourlyProfileDescriptionDataRange(List<SPointProfile> sproflist, bool iscelsius, bool usenormal, SPointListItem sPointListItem)
        {
            var ret = "";
            if (sPointListItem != null)
            {
                if (sPointListItem.SPDetails.SP.AdminDataRangePKey != null && sPointListItem.SPDetails.SP.AdminDataRangePKey > 0)
                {
                    // Passing null for the profile is allowed, because ProfileDescription never
                    // reads prof when a data range is supplied.
                    ret = ProfileDescription(iscelsius, usenormal, sPointListItem.SPDetails.SP.DataRange, null);
                }
                else
                {
                    var profpkey = sPointListItem.SPDetails.SP.SPointProfilePKey;
                    var sp = sproflist.FirstOrDefault(a => a.PKey == profpkey);
                    if (sp != null)
                    {
                        // Passing a null data range makes ProfileDescription read the profile's
                        // normal or warning band, depending on usenormal.
                        ret = ProfileDescription(iscelsius, usenormal, null, sp);
                    }
                }
                   
            }
            return ret;
        }


        /// <summary>
        /// Builds the unit grid for up to six unit audit points, columns U1–U6. Range text and
        /// per-hour grades are taken as stored on each point rather than computed here, and only
        /// the average temperatures are converted. Hourly grades are joined with commas and then
        /// summarised, like the set-point grids.
        /// </summary>
        public static List<UnitAudit24HourGridItem> CreateUnitAuditGridObjectList(List<UnitAvgTempHourlyAuditPoint> unitpoints,
                                                                                  List<HBContainer> units, bool iscelsius)
        {
            var ret = new List<UnitAudit24HourGridItem>();
            var ahr = new UnitAudit24HourGridItem();
            ahr.Time = "(Temp Range)";
            // Each header cell is filled only when that many unit points exist; the rest stay
            // unset.
            if (unitpoints.Count > 0)
            {
                ahr.U1 = unitpoints[0].ProfileDescription;
            }
            if (unitpoints.Count > 1)
            {
                ahr.U2 = unitpoints[1].ProfileDescription;
            }
            if (unitpoints.Count > 2)
            {
                ahr.U3 = unitpoints[2].ProfileDescription;
            }
            if (unitpoints.Count > 3)
            {
                ahr.U4 = unitpoints[3].ProfileDescription;
            }
            if (unitpoints.Count > 4)
            {
                ahr.U5 = unitpoints[4].ProfileDescription;
            }
            if (unitpoints.Count > 5)
            {
                ahr.U6 = unitpoints[5].ProfileDescription;
            }
            ret.Add(ahr);

            for (byte i = 0; i < 24; i++)
            {
                var newrow = new UnitAudit24HourGridItem();
                newrow.Time = StrUtils.ConvertHourToStringFormat(i);    
                if (unitpoints.Count > 0)
                {
                    // Shows the hour's average temperature converted to the display unit, with no
                    // defrost marker or alert column.
                    newrow.U1 = TemperatureUtils.GetTemperatureInUnitsNullable(unitpoints[0].AuditHours[i].AvgTemp, iscelsius, true).ToString();
                }
                if (unitpoints.Count > 1)
                {
                    newrow.U2 = TemperatureUtils.GetTemperatureInUnitsNullable(unitpoints[1].AuditHours[i].AvgTemp, iscelsius, true).ToString();
                }
                if (unitpoints.Count > 2)
                {
                    newrow.U3 = TemperatureUtils.GetTemperatureInUnitsNullable(unitpoints[2].AuditHours[i].AvgTemp, iscelsius, true).ToString();
                }
                if (unitpoints.Count > 3)
                {
                    newrow.U4 = TemperatureUtils.GetTemperatureInUnitsNullable(unitpoints[3].AuditHours[i].AvgTemp, iscelsius, true).ToString();
                }
                if (unitpoints.Count > 4)
                {
                    newrow.U5 = TemperatureUtils.GetTemperatureInUnitsNullable(unitpoints[4].AuditHours[i].AvgTemp, iscelsius, true).ToString();
                }
                if (unitpoints.Count > 5)
                {
                    newrow.U6 = TemperatureUtils.GetTemperatureInUnitsNullable(unitpoints[5].AuditHours[i].AvgTemp, iscelsius, true).ToString();
                }
                // Joins each populated column's ResultDescription for the hour with commas.
                // Example: "OK" and "High" give "OK,High" before UniqueTokensSummary.
                for (byte j = 0; j < 6; j++)
                {
                    if (unitpoints.Count > j)
                    {
                        if (string.IsNullOrEmpty(newrow.Status))
                        {
                            newrow.Status = unitpoints[j].AuditHours[i].ResultDescription;
                        }
                        else
                        {
                            newrow.Status = newrow.Status + "," + unitpoints[j].AuditHours[i].ResultDescription;
                        }
                    }
                }
                newrow.Status = StrUtils.UniqueTokensSummary(newrow.Status, false);
                ret.Add(newrow);
            }

            return ret;
        }
    }
}
