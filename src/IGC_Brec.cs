/*
 * Splits one B-record line by fixed columns: latitude 7–14, longitude 15–23, alt_baro 25–29 and
 * alt_gps 30–34. The point carries alt_gps.
 */
using System.Device.Location;

namespace KML_Tool
{
    class IGC_BRec
    {
        protected GeoCoordinate point;
        protected int alt_baro;
        protected int alt_gps;

        public IGC_BRec(string brec)
        {
            alt_baro = int.Parse(brec.Substring(25, 5));
            alt_gps = int.Parse(brec.Substring(30, 5));
            point = new GeoCoordinate(GPS.Convert_To_DD(brec.Substring(7, 8), 10),
                GPS.Convert_To_DD(brec.Substring(15, 9), 10), alt_gps);
        }
    }
}
