/*
 * Carries the outcome of an auto-start check; the constructor sets it to not start and gives it no
 * known times.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public  class SmiAutoStartResults
    {
        public bool ShouldAutoStart { get; set; }
        public DateTime? AutoStartAt { get; set; }
        public DateTime? LastSeen { get; set; }
        public TimeSpan DataAge { get; set; }
        public SmiAutoStartResults()
        {
            ShouldAutoStart = false;
            AutoStartAt = null;
            LastSeen = null;
            // Holds the largest TimeSpan until a caller sets it.
            DataAge = TimeSpan.MaxValue;
        }
    }
}
