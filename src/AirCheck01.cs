/*
 * Builds one JavaScript function that draws airspace polygons on a Google map with a hover info
 * box. The point, arc and circle methods fill a pending vertex list. Add_Polygon turns that list
 * into a stored fragment with colours, bounds, altitudes, dates and an info box hook, then clears
 * the list. Generate_Javascript emits the info box setup and every fragment, registered under a
 * key built from the dates given to the last Add_Polygon call.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;

namespace KML_Tool
{
    class AirCheck01
    {
        /// <summary>
        /// Pending vertices of the current polygon; every Add_Polygon call clears them.
        /// </summary>
        private List<GeoCoordinate> points = new List<GeoCoordinate>();
        private List<string> polygons = new List<string>();
        /// <summary>
        /// Class code to the options spliced into each google.maps.Polygon literal; Other must
        /// remain, as unknown codes are looked up under it.
        /// </summary>
        private Dictionary<string, string> polygonFormats = new Dictionary<string, string>();
        /// <summary>
        /// Dates from the most recent Add_Polygon call, even one with no points; only
        /// Generate_Javascript reads them, to name the output function.
        /// </summary>
        string _startYYYYMMDD = "";
        string _endYYYYMMDD = "";

        public AirCheck01()
        {
            polygonFormats.Clear();
            polygonFormats.Add("A", "fillColor: '#00FF00', strokeColor: '#FF0000', fillOpacity: 0.10");
            polygonFormats.Add("B", "fillColor: '#00FF01', strokeColor: '#FF0001', fillOpacity: 0.11");
            polygonFormats.Add("C", "fillColor: '#00FF02', strokeColor: '#FF0002', fillOpacity: 0.12");
            polygonFormats.Add("D", "fillColor: '#00FF03', strokeColor: '#FF0003', fillOpacity: 0.13");
            polygonFormats.Add("E", "fillColor: '#00FF04', strokeColor: '#FF0004', fillOpacity: 0.14");
            polygonFormats.Add("F", "fillColor: '#00FF05', strokeColor: '#FF0005', fillOpacity: 0.15");
            polygonFormats.Add("G", "fillColor: '#00FF06', strokeColor: '#FF0006', fillOpacity: 0.16");
            polygonFormats.Add("P", "fillColor: '#00FF07', strokeColor: '#FF0007', fillOpacity: 0.17");
            polygonFormats.Add("Q", "fillColor: '#FF0000', strokeColor: '#FF0000', fillOpacity: 0.18");
            polygonFormats.Add("R", "fillColor: '#00FF09', strokeColor: '#FF0009', fillOpacity: 0.19");
            polygonFormats.Add("W", "fillColor: '#00FF0A', strokeColor: '#FF000A', fillOpacity: 0.20");
            polygonFormats.Add("CTR", "fillColor: '#00FF0B', strokeColor: '#FF000B', fillOpacity: 0.21");
            polygonFormats.Add("CTZ", "fillColor: '#00FF0C', strokeColor: '#FF000C', fillOpacity: 0.22");
            polygonFormats.Add("GP", "fillColor: '#00FF0D', strokeColor: '#FF000D', fillOpacity: 0.23");
            polygonFormats.Add("Danger", "fillColor: '#FFFFFF', strokeColor: '#FF000E', fillOpacity: 0.24");
            polygonFormats.Add("T", "fillColor: '#00FF0F', strokeColor: '#FF000F', fillOpacity: 0.25");
            polygonFormats.Add("Other", "fillColor: '#00FF0F', strokeColor: '#FF000F', fillOpacity: 0.25");
        }

        /// <summary>
        /// Records the dates and clears the pending list in every case, but stores a fragment only
        /// when at least one vertex is pending.
        /// </summary>
        public void Add_Polygon(string polygonName, string classCode, double baseInFeet, double topInFeet, string startYYYYMMDD = "", string endYYYYMMDD = "")
        {
            _startYYYYMMDD = startYYYYMMDD;
            _endYYYYMMDD = endYYYYMMDD;
            if (points.Count > 0)
            {
                string p = "";
                string googlePoints = "";
                // The bounds are the northern, southern, western and eastern extremes, so the
                // south-west corner is bottom-left and the north-east corner top-right.
                double topLatitude = points[0].Latitude;
                double leftLongitude = points[0].Longitude;
                double bottomLatitude = topLatitude;
                double rightLongitude = leftLongitude;

                foreach (GeoCoordinate pt in points)
                {
                    if (topLatitude < pt.Latitude) { topLatitude = pt.Latitude; }
                    if (leftLongitude > pt.Longitude) { leftLongitude = pt.Longitude; }
                    if (bottomLatitude > pt.Latitude) { bottomLatitude = pt.Latitude; }
                    if (rightLongitude < pt.Longitude) { rightLongitude = pt.Longitude; }
                }
                // Backslashes are doubled because the path is placed in a single-quoted JavaScript
                // string, where a lone one would start an escape.
                googlePoints = GooglePoints.Encode(points).Replace(@"\", @"\\");
                // An apostrophe would close the JavaScript string the name is written into, so it
                // is turned into a hyphen.
                polygonName = polygonName.Replace("'", "-");
                p += "// " + polygonName + "\r\n" +

                    "var polygon = new google.maps.Polygon({\r\n" +
                    "path: google.maps.geometry.encoding.decodePath('" + googlePoints + "'),\r\n" +
                    "map: map,\r\n" +
                    "strokeOpacity: 0.5,\r\n" +
                    "strokeWeight: 1,\r\n" +
                    // Codes without a format of their own, such as Z or N, take the Other one.
                    (polygonFormats.ContainsKey(classCode) ? polygonFormats[classCode] : polygonFormats["Other"]) + "});\r\n" +
                    "polygon.bounds = new google.maps.LatLngBounds(new google.maps.LatLng(" + bottomLatitude.ToString(CultureInfo.InvariantCulture) + "," + leftLongitude.ToString(CultureInfo.InvariantCulture) + "), new google.maps.LatLng(" + topLatitude.ToString(CultureInfo.InvariantCulture) + "," + rightLongitude.ToString(CultureInfo.InvariantCulture) + "));\r\n";

                // Numbers are written with a decimal point whatever the culture, as JavaScript
                // needs.
                p += "polygon.altLow = " + baseInFeet.ToString(CultureInfo.InvariantCulture) +
                    ";\r\npolygon.altHigh = " + topInFeet.ToString(CultureInfo.InvariantCulture) +
                    ";\r\npolygon.startDate = \"" + startYYYYMMDD + "\";" +
                    "\r\npolygon.endDate = \"" + endYYYYMMDD + "\";" +
                    "\r\n";

                // attachPolygonInfoBox exists only inside the function Generate_Javascript writes,
                // so fragments work only there; GP keeps its own colours but is reported as class
                // P.
                p += "attachPolygonInfoBox(polygon, infoBox, '" + polygonName + "');\r\npolygon.airspaceClass=\"" + (classCode == "GP" ? "P" : classCode) + "\";\r\npolygons.push(polygon);\r\n\r\n";

                polygons.Add(p);
            }
            points.Clear();
        }

        public void Add_Point(GeoCoordinate pt)
        {
            // Copies only latitude and longitude into a new coordinate, so the caller's object is
            // not shared.
            points.Add(new GeoCoordinate(pt.Latitude, pt.Longitude));
        }

        public void Add_Point(string lat, string lon)
        {
            points.Add(new GeoCoordinate(GPS.Convert_To_DD(lat, 10), GPS.Convert_To_DD(lon, 10)));
        }

        public void Add_Arc(GeoCoordinate centrePoint, GeoCoordinate startPoint, GeoCoordinate endPoint, string rotation, int degreePerStep)
        {
            // Metres from GetDistanceTo become kilometres. The start point alone sets the radius,
            // and the end point is appended exactly.
            double radiusKm = centrePoint.GetDistanceTo(startPoint) / 1000;
            Add_Arc(centrePoint, startPoint, endPoint, rotation, radiusKm, degreePerStep);
        }

        public void Add_Arc(GeoCoordinate centrePoint, GeoCoordinate startPoint, GeoCoordinate endPoint, string rotation, double radiusKm, int degreePerStep)
        {
            // CIRCLE ignores both end points and draws a full clockwise ring.
            if (rotation == "CIRCLE")
            {
                Add_Arc(centrePoint, 0, 360, "CLOCKWISE", radiusKm, degreePerStep);
            }
            else
            {
                double deg1 = GPS.RadiansToDegrees(GPS.Calc_Bearing(centrePoint, startPoint));
                double deg2 = GPS.RadiansToDegrees(GPS.Calc_Bearing(centrePoint, endPoint));
                // Any rotation except CLOCKWISE and CIRCLE goes anticlockwise.
                int signDegree = (rotation == "CLOCKWISE" ? 1 : -1);

                Add_Point(startPoint);

                // Intermediate points are added only when the gap is more than two steps. For
                // example, 10° to 30° with a 5° step gives 15°..25°, so the exact start and end
                // points are not duplicated. The gap is measured in the direction of rotation, so
                // a reflex arc goes the long way round.
                if ((signDegree * (deg2 - deg1) + 360) % 360 > (2 * Math.Abs(degreePerStep)))
                {
                    // Anticlockwise from 30° to 10° with 5° steps: (20 + 360) % 360 = 20 > 10, so
                    // the inner arc runs 25° to 15°, adding 25, 20 and 15 between the exact ends.
                    Add_Arc(centrePoint, deg1 + (signDegree * degreePerStep), deg2 - (signDegree * degreePerStep), rotation, radiusKm, degreePerStep);
                }

                Add_Point(endPoint);
            }
        }


        public void Add_Arc(GeoCoordinate centrePoint, double degreeStart, double degreeEnd, string rotation, double radiusKm, int degreePerStep)
        {
            // The sign of the step is reset here and chosen below from the rotation, so only its
            // size matters.
            degreePerStep = Math.Abs(degreePerStep);
            double degree;
            double totalDegree = degreeEnd - degreeStart;
            if (rotation == "CLOCKWISE")
            {
                // Adds full turns until the span is not negative; an exact 360 is kept, closing a
                // ring on its first point.
                while (totalDegree < 0) { totalDegree += 360; }
            }
            else
            {
                // One subtraction makes a positive span negative, and the negated step walks the
                // bearing downwards.
                if (totalDegree > 0) { totalDegree -= 360; }
                degreePerStep = -degreePerStep;
            }

            // Rounds to the nearest count, halves to even. Anticlockwise 10° to 350° with 5°
            // steps: -20 / -5 = 4, so points at 10, 5, 0, -5 and -10.
            int i = Convert.ToInt32(Math.Abs(totalDegree / degreePerStep));
            degree = degreeStart;
            // Inclusive, so i + 1 points are added.
            for (int j = 0; j <= i; j++)
            {
                points.Add(GPS.Calc_Point(centrePoint, degree, radiusKm));
                degree += degreePerStep;
            }
        }

        public void Add_Circle(GeoCoordinate centrePoint, double radiusKm, int degreePerStep)
        {
            // Same ring as rotation CIRCLE: 0° to 360° clockwise.
            Add_Arc(centrePoint, 0, 360, "CLOCKWISE", radiusKm, degreePerStep);
        }

        public string Generate_Javascript()
        {
            string p;
            // A non-empty end date gives airspace_temp_functions[start_TEMP], otherwise
            // airspace_functions[start_AIRSPACE]; for example, start 12345678 with an end date
            // gives 12345678_TEMP.
            if (_endYYYYMMDD.Length > 0)
            {
                p = "airspace_temp_functions['" + _startYYYYMMDD + "_TEMP'] = function (map) {\r\n";
            }
            else
            {
                p = "airspace_functions['" + _startYYYYMMDD + "_AIRSPACE'] = function (map) {\r\n";
            }
            // Sets up one hidden InfoBox opened on the map. Hovering a polygon thickens its
            // outline and shows its name at the cursor, and moving the mouse moves the box.
            // Leaving restores the 0.5 opacity and weight 1 set in Add_Polygon.
            p += "var polygons = [];\r\n" +
                "var polygon;\r\n" +
                "var infoBoxOptions = {\r\n" +
                "content: 'None',\r\n" +
                "boxStyle: {\r\n" +
                "border: '2px solid black',\r\n" +
                "color: '#000000',\r\n" +
                "textAlign: 'left',\r\n" +
                "fontSize: '9pt',\r\n" +
                "fontWeight: 'bold',\r\n" +
                "padding: '2px'\r\n" +
                "},\r\n" +
                "disableAutoPan: true,\r\n" +
                "pixelOffset: new google.maps.Size(12, 12),\r\n" +
                "position: new google.maps.LatLng(0, 0),\r\n" +
                "closeBoxURL: '',\r\n" +
                "isHidden: true,\r\n" +
                "pane: 'floatPane',\r\n" +
                "enableEventPropagation: true\r\n" +
                "};\r\n" +

                "var infoBox = new InfoBox(infoBoxOptions);\r\n" +
                "infoBox.open(map);\r\n" +

                "function attachPolygonInfoBox(polygon, infoBox, html) {\r\n" +
                "polygon.infoBox = infoBox;\r\n" +
                "polygon.infoBoxText = html;\r\n" +
                "var boxStyle = {\r\n" +
                "border: '2px solid black',\r\n" +
                "background: polygon.fillColor,\r\n" +
                "color: '#000000',\r\n" +
                "textAlign: 'left',\r\n" +
                "fontSize: '9pt',\r\n" +
                "fontWeight: 'bold',\r\n" +
                "padding: '2px'\r\n" +
                "};\r\n" +
                "google.maps.event.addListener(polygon, 'mouseover',\r\n" +
                "function(e) {\r\n" +
                "var latLng = e.latLng;\r\n" +
                "this.setOptions({strokeOpacity: 1.0, strokeWeight: 5});\r\n" +
                "this.infoBox.setPosition(latLng);\r\n" +
                "this.infoBox.setContent(polygon.infoBoxText);\r\n" +
                "this.infoBox.setOptions({boxStyle: boxStyle});\r\n" +
                "this.infoBox.show();\r\n" +
                "});\r\n" +
                "google.maps.event.addListener(polygon, 'mousemove',\r\n" +
                "function(e) {\r\n" +
                "var latLng = e.latLng;\r\n" +
                "this.infoBox.setPosition(latLng);\r\n" +
                "});\r\n" +
                "google.maps.event.addListener(polygon, 'mouseout',\r\n" +
                "function() {\r\n" +
                "this.setOptions({strokeOpacity: 0.5, strokeWeight: 1});\r\n" +
                "polygon.infoBox.hide();\r\n" +
                "});\r\n" +
                "}\r\n" +
                "//POLYGONS START\r\n";

            // Fragments go out in insertion order, each followed by a blank line; empty ones are
            // skipped.
            for (int i = 0; i < polygons.Count; i++)
            {
                if (polygons[i].Length > 0)
                {
                    p += polygons[i] + "\r\n";
                }
            }

            p += "//POLYGONS END\r\n" +
                "return polygons;\r\n" +
                "}";

            return p;
        }
    }
}
