/*
 * Result of a seven-day temperature audit: a result code, a list of seven-day audit points and the
 * dates that head the columns.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class TempAudit7DayResponseData
    {
        #region Properties
        public TempAudit7DayResult Result { get; set; }

        public List<SPTemp7DayAuditPoint> AuditPoints { get; set; }

        public DateTime[] TitleDates { get; set; } 
        #endregion

        #region embedded enums
        public enum TempAudit7DayResult
        {
            RequestCompleted,
            FailUnknownError
        }
        #endregion

        #region Constructors
        public TempAudit7DayResponseData()
        {
            AuditPoints = new List<SPTemp7DayAuditPoint>();
            // The point list starts empty, and the seven title dates start as default DateTime
            // values until they are filled.
            TitleDates = new DateTime[7];
        }
        #endregion
    }
}
