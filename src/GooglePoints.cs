/*
 * Converts between GeoCoordinate sequences and encoded polyline text. Each latitude and longitude
 * is scaled by 100000, rounded and stored as the difference from the previous point, with its sign
 * folded into the lowest bit, then written as 5-bit groups offset by 63. Decode yields points
 * lazily from running totals, and Encode keeps the previous rounded values for the next
 * difference. Altitude is neither written nor read.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Text;

namespace KML_Tool
{
    public static class GooglePoints
    {
        /// <summary>
        /// As an iterator, nothing here runs until the result is first enumerated, not even the
        /// null-or-empty check.
        /// </summary>
        public static IEnumerable<GeoCoordinate> Decode(string encodedPoints)
        {
            if (String.IsNullOrEmpty(encodedPoints))
                throw new ArgumentNullException("encodedPoints");

            char[] polylineChars = encodedPoints.ToCharArray();
            int index = 0;

            int currentLat = 0;
            int currentLng = 0;
            int next5bits;
            int sum;
            int shifter;

            while (index < polylineChars.Length)
            {
                // calculate next latitude
                sum = 0;
                shifter = 0;
                do
                {
                    // Each character minus 63 holds five data bits, lowest group first, plus 32
                    // when another group follows.
                    next5bits = polylineChars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylineChars.Length);

                // A latitude with no characters left for its longitude is dropped.
                if (index >= polylineChars.Length)
                    break;

                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                //calculate next longitude
                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = polylineChars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylineChars.Length);

                if (index >= polylineChars.Length && next5bits >= 32)
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                yield return new GeoCoordinate() { Latitude = currentLat / 1E5, Longitude = currentLng / 1E5 };
            }
        }
        public static String Encode(IEnumerable<GeoCoordinate> points)
        {
            var str = new StringBuilder();
            var prevLat = 0;
            var prevLng = 0;
            Action<int> processDiff = diff =>
            {
                // Folding puts the sign in bit 0: -1 becomes 1 and is written '@', while +1
                // becomes 2 and is written 'A'.
                var val = diff << 1;
                if (diff < 0) val = ~val;
                while (val >= 0x20)
                {
                    str.Append((char)((0x20 | (val & 0x1f)) + 63));
                    val >>= 5;
                }
                str.Append((char)(val + 63));
            };
            int currentLat, currentLng;
            foreach (GeoCoordinate p in points)
            {
                currentLat = (int)Math.Round(p.Latitude * 1E5);
                currentLng = (int)Math.Round(p.Longitude * 1E5);
                processDiff(currentLat - prevLat);
                processDiff(currentLng - prevLng);
                prevLat = currentLat;
                prevLng = currentLng;
            }
            return str.ToString();
        }

    }
}
