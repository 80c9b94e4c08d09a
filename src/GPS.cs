using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;

namespace KML_Tool
{
    public static class GPS
    {
        public const double FeetToMetres = 0.3048;                                         // factor to convert feet to metres
        public const double MetresToFeet = 3.280839895013123;                            // factor to convert metres to feet
        public const double NauticalMilesToKilometres = 1.852;                                // no explanation required here!
        /// <summary>
        /// A constant for PI.
        /// </summary>
        public const double PI = 3.14159265358979;
        public const double RADIUS_EARTH_KM = 6370.97327862;                   // mean radius of the Earth in km
        public const double EarthRadiusInMiles = 3956.0;
        public const double EarthRadiusInKilometers = 6367.0;
        public const double EarthRadiusInMeters = 6367000.0;
        /// <summary>
        /// Colvert a gps coordinate string to decimal degrees
        /// </summary>
        /// <param name="strCoord"></param>
        /// <param name="decimals"></param>
        /// <returns>double</returns>
        public static double Convert_To_DD(string strCoord, int decimals)
        {
            double dbl;
            // first assume it is already in decimal degrees
            if (Double.TryParse(strCoord, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dbl)) return (dbl);
            // no, it is stored as degree minutes seconds with possible direction added

            // check if the direction letter is placed before the coordinates and therefor
            // not removed by the Regex
            string pref = strCoord.Substring(0, 1).ToUpper();
            if (("NSEW").IndexOf(pref) == -1)
            {
                // the coordinate starts with something different than a direction
                // try the end
                pref = strCoord.Substring(strCoord.Length - 1, 1);
                // A trailing direction letter is moved to the front so the fixed offsets below
                // always start after the letter.
                if (("NSEW").IndexOf(pref) >= 0)
                {
                    // try to guess the cause is wrong order and fix it temporary
                    strCoord = pref + strCoord.Substring(0, strCoord.Length - 1).Trim();
                }
                else
                {
                    // No direction letter at all: a blank stands in for it, so the degrees keep
                    // their first digit.
                    strCoord = " " + strCoord;
                }
            }

            // ensure that all possible punctuation is replaced with blanks, easier to parse
            strCoord = strCoord.Replace(":", " ");
            // find the separator positions
            int pos1 = strCoord.IndexOf(" ", 2);
            // if there is only one separator take a guess...
            if (pos1 == -1)
            {
                // is it possibly in the wrong order, e.g. dd mm.ss
                if ((pref == "N" && strCoord.Length == 7) || (pref == "S" && strCoord.Length == 7))
                {
                    // dd mm.ss
                    strCoord = strCoord.Substring(0, 3) + " " + strCoord.Substring(3, 2) + " " + strCoord.Substring(5);
                    pos1 = 3;
                }
                else if ((pref == "N" && strCoord.Length == 8) || (pref == "S" && strCoord.Length == 8))
                {
                    // dd mm.ss.s
                    strCoord = strCoord.Substring(0, 3) + " " + strCoord.Substring(3, 2) + "." + strCoord.Substring(5);
                    pos1 = 3;
                }
                else if ((pref == "E" && strCoord.Length == 8) || (pref == "W" && strCoord.Length == 8))
                {
                    // ddd dd.ss
                    strCoord = strCoord.Substring(0, 4) + " " + strCoord.Substring(4, 2) + " " + strCoord.Substring(6);
                    pos1 = 4;
                }
                else if ((pref == "E" && strCoord.Length == 9) || (pref == "W" && strCoord.Length == 9))
                {
                    // ddd dd.ss.s
                    strCoord = strCoord.Substring(0, 4) + " " + strCoord.Substring(4, 2) + "." + strCoord.Substring(6);
                    pos1 = 4;
                }
                // leave all other in thwe hands of teh gods!
            }

            // degree is always the first bit
            int deg;
            // The degree text starts after the one-character prefix. A failed parse leaves deg at
            // 0.
            Int32.TryParse(strCoord.Substring(1, pos1 - 1).Trim(), out deg);
            int pos2 = strCoord.IndexOf(" ", pos1 + 1);
            // only 2 bits
            if (pos2 == -1)
            {
                if (Double.TryParse(strCoord.Substring(pos1 + 1).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dbl))
                {
                    dbl = deg + dbl / 60;
                }
                else
                {
                    // can not be converted
                    return (0);
                }
            }
            else
            {
                int minutes;
                Int32.TryParse(strCoord.Substring(pos1 + 1, pos2 - pos1).Trim(), out minutes);
                double sec;
                double.TryParse(strCoord.Substring(pos2 + 1).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out sec);
                // A seconds value above 99 is taken to have a missing decimal point, so 305
                // becomes 30.5.
                if (sec > 99)
                    sec /= 10.0;
                dbl = deg + minutes / 60.0 + sec / 3600.0;
            }

            // check for terrestrial directions
            if (pref == "S" || pref == "W")
            {
                dbl = -dbl;
            }
            return (dbl);
        }

