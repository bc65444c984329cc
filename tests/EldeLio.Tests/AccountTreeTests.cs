/*
 * Builds a small fixed account tree: an org holding two units, with sensor points and one gateway.
 * It checks how ContainerTreeUtils flattens the tree into sensor and gateway lists with totals and
 * image keys. It then checks how UnitsListUtils turns the flat sensor list into a sorted unit list
 * whose units can be expanded. Each step fills lists passed in by the caller, so every test starts
 * from new empty lists and a fresh Tree().
 */
using System.Collections.Generic;
using System.Linq;
using EldeLio.AppUtils;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Xunit;

namespace EldeLio.Tests
{
    // The account tree the dashboard flattens into sensor/gateway lists, and the unit list built from them.
    public class AccountTreeTests
    {
        /// <summary>
        /// SPointPkey and SP.Pkey always get the same value, and `alerts` blank Alert objects are
        /// attached; these are what the Alerts total counts.
        /// </summary>
        static SPDetails Sp(long pkey, string id, int image = 0, int alerts = 0) => new SPDetails
        {
            SPointPkey = pkey,
            SP = new SPoint { Pkey = pkey, DescriptionID = id, ImagePkey = image },
            AlertsList = Enumerable.Range(0, alerts).Select(a => new Alert()).ToList()
        };

        static HBContainer Unit(long pkey, string id) => new HBContainer { Pkey = pkey, DescriptionID = id, Description = "Unit " + id };

        // org -> unit 10 (points 3 and 1, one gateway) and unit 2 (point 7)
        static HBContainerTree Tree() => new HBContainerTree
        {
            HBContainer = Unit(1, "ORG"),
            HBSubContainerTreesList = new List<HBContainerTree>
            {
                new HBContainerTree
                {
                    // Unit keys (100, 200) differ from their description numbers ("10", "2"), so
                    // the tests can tell sorting by number apart from sorting by key.
                    HBContainer = Unit(100, "10"),
                    SPointDetailsList = new List<SPDetails> { Sp(13, "3", image: 5, alerts: 1), Sp(11, "1", image: 5) },
                    GPointDetailsList = new List<GPDetails> { new GPDetails { GPointPkey = 50 } }
                },
                new HBContainerTree
                {
                    HBContainer = Unit(200, "2"),
                    SPointDetailsList = new List<SPDetails> { Sp(27, "7", image: 9) }
                }
            }
        };

        [Fact]
        public void Flatten_ListsEveryPointWithItsUnit()
        {
            var sPoints = new List<SPointListItem>();
            var gPoints = new List<GatewaysListItem>();
            var totals = new ContainerTreeTotals();

            // Points come out in tree order, 13 and 11 from unit 100 and then 27 from unit 200,
            // and each item carries its own unit rather than the org.
            ContainerTreeUtils.CalcTotalsBuildFlatLists(Tree(), totals, sPoints, gPoints, false, 0.0);

            Assert.Equal(new long[] { 13, 11, 27 }, sPoints.Select(s => s.SPDetails.SPointPkey));
            Assert.Equal(new long[] { 100, 100, 200 }, sPoints.Select(s => s.Container.Pkey));
            Assert.Equal(100, gPoints.Single().Container.Pkey);
            // Three sensors, one gateway and one alert; only point 13 was given an alert.
            Assert.Equal((3, 1, 1), (totals.SPoints, totals.GPoints, totals.Alerts));

            var images = new List<int>();
            // Both points of unit 10 use image 5, yet it is listed once, so the result holds each
            // image key once in first-seen order.
            ContainerTreeUtils.BuildListOfSPointImages(Tree(), images);
            Assert.Equal(new[] { 5, 9 }, images);
        }

        [Fact]
        public void UnitsList_SortsUnitsAndPointsByNumberAndExpandsOneUnit()
        {
            var sPoints = new List<SPointListItem>();
            ContainerTreeUtils.CalcTotalsBuildFlatLists(Tree(), new ContainerTreeTotals(), sPoints, new List<GatewaysListItem>(), false, 0.0);

            // Units are ordered by number, so "2" comes before "10" although it sorts after it as
            // text, and each unit's points follow it in ascending order (11, 13), not in tree
            // order.
            var list = UnitsListUtils.BuildListOfUnits(sPoints);

            Assert.Equal(new[] { "U2", "P27", "U10", "P11", "P13" }, list.Select(i =>
                i is UnitsListItemUnit u ? "U" + u.Unit.DescriptionID : "P" + ((UnitsListItemSPoint)i).SPointItem.SPDetails.SPointPkey));
            // Every point row starts hidden, so the list opens with all units collapsed.
            Assert.All(list.OfType<UnitsListItemSPoint>(), p => Assert.False(p.Visible));

            var unit10 = list.OfType<UnitsListItemUnit>().Single(u => u.Unit.Pkey == 100);
            // Expanding unit 100 shows only its own points; point 27 of unit 200 stays hidden.
            UnitsListUtils.ExpandCollapseUnit(list, unit10);
            Assert.Equal(new long[] { 11, 13 }, list.OfType<UnitsListItemSPoint>().Where(p => p.Visible).Select(p => p.SPointItem.SPDetails.SPointPkey));
            Assert.Equal(new long[] { 11, 13 }, UnitsListUtils.GetUnitSPoints(list, unit10));
        }
    }
}
