using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;

namespace EldeLio.Utils
{
    /// <summary>
    /// Counts gathered while a container tree is walked.
    /// </summary>
    public class ContainerTreeTotals
    {
        public int SPoints { get; set; }
        public int GPoints { get; set; }
        /// <summary>
        /// Open alerts of the sensor and gateway points.
        /// </summary>
        public int Alerts { get; set; }
        /// <summary>
        /// Sensor points whose last temperature is older than the stale limit, or missing.
        /// </summary>
        public int StaleSPoints { get; set; }
    }

    public static class ContainerTreeUtils
    {
        /// <summary>
        /// Walks the tree depth-first (a node's own points before those of its sub-containers) and
        /// appends every sensor and gateway point to the flat lists, each with the container that
        /// holds it; the lists are not cleared first. The totals are added to. Deleted containers
        /// and points are left out unless includeDeleted. With staleAfterHours above 0, sensor points
        /// with no temperature for that long count as stale.
        /// </summary>
        public static void CalcTotalsBuildFlatLists(HBContainerTree tree, ContainerTreeTotals totals,
            List<SPointListItem> sPoints, List<GatewaysListItem> gPoints, bool includeDeleted, double staleAfterHours)
        {
            if (tree == null)
            {
                return;
            }

            HBContainer container = tree.HBContainer;
            if (container != null && container.IsDeleted && !includeDeleted)
            {
                return;
            }

            if (tree.SPointDetailsList != null)
            {
                foreach (SPDetails sp in tree.SPointDetailsList)
                {
                    if (sp == null || (!includeDeleted && sp.SP != null && sp.SP.IsDeleted))
                    {
                        continue;
                    }

                    sPoints?.Add(new SPointListItem { SPDetails = sp, Container = container });
                    if (totals != null)
                    {
                        totals.SPoints++;
                        totals.Alerts += sp.AlertsList?.Count ?? 0;
                        if (staleAfterHours > 0)
                        {
                            DateTime? last = sp.SPState?.LastTempDate;
                            if (last == null || (DateTime.UtcNow - last.Value).TotalHours > staleAfterHours)
                            {
                                totals.StaleSPoints++;
                            }
                        }
                    }
                }
            }

            if (tree.GPointDetailsList != null)
            {
                foreach (GPDetails gp in tree.GPointDetailsList)
                {
                    if (gp == null)
                    {
                        continue;
                    }

                    gPoints?.Add(new GatewaysListItem { GPDetails = gp, Container = container });
                    if (totals != null)
                    {
                        totals.GPoints++;
                        totals.Alerts += gp.AlertsList?.Count ?? 0;
                    }
                }
            }

            if (tree.HBSubContainerTreesList != null)
            {
                foreach (HBContainerTree sub in tree.HBSubContainerTreesList)
                {
                    CalcTotalsBuildFlatLists(sub, totals, sPoints, gPoints, includeDeleted, staleAfterHours);
                }
            }
        }

        /// <summary>
        /// Adds to list the image key (above 0) of every sensor point in the tree, each key once.
        /// </summary>
        public static void BuildListOfSPointImages(HBContainerTree tree, List<int> list)
        {
            if (tree == null || list == null)
            {
                return;
            }

            if (tree.SPointDetailsList != null)
            {
                foreach (SPDetails sp in tree.SPointDetailsList)
                {
                    int key = sp?.SP?.ImagePkey ?? 0;
                    if (key > 0 && !list.Contains(key))
                    {
                        list.Add(key);
                    }
                }
            }

            if (tree.HBSubContainerTreesList != null)
            {
                foreach (HBContainerTree sub in tree.HBSubContainerTreesList)
                {
                    BuildListOfSPointImages(sub, list);
                }
            }
        }
    }
}
