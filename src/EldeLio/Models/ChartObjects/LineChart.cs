/*
 * A line chart model whose series list and x-axis are created empty, plus a temperature unit label
 * and a threshold line value.
 */
using System.Collections.Generic;

namespace EldeLio.Models.ChartObjects
{
    public class LineChart
    {
        public LineChart()
        {
            series = new List<ChartSeries>();
            xAxis = new ChartxAxis();

        }
        public List<ChartSeries> series { get; set; }
        public ChartxAxis xAxis { get; set; }
        public string TemperatureUomDisplay { get; set; }
        public decimal DishguardThresholdLine { get; set; }
    }
}
