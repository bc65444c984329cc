/*
 * Collects the IDs of extra reports enabled for a container. The list stays null until the first
 * Add, and repeated IDs are added only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldeLio.Models.AdminObjects
{
    public class ContainerExtraReportsResponseData
    {
        /// <summary>
        /// This is a public field and is null while nothing has been added, so direct readers must
        /// allow for null.
        /// </summary>
        public List<Int16> EnabledExtraReports;

        public ContainerExtraReportsResponseData()
        {
            EnabledExtraReports = null;
        }

        public void Add(Int16 reportId)
        {
            if (EnabledExtraReports == null)
            {
                EnabledExtraReports = new List<Int16>();
            }
            if (!EnabledExtraReports.Contains(reportId))
            {
                EnabledExtraReports.Add(reportId);
            }
        }

        /// <summary>
        /// Returns false for both a null and an empty list, so a fresh instance answers false for
        /// any ID.
        /// </summary>
        public bool IsReportEnabled(Int16 reportId)
        {
            if (EnabledExtraReports == null || EnabledExtraReports.Count == 0)
            {
                return false;
            }
            return EnabledExtraReports.Contains(reportId);
        }
    }
}
