/*
 * Result of an hourly temperature audit: a result code, a list of SPTempHourlyAuditPoint entries
 * and the column title times.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class TempAuditHourlyResponseData
    {
        #region Properties
        public TempAuditHourlyResult Result { get; set; }

        public List<SPTempHourlyAuditPoint> AuditPoints { get; set; }

        public DateTime[] TitleDates { get; set; }
        #endregion

        #region embedded enums
        public enum TempAuditHourlyResult
        {
            RequestCompleted,
            FailUnknownError
        }
        #endregion

        #region Constructors
        public TempAuditHourlyResponseData()
        {
            AuditPoints = new List<SPTempHourlyAuditPoint>();
            // Sized to match the 24 AuditHours slots of each point, and the entries start as
            // default DateTime values.
            TitleDates = new DateTime[24]; //exactly
        }
        #endregion
    }
}
