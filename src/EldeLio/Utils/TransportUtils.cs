using System.Collections.Generic;

namespace EldeLio.Utils {
    public static class TransportUtils {
        /// <summary>
        /// Copies node longitudes into x coordinates and latitudes into y coordinates, in list
        /// order, and passes them to GeoUtils.PointInPolygon. The query point is likewise passed as
        /// (lon, lat).
        /// </summary>
        public static bool PointInPolygon(double lat, double lon, List<EldeLio.Models.TrObjects.GeolocationNode> nodes) {
            var numPoints = new double[nodes.Count];
            var yPoints = new double[nodes.Count];
            int i=0;
            foreach(var node in nodes) {
                numPoints[i] = node.Longitude;
                yPoints[i] = node.Latitude;
                i++;
            }
            var inside = GeoUtils.PointInPolygon(lon, lat, numPoints, yPoints);
            return inside;
        }
    }
}