        /// <summary>
        /// Convert degrees to radians
        /// </summary>
        /// <param name="degrees"></param>
        /// <returns>double</returns>
        public static double DegreesToRadians(double degrees)
        {
            return ((Math.PI / 180) * degrees);
        }

        /// <summary>
        /// Convert radians to degrees
        /// </summary>
        /// <param name="radians"></param>
        /// <returns>double</returns>
        public static double RadiansToDegrees(double radians)
        {
            return ((180.0 * radians) / Math.PI);
        }
        /// <summary>
        /// Calculate a GeoCoordinate point given a start point and a bearing and distance
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="degrees">Bearing in degrees</param>
        /// <param name="dist">Distance in KM</param>
        /// <returns></returns>
        public static GeoCoordinate Calc_Point(GeoCoordinate pt, double degrees, double dist)
        {
            double bearing, lat1, lon1, lat2, lon2;

            bearing = DegreesToRadians(degrees);

            lat1 = DegreesToRadians(pt.Latitude);
            lon1 = DegreesToRadians(pt.Longitude);

            dist = dist / RADIUS_EARTH_KM;

            lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(dist) +
                    Math.Cos(lat1) * Math.Sin(dist) * Math.Cos(bearing));
            lon2 = lon1 + Math.Atan(Math.Sin(bearing) * Math.Sin(dist) * Math.Cos(lat1) /
                                    (Math.Cos(dist) - Math.Sin(lat1) * Math.Sin(lat2)));
            return new GeoCoordinate(RadiansToDegrees(lat2), RadiansToDegrees(lon2), pt.Altitude);
        }
        /// <summary>
        /// Returns metres rounded to a whole number. Arc degrees × 60 give nautical miles, × 1.1515
        /// give statute miles, × 1.609344 give km, and × 1000 give metres.
        /// </summary>
        public static double Calc_Distance(GeoCoordinate pt1, GeoCoordinate pt2)
        {
            double lon1 = DegreesToRadians(pt1.Longitude);
            double lat1 = DegreesToRadians(pt1.Latitude);
            double lon2 = DegreesToRadians(pt2.Longitude);
            double lat2 = DegreesToRadians(pt2.Latitude);
            double circle_rad = Math.Abs(lon1 - lon2);
            // This is the spherical law of cosines. Acos is undefined if rounding pushes mydist
            // just past ±1.
            double mydist = Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(circle_rad);
            mydist = Math.Abs(Math.Round(RadiansToDegrees(Math.Acos(mydist)) * 60.0 * 1.1515 * 1.609344 * 1000, 0));
            return mydist;
        }
        /// <summary>
        /// The result is an initial bearing in radians in the range -π..π, not degrees, and is not
        /// normalised to 0..2π.
        /// </summary>
        public static double Calc_Bearing(GeoCoordinate pt1, GeoCoordinate pt2)
        {
            double lon1 = DegreesToRadians(pt1.Longitude);
            double lat1 = DegreesToRadians(pt1.Latitude);
            double lon2 = DegreesToRadians(pt2.Longitude);
            double lat2 = DegreesToRadians(pt2.Latitude);
            double mybrg = Math.Atan2(Math.Sin(lon2 - lon1) * Math.Cos(lat2),
                    Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(lon2 - lon1));
            return mybrg;
        }
        /// <summary>
        /// Shoelace centroid that treats longitude and latitude as planar. The loop does not wrap
        /// from last to first, so the ring must repeat its first point at the end. Zero area, such
        /// as collinear points or fewer than 3 points, divides by zero.
        /// </summary>
        public static GeoCoordinate Calc_Centroid(List<GeoCoordinate> points)
        {
            double area = 0.0;
            double cx = 0.0;
            double cy = 0.0;

            for (int i = 0; i < points.Count - 1; ++i)
            {
                area += points[i].Longitude * points[i + 1].Latitude - points[i + 1].Longitude * points[i].Latitude;
            }
            // The summed cross products equal twice the signed area, and the centroid is the sum
            // divided by 6 × area, so the factor here is 3.
            area *= 3.0;

            for (int i = 0; i < points.Count - 1; ++i)
            {
                cx += (points[i].Longitude + points[i + 1].Longitude) * (points[i].Longitude * points[i + 1].Latitude - points[i + 1].Longitude * points[i].Latitude);
                cy += (points[i].Latitude + points[i + 1].Latitude) * (points[i].Longitude * points[i + 1].Latitude - points[i + 1].Longitude * points[i].Latitude);
            }

            cx /= area;
            // Longitude is folded back into -180..180.
            cx %= 360;

            if (cx > 180.0)
            {
                cx -= 360;
            }
            else if (cx < -180)
            {
                cx = 360 + cx;
            }

            cy /= area;
            cy %= 360;
            // Latitude is folded by reflection about ±90 and the sign is restored afterwards. For
            // example, 100 becomes 80.
            int sign = (cy < 0.0) ? -1 : 1;
            cy = Math.Abs(cy);
            if (cy > 270.0)
            {
                cy -= 360.0;
            }
            else if (cy > 90.0)
            {
                cy = 180.0 - cy;
            }
            else if (cy < -270.0)
            {
                cy = 360.0 + cy;
            }
            else if (cy < -90.0)
            {
                cy = -180.0 - cy;
            }
            cy *= sign;

            return new GeoCoordinate(cy, cx);
        }



