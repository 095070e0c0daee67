/*
 * Forward and inverse transverse Mercator between geographic degrees and UTM metres on WGS84,
 * using series truncated in the eccentricity. Each public method returns the point unchanged when
 * it is already in the target system. Both take the zone number as given rather than deriving it
 * from the longitude. Points pass through PointF, so results carry float precision. No 10 000 000
 * m false northing is added or removed, so southern latitudes give negative northings.
 */
using System;
using System.Drawing;

namespace MathLib
{
    /// <summary>
    /// Conversión entre coordenadas geográficas (longitud, latitud en grados; oeste negativo)
    /// y UTM sobre el elipsoide WGS84 (Mercator transversa, fórmulas de Snyder).
    /// </summary>
    public static class proyeccion
    {
        private const double a = 6378137.0;
        private const double f = 1 / 298.257223563;
        private const double k0 = 0.9996;
        /// <summary>
        /// e2 is the first eccentricity squared (about 0.00669 for WGS84); ep2 is the second, e2 /
        /// (1 - e2).
        /// </summary>
        private static readonly double e2 = f * (2 - f);
        private static readonly double ep2 = e2 / (1 - e2);

        private static double MeridianoCentral(int zona)
        {
            // Returns radians. Zone 14 gives -183 + 84 = -99 degrees, and zone 1 gives -177.
            return (-183 + 6 * zona) * Math.PI / 180;
        }

        private static double ArcoMeridiano(double lat)
        {
            // Distance in metres along the meridian from the equator to latitude lat (in radians),
            // as a series in e2 up to its cube.
            return a * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * lat
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * lat)
                + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * lat)
                - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * lat));
        }

        public static PointF ToUTM(SistemaReferencia from, PointF p, int zona)
        {
            // Any other system is read as geographic degrees, with X as longitude and Y as
            // latitude.
            if (from == SistemaReferencia.UTMWGS84) return p;
            double lat = p.Y * Math.PI / 180;
            double lon = p.X * Math.PI / 180;
            double N = a / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(lat), 2));
            double T = Math.Pow(Math.Tan(lat), 2);
            double C = ep2 * Math.Pow(Math.Cos(lat), 2);
            double A = Math.Cos(lat) * (lon - MeridianoCentral(zona));
            double M = ArcoMeridiano(lat);
            // 500000 is the false easting, so a point on the central meridian (A = 0) gets x =
            // 500000.
            double x = k0 * N * (A + (1 - T + C) * Math.Pow(A, 3) / 6
                + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * Math.Pow(A, 5) / 120) + 500000;
            double y = k0 * (M + N * Math.Tan(lat) * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * Math.Pow(A, 4) / 24
                + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * Math.Pow(A, 6) / 720));
            return new PointF((float)x, (float)y);
        }

        public static PointF togeo(SistemaReferencia from, PointF p, int zona)
        {
            if (from == SistemaReferencia.Geograficas) return p;
            // Footpoint latitude: mu comes from the meridian arc, and lat1 refines it with the
            // series in e1.
            double M = p.Y / k0;
            double mu = M / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double lat1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);
            double N1 = a / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(lat1), 2));
            double T1 = Math.Pow(Math.Tan(lat1), 2);
            double C1 = ep2 * Math.Pow(Math.Cos(lat1), 2);
            double R1 = a * (1 - e2) / Math.Pow(1 - e2 * Math.Pow(Math.Sin(lat1), 2), 1.5);
            // Scaled distance from the central meridian, taken after removing the 500000 false
            // easting.
            double D = (p.X - 500000) / (N1 * k0);
            double lat = lat1 - (N1 * Math.Tan(lat1) / R1) * (D * D / 2
                - (5 + 3 * T1 + 10 * C1 - 4 * C1 * C1 - 9 * ep2) * Math.Pow(D, 4) / 24
                + (61 + 90 * T1 + 298 * C1 + 45 * T1 * T1 - 252 * ep2 - 3 * C1 * C1) * Math.Pow(D, 6) / 720);
            double lon = MeridianoCentral(zona) + (D - (1 + 2 * T1 + C1) * Math.Pow(D, 3) / 6
                + (5 - 2 * C1 + 28 * T1 - 3 * C1 * C1 + 8 * ep2 + 24 * T1 * T1) * Math.Pow(D, 5) / 120) / Math.Cos(lat1);
            // Returned as X longitude and Y latitude in degrees, matching what ToUTM reads.
            return new PointF((float)(lon * 180 / Math.PI), (float)(lat * 180 / Math.PI));
        }
    }
}
