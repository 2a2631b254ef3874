/*
 * Stores a latitude/longitude pair, clamped and wrapped, and formats it as degrees, minutes and
 * seconds with hemisphere letters. ToString passes absolute values to DMS and picks N/S and E/W
 * from the sign, so zero counts as N or E.
 */
using System;

namespace Core
{
    public struct GeographicLocation
    {
        /// <summary>
        /// Chaining to this() sets every field first, so the auto-properties can be assigned inside
        /// the struct constructor.
        /// </summary>
        public GeographicLocation(double latitude, double longitude) : this()
        {
            // Latitude is clamped to the poles; longitude wraps into -180..180, so 190 becomes
            // -170 and exactly 180 stays 180.
            Latitude = Math.Max(-90.0, Math.Min(90.0, latitude));
            Longitude = Math.IEEERemainder(longitude, 360.0);
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}{1} {2}{3}",
                                 DMS(Math.Abs(Latitude)), Latitude >= 0 ? "N" : "S",
                                 DMS(Math.Abs(Longitude)), Longitude >= 0 ? "E" : "W");
        }

        private string DMS(double decimalDegrees)
        {
            // Strip off the degrees
            int degrees = (int)decimalDegrees;
            decimalDegrees -= degrees;
            decimalDegrees *= 60;

            // Strip off the minutes
            int minutes = (int)decimalDegrees;
            decimalDegrees -= minutes;
            decimalDegrees *= 60;

            // Round the seconds
            int seconds = (int)Math.Round(decimalDegrees);
            // Rounding can give 60 seconds. For 10.99999 the minutes are 59 and the seconds round
            // to 60, so the carry turns the result into 11°0′0″.
            if (seconds == 60)
            {
                seconds = 0;
                minutes++;
                if (minutes == 60)
                {
                    minutes = 0;
                    degrees++;
                }
            }

            // Output the DMS value
            return string.Format("{0}°{1}′{2}″", degrees, minutes, seconds);
        }
    }
}
