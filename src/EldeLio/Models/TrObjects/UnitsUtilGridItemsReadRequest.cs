/*
 * Requests utilization rows for an account, a list of admin containers and a date range, along
 * with label tokens and HBLabel objects.
 */
using System;
using System.Collections.Generic;

using EldeLio.Models.AdminObjects;


namespace EldeLio.Models.TrObjects
{
    public class UnitsUtilGridItemsReadRequest
    {

        public long AccountContainerPKey { get; set; }

        public List<long> AdminContainerPKeys { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public List<string> LabelTokens { get; set; }

        public List<HBLabel> Labels { get; set; }

    }
}
