/*
 * A plot line with color, dash style, position value, width and z-order, plus a nested label and
 * its text style. The lowercase names are kept as written, so they appear unchanged in any
 * name-based serialization.
 */
namespace EldeLio.Models.ChartObjects
{
    public class PlotLine
    {
        public string color { get; set; }
        public string dashStyle { get; set; }
        public double value { get; set; }
        public int width { get; set; }
        public int zIndex { get; set; }
        public label label { get; set; }
    }
    public class label
    {
        public string align { get; set; }
        public string text { get; set; }
        public string verticalAlign { get; set; }
        public string textAlign { get; set; }
        public string rotation { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public style style { get; set; }
    }
    public class style
    {
        public string color { get; set; }
        public string fontSize { get; set; }
    }
}
