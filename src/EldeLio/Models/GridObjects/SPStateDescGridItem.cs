/*
 * Latest state of one SPoint: the last temperature and its time, the temperature state, whether
 * its alert is acknowledged, and a defrost state byte. SPointDescGridItem.NotReporting reads
 * LastTempDate and treats a null date as not flagged.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.GridObjects
{
    public class SPStateDescGridItem
    {
        public Int64 adminSPointPKey { get; set; }

        public Nullable<decimal> LastTempValue { get; set; }

        public Nullable<DateTime> LastTempDate { get; set; }

        public EldeLio.Models.RptObjects.SPointState.ETempState LastTempState { get; set; }

        public Boolean IsAlertAcked { get; set; }

        public Byte LastDefrostState { get; set; }
    }
}
