/*
 * X-axis settings whose category label list starts empty, so callers can add to it directly.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.ChartObjects
{
    public class ChartxAxis
    {
        public ChartxAxis()
        {
            categories = new List<String>();
        }
        public List<String> categories { get; set; }

    }
}
