/*
 * Asks for one sensor point's temperature history between StartDate and EndDate.
 */
using EldeLio.Models.GridObjects;
using System;

namespace EldeLio.Models.RptObjects
{
    public class TempHistBySPointRequestData
    {
        public long SPid { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