        public static double ToRadian(double val)
        {
            return val * (Math.PI / 180);
        }

        public static double ToDegree(double val)
        {
            return val * 180 / Math.PI;
        }

        public static double DiffRadian(double val1, double val2)
        {
            return ToRadian(val2) - ToRadian(val1);
        }

        public static double CalcDistance(GeoCoordinate p1, GeoCoordinate p2)
        {
            // Haversine distance in km on a 6367 km sphere.
            return CalcDistance(p1.Latitude, p1.Longitude, p2.Latitude, p2.Longitude, EarthRadiusInKilometers);
        }

        public static double Bearing(GeoCoordinate p1, GeoCoordinate p2)
        {
            // GeoCoordinates hold degrees, and the overload below works in radians.
            return Bearing(ToRadian(p1.Latitude), ToRadian(p1.Longitude), ToRadian(p2.Latitude), ToRadian(p2.Longitude));
        }
        public static double CalcDistance(double lat1, double lng1, double lat2, double lng2, double radius)
        {

            // Math.Min clamps the Asin argument to 1, so floating-point rounding on near-antipodal
            // points cannot make Asin return NaN.
            return (radius * 2 * Math.Asin(Math.Min(1, Math.Sqrt((Math.Pow(Math.Sin((GPS.DiffRadian(lat1, lat2)) / 2.0), 2.0) + Math.Cos(GPS.ToRadian(lat1)) * Math.Cos(GPS.ToRadian(lat2)) * Math.Pow(Math.Sin((GPS.DiffRadian(lng1, lng2)) / 2.0), 2.0))))));
        }

        public static double Bearing(double lat1, double lng1, double lat2, double lng2)
        {
            double dPhi = lng2 - lng1;
            // q is the stretched-latitude difference used for a rhumb-line bearing.
            double q = Math.Log(Math.Tan(lat2 / 2 + Math.PI / 4) / Math.Tan(lat1 / 2 + Math.PI / 4));

            // if dLon over 180° take shorter rhumb across 180° meridian:
            if (Math.Abs(dPhi) > Math.PI)
            {
                // Wraps the longitude difference so the rhumb line goes the short way across the
                // ±180° meridian.
                dPhi = dPhi > 0 ? -(2 * Math.PI - dPhi) : (2 * Math.PI + dPhi);
            }
            double brng = GPS.ToDegree(Math.Atan2(dPhi, q));
            return brng;
        }
    }
}
