/*
 * Requests a temperature graph for one sensor point and date span at a given size and DPI;
 * initializers turn on operating hours and alert lines, select Celsius and keep glycol simulation
 * off with coefficient 0.12.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class TempGraphRequestData
    {
        public long CPKey;
        public long SPointId;

        public DateTime FromDate;
        public DateTime ToDate;
        public int Height;
        public int Width;
        public int Dpi;

        public bool PlotOpHours = true;
        public bool PlotAlertLines = true;
        public bool PlotBattery = false;
        public bool PlotDefrostMarks = false;
        public bool PlotSmoothedTemperatures = false;
        public bool IsCelsius = true;
        public bool SimulateGlycol = false;
        public float GlycolCff = 0.12f;
        public TempGraphRequestData()
        {
        }
    }
}
