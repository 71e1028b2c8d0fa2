using System;

namespace LORVIMEX.Calc.Hamradio
{
    /// <summary>
    /// A place in decimal degrees, north and east positive.
    /// </summary>
    public class Coordinates
    {
        public double Latitude { get; }
        public double Longitude { get; }

        public Coordinates(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
        }
    }

    /// <summary>
    /// Great-circle calculations on a sphere of the earth's mean radius.
    /// </summary>
    public static class LocationCalc
    {
        private const double EarthRadiusKm = 6371.0;

        /// <summary>
        /// Distance in km (haversine).
        /// </summary>
        public static double CalcDistance(Coordinates from, Coordinates to)
        {
            double dLat = ToRadians(to.Latitude - from.Latitude);
            double dLon = ToRadians(to.Longitude - from.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(ToRadians(from.Latitude)) * Math.Cos(ToRadians(to.Latitude)) *
                       Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// Initial bearing from the first place to the second, in whole degrees 0-359 clockwise
        /// from north.
        /// </summary>
        public static int CalcBearing(Coordinates from, Coordinates to)
        {
            double lat1 = ToRadians(from.Latitude);
            double lat2 = ToRadians(to.Latitude);
            double dLon = ToRadians(to.Longitude - from.Longitude);
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            double degrees = Math.Atan2(y, x) * 180 / Math.PI;
            return (int)Math.Round((degrees + 360) % 360) % 360;
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
