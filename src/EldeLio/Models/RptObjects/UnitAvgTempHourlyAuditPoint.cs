/*
 * Averages several sensor points' hourly temperature audits into one 24-hour profile for a
 * container. Each constructor stores the container key, asks HourlyAuditBuilder for a profile
 * description, then fills AuditHours at once through the matching CalculateAverages overload. The
 * overloads differ only in whether a DataRange is passed on to the status lookup.
 * UnitAvgTempAuditHour holds each hour's count, sum, mean and status text, and an hour with no
 * readings keeps a null mean and description.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.RptBuilders;
using EldeLio.Utils;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class UnitAvgTempHourlyAuditPoint
    {
        public long ContainerPkey { get; set; }
        public UnitAvgTempAuditHour[] AuditHours { get; set; }
        public string ProfileDescription { get; set; }

        /// <summary>
        /// Builds the averages against the profile alone; spAuditPoints must be non-null, and each
        /// entry needs at least 24 AuditHours or the hourly indexing throws.
        /// </summary>
        public UnitAvgTempHourlyAuditPoint(long cPkey, List<SPTempHourlyAuditPoint> spAuditPoints, SPointProfile sPointProfile
            , bool iscelsius)
        {
            ContainerPkey = cPkey;
            ProfileDescription = HourlyAuditBuilder.ProfileDescription(iscelsius, true, sPointProfile);
            AuditHours = CalculateAverages(spAuditPoints, sPointProfile, iscelsius);
        }

        /// <summary>
        /// Same as the profile-only constructor, except that both the description and each hour's
        /// status also use dataRange.
        /// </summary>
        public UnitAvgTempHourlyAuditPoint(long cPkey, List<SPTempHourlyAuditPoint> spAuditPoints
            , DataRange dataRange, SPointProfile sPointProfile, bool iscelsius)
        {
            ContainerPkey = cPkey;
            ProfileDescription = HourlyAuditBuilder.ProfileDescription(iscelsius, true, dataRange, sPointProfile);
            AuditHours = CalculateAverages(spAuditPoints, dataRange, sPointProfile, iscelsius);
        }

        /// <summary>
        /// Walks hours 0 to 23 and, for each hour, sums the Temp of every audit point that has one,
        /// then divides by their count. For example, Temp values 3.0, 5.0 and null at hour 7 give
        /// TempsUsedInCalc 2, TotalofTemps 8.0 and AvgTemp 4.0. An empty list leaves all 24 hours
        /// with a count of 0.
        /// </summary>
        private UnitAvgTempAuditHour[] CalculateAverages(List<SPTempHourlyAuditPoint> spauditpoints, DataRange dataRange,
               SPointProfile sPointProfile, bool iscelsius)
        {
            UnitAvgTempAuditHour[] uAvgTempAuditHours = new UnitAvgTempAuditHour[24];

            for (byte dayHour = 0; dayHour < 24; dayHour++)
            {
                uAvgTempAuditHours[dayHour] = new UnitAvgTempAuditHour();
                uAvgTempAuditHours[dayHour].AuditHourIndex = dayHour;

                foreach (SPTempHourlyAuditPoint spAudit in spauditpoints)
                {
                    // Points with no reading in this hour are skipped, so they neither add zero to
                    // the total nor raise the count.
                    if (spAudit.AuditHours[dayHour].Temp.HasValue)
                    {
                        uAvgTempAuditHours[dayHour].TempsUsedInCalc++;
                        uAvgTempAuditHours[dayHour].TotalofTemps += spAudit.AuditHours[dayHour].Temp.GetValueOrDefault();
                    }
                }

                // Guards the division: with no readings, AvgTemp stays null and no status is
                // requested for that hour.
                if (uAvgTempAuditHours[dayHour].TempsUsedInCalc > 0)
                {
                    uAvgTempAuditHours[dayHour].AvgTemp = uAvgTempAuditHours[dayHour].TotalofTemps / uAvgTempAuditHours[dayHour].TempsUsedInCalc;
                    uAvgTempAuditHours[dayHour].ResultDescription =
                        HourlyAuditBuilder.GetTempStatus(uAvgTempAuditHours[dayHour].AvgTemp, dataRange, sPointProfile, true);
                }
            }
            return uAvgTempAuditHours;
        }

        /// <summary>
        /// Profile-only twin of the overload above; its status lookup gets no DataRange.
        /// </summary>
        private UnitAvgTempAuditHour[] CalculateAverages(List<SPTempHourlyAuditPoint> spauditpoints, SPointProfile sPointProfile, bool iscelsius)
        {
            UnitAvgTempAuditHour[] uAvgTempAuditHours = new UnitAvgTempAuditHour[24];

            for (byte dayHour = 0; dayHour < 24; dayHour++)
            {
                uAvgTempAuditHours[dayHour] = new UnitAvgTempAuditHour();
                uAvgTempAuditHours[dayHour].AuditHourIndex = dayHour;

                foreach (SPTempHourlyAuditPoint spAudit in spauditpoints)
                {
                    if (spAudit.AuditHours[dayHour].Temp.HasValue)
                    {
                        uAvgTempAuditHours[dayHour].TempsUsedInCalc++;
                        uAvgTempAuditHours[dayHour].TotalofTemps += spAudit.AuditHours[dayHour].Temp.GetValueOrDefault();
                    }
                }

                if (uAvgTempAuditHours[dayHour].TempsUsedInCalc > 0)
                {
                    uAvgTempAuditHours[dayHour].AvgTemp = uAvgTempAuditHours[dayHour].TotalofTemps / uAvgTempAuditHours[dayHour].TempsUsedInCalc;
                    uAvgTempAuditHours[dayHour].ResultDescription = HourlyAuditBuilder.GetTempStatus(uAvgTempAuditHours[dayHour].AvgTemp, sPointProfile, true);
                }
            }
            return uAvgTempAuditHours;
        }
    }

    public class UnitAvgTempAuditHour
    {
        public UnitAvgTempAuditHour()
        {
            this.AuditHourIndex = 0;
        }

        /// <summary>
        /// Set to the hour's array slot, 0 to 23; the 0 from the constructor is overwritten.
        /// </summary>
        public byte AuditHourIndex { get; set; }

        public short TempsUsedInCalc { get; set; }

        public decimal TotalofTemps { get; set; }

        public decimal? AvgTemp { get; set; }

        public string ResultDescription { get; set; }
    }
}
