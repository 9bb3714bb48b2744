/*
 * Computes the great-circle distance between two points given as latitude and longitude in
 * degrees, using the haversine formula. The result is scaled by a unit whose only value is the
 * earth's mean radius in that unit. The caller picks the unit, so the distance comes back in it,
 * and Miles is the only unit defined here.
 */
using System;

namespace caldevik.BusinessLogic
{
    /// <summary>
    /// A unit of length, held as the earth's mean radius in that unit.
    /// </summary>
    public class UnitOfLength
    {
        /// <summary>
        /// 3958.8 is the earth's mean radius in miles, so DistanceTo returns miles when given this
        /// unit.
        /// </summary>
        public static readonly UnitOfLength Miles = new UnitOfLength(3958.8);

        private readonly double _earthRadius;

        /// <summary>
        /// The constructor is private, so the only units that exist are the static instances
        /// declared in this class.
        /// </summary>
        private UnitOfLength(double earthRadius)
        {
            _earthRadius = earthRadius;
        }

        public double EarthRadius { get { return _earthRadius; } }
    }

    public class Coordinates
    {
        #region Properties
        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
        #endregion

        #region Constructor
        public Coordinates(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        #endregion

        /// <summary>
        /// The great-circle distance to another point (haversine formula), in the given unit.
        /// </summary>
        public double DistanceTo(Coordinates targetCoordinates, UnitOfLength unitOfLength)
        {
            var dLat = ToRadians(targetCoordinates.Latitude - Latitude);
            var dLon = ToRadians(targetCoordinates.Longitude - Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(Latitude)) * Math.Cos(ToRadians(targetCoordinates.Latitude))
                * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Example: two equator points 90 degrees of longitude apart give a = sin²(π/4) = 0.5,
            // then Atan2(√0.5, √0.5) = π/4, doubled to π/2, and π/2 × 3958.8 ≈ 6218.5 miles.
            return unitOfLength.EarthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
