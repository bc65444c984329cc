namespace EldeLio.Utils
{
    public static class GeoUtils
    {
        /// <summary>
        /// Even-odd (ray casting) test of the point (x, y) against the polygon whose corners are
        /// (xs[i], ys[i]) in order; the last corner joins the first. Fewer than 3 corners give false.
        /// </summary>
        public static bool PointInPolygon(double x, double y, double[] xs, double[] ys)
        {
            if (xs == null || ys == null)
            {
                return false;
            }

            int n = (xs.Length < ys.Length) ? xs.Length : ys.Length;
            if (n < 3)
            {
                return false;
            }

            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                if (((ys[i] > y) != (ys[j] > y)) &&
                    (x < (xs[j] - xs[i]) * (y - ys[i]) / (ys[j] - ys[i]) + xs[i]))
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
