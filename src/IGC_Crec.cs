/*
 * Builds a waypoint from one C-record line: latitude from columns 1–8, longitude from 9–17, with
 * no altitude.
 */
using System.Device.Location;

namespace KML_Tool
{
    class IGC_CRec
    {
        protected GeoCoordinate waypoint;

        public IGC_CRec(string crec)
        {
            waypoint = new GeoCoordinate(GPS.Convert_To_DD(crec.Substring(1, 8), 10),
                GPS.Convert_To_DD(crec.Substring(9, 9), 10));
        }
    }
}
