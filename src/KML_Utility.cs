/*
 * Turns lists of GeoCoordinate points into KML markup for polygons, circles, arcs and line
 * strings, and writes complete layered KML documents to a stream. The Arc overloads produce the
 * geometry by stepping around a centre at a fixed angle through GPS.Calc_Point. The KML_Polygon
 * overloads turn that geometry into markup, using the Open and Close helpers for Placemark and
 * Polygon elements. Every Open helper leaves its elements unclosed, so each call must be paired
 * with its Close helper in nesting order, and a full document is KML_Header, then the content,
 * then KML_Footer. Write_KML_To_File first groups polygons into layer and category folders through
 * delegates the caller supplies, and integer style indexes are wrapped modulo styleCount onto the
 * Style0 to Style11 maps the header defines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Device.Location;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Security;

namespace KML_Tool
{
    /// <summary>
    /// Holds no mutable state of its own; the only shared value is the styleCount constant.
    /// </summary>
    public static class KML_Utility
    {
        // The current GoogleEarth implementation only has 12 styles

        public const int styleCount = 12;

        /// <summary>
        /// Returns the names of every layer a polygon belongs to; BuildLayers stores the polygon
        /// once for each name returned, so an empty list leaves the polygon out of the output
        /// entirely.
        /// </summary>
        public delegate List<string> CalcLayersDelegate(KML_Polygon polygon);
        /// <summary>
        /// Returns the polygon to store under the given layer name; BuildLayers keeps what this
        /// returns, but it still picks the category from the original polygon.
        /// </summary>
        public delegate KML_Polygon CalcPolygonDelegate(KML_Polygon polygon, string layer);

        // Build the layer data from a flat list of polygons


        private static List<KML_Layer> BuildLayers(List<KML_Polygon> polygons, CalcLayersDelegate CalcLayers, CalcPolygonDelegate CalcPolygon)
        {
            // Groups polygons into layers, and within each layer into categories, using linear
            // Find lookups by name. A new layer is built by the KML_Layer constructor from the
            // first polygon that lands in it. Later polygons join an existing category whose name
            // equals the source polygon's category, or start a new one. Layers stay in first-seen
            // order, and Write_KML_To_File sorts them later.
            List<KML_Layer> layers = new List<KML_Layer>();
            KML_Polygon renamedPolygon;
            KML_Layer thisLayer;
            KML_Category thisCategory;

            foreach (KML_Polygon p in polygons)
            {
                // CalcLayers runs once per input polygon and CalcPolygon once per name it returns,
                // so a polygon placed in three layers yields three stored polygons.
                foreach (string layerName in CalcLayers(p))
                {
                    // Prepend the current layer name so the lowest
                    // level object is sorted correctly.

                    renamedPolygon = CalcPolygon(p, layerName);

                    // Find the right layer in the layer list

                    thisLayer = layers.Find(l => l.name == layerName);

                    // Layer names are matched with string ==, which is ordinal and case-sensitive,
                    // so "North" and "north" become two separate layers.
                    if (thisLayer == null)
                        layers.Add(new KML_Layer(layerName, renamedPolygon));
                    else
                    {
                        // Find the right category in the layer

                        thisCategory = thisLayer.categories.Find(c => c.name == p.category);

                        // The category is looked up by p.category from the input polygon, not by
                        // the category of renamedPolygon.
                        if (thisCategory == null)
                            thisLayer.categories.Add(new KML_Category(renamedPolygon));
                        else
                            thisCategory.polygons.Add(renamedPolygon);
                    }
                }
            }
            // An empty input list gives an empty result, and Write_KML_To_File then writes only
            // the empty wrapper folder.
            return layers;
        }


        /// <summary>
        /// Copies only latitude and longitude into a new GeoCoordinate, so properties such as
        /// altitude and accuracy are not carried over. Arc uses it so the start and end points it
        /// returns share no instance with the caller's objects.
        /// </summary>
        public static GeoCoordinate Point(GeoCoordinate pt)
        {
            return new GeoCoordinate(pt.Latitude, pt.Longitude);
        }

        /// <summary>
        /// Returns a standard GeoCoordinate point from a formatted latitude and longitude string.
        /// </summary>
        /// <param name="lat">Latitude string</param>
        /// <param name="lon">Longitude string</param>
        /// <returns>GeoCoordinate</returns>
        /// 
        public static GeoCoordinate Point(string lat, string lon)
        {
            // Both strings pass through GPS.Convert_To_DD with the same second argument, and
            // latitude goes first, as the GeoCoordinate constructor expects.
            return new GeoCoordinate(GPS.Convert_To_DD(lat, 10), GPS.Convert_To_DD(lon, 10));
        }

        /// <summary>
        /// Returns a list of geocoordinates of a defined arc given coordinates relative to a centre point, and the upper and lower angular bounds.
        /// </summary>
        /// <param name="centrePoint">The central coordinate</param>
        /// <param name="startPoint">The start coordinate</param>
        /// <param name="endPoint">The end coordinate</param>
        /// <param name="degreePerStep">The angular resolution to use</param>
        /// <param name="rotation"></param>
        /// <returns>List of geocoordinates</returns>
        /// 

        public static List<GeoCoordinate> Arc(GeoCoordinate centrePoint, GeoCoordinate startPoint, GeoCoordinate endPoint, string rotation, int degreePerStep = 10)
        {
            // GetDistanceTo returns metres, the unit the other overloads take for radius. The
            // inner steps therefore follow the start point's distance, while an end point at a
            // different distance still appears at its own position.
            double radius = centrePoint.GetDistanceTo(startPoint);
            return Arc(centrePoint, startPoint, endPoint, rotation, degreePerStep, radius);
        }

        /// <summary>
        /// Builds an arc whose first and last entries are the exact given coordinates, with the
        /// points in between produced by the angle-based overload at radius metres. "CIRCLE"
        /// ignores both points and returns a closed ring, "CLOCKWISE" turns by increasing bearing,
        /// and any other string is treated as anticlockwise.
        /// </summary>
        public static List<GeoCoordinate> Arc(GeoCoordinate centrePoint, GeoCoordinate startPoint, GeoCoordinate endPoint, string rotation, int degreePerStep = 10, double radius = 500.0)
        {
            List<GeoCoordinate> points = new List<GeoCoordinate>();

            // Full circle - no start and end are required

            if (rotation == "CIRCLE")
                points.AddRange(Arc(centrePoint, 0, 360, "CLOCKWISE", degreePerStep, radius));
            else
            {
                // Get the bearings

                double startAngle = GPS.RadiansToDegrees(GPS.Calc_Bearing(centrePoint, startPoint));
                // The span test measures end minus start in the turning direction. Because C# %
                // keeps the sign of the dividend, adding 360 first keeps the value non-negative as
                // long as the bearings differ by less than 360. Example, anticlockwise from 90 to
                // 30: -1 × -60 + 360 = 420, and 420 % 360 = 60, which is above the 20 needed for
                // 10° steps. The inner call then runs from 80 down to 40 and adds 5 points. It is
                // trimmed by one step at each end so it does not repeat the start and end points.
                double endAngle = GPS.RadiansToDegrees(GPS.Calc_Bearing(centrePoint, endPoint));

                // Find the rotation sign

                int rotationSign = (rotation == "CLOCKWISE") ? 1 : -1;

                // Add the start

                points.Add(Point(startPoint));

                // Add the middle parts - regardless of obtuse or reflex arc, as the span is
                // measured in the direction of rotation

                if ((rotationSign * (endAngle - startAngle) + 360) % 360 > (2 * Math.Abs(degreePerStep)))
                    points.AddRange(Arc(centrePoint, startAngle + (rotationSign * degreePerStep), endAngle - (rotationSign * degreePerStep), rotation, degreePerStep, radius));

                // Add the end

                points.Add(Point(endPoint));
            }
            // Start bearing 30, end 90, clockwise, 10° steps: the inner call covers 40 to 80,
            // giving 5 points, plus start and end for 7. When the arc spans no more than two steps
            // in its direction, only the start and end points are returned.
            return points;
        }

        /// <summary>
        /// Get an arc going from a startAngle to an endAngle about a centrePoint. Used to construct an arc going from A to B through X degrees.
        /// </summary>
        /// <param name="centrePoint">The point which to define the arc within</param>
        /// <param name="degreeStart">The lower angle to bound the arc by</param>
        /// <param name="degreeEnd">The upper angle to bound the arc by</param>
        /// <param name="degreePerStep">The number of steps to divide the arc into</param>
        /// <param name="radius">The radius from the centrePoint in metres</param>
        /// <param name="rotation">Clockwise of anticlockwise</param>
        /// <returns></returns>
        /// 

        public static List<GeoCoordinate> Arc(GeoCoordinate centrePoint, double degreeStart, double degreeEnd, string rotation, int degreePerStep = 10, double radius = 500.0)
        {
            // Places points from degreeStart towards degreeEnd, one every degreePerStep degrees,
            // via GPS.Calc_Point at a fixed radius. The first point is always at degreeStart. The
            // last sits at degreeStart plus the step times the iteration count, which equals
            // degreeEnd only when the range is a whole number of steps. The 0 to 360 callers rely
            // on the first and last points sharing a bearing to close the ring.
            List<GeoCoordinate> points = new List<GeoCoordinate>();

            int iterations;
            // A positive HorizontalAccuracy on the centre overrides the radius argument and is
            // treated as metres like radius. Zero, negative or NaN accuracy makes the comparison
            // false, so radius is used instead. Either value is divided by 1000 into kilometres
            // before it reaches Calc_Point.
            double degrees, radiusInKm, degreeRange;

            // If point accuracy is defined then set the radius to that otherwise
            // used the given radius

            radiusInKm = centrePoint.HorizontalAccuracy > 0 ? centrePoint.HorizontalAccuracy / 1000.0 : radius / 1000.0;
            // The step's sign is set from the rotation string below, so the caller's sign is
            // discarded: -10 with CLOCKWISE steps the same way as 10.
            degreePerStep = Math.Abs(degreePerStep);

            // Get the delta between the start and end

            degreeRange = degreeEnd - degreeStart;

            // Check that the bearing range if valid

            if (rotation == "CLOCKWISE")
            {
                while (degreeRange < 0) degreeRange = 360 + degreeRange;
            }
            else
            {
                // Clockwise ranges are made non-negative by repeatedly adding 360. Anticlockwise
                // ranges are made non-positive by a single subtraction, and the step is negated to
                // match. Start 350, end 10 clockwise: -340 becomes 20, which is two steps.
                // Anticlockwise 0 to 360 gives 360 - 360 = 0, so only one point results. Any
                // string other than "CLOCKWISE" takes this branch.
                if (degreeRange > 0) degreeRange -= 360;
                degreePerStep = -degreePerStep;
            }

            // Get the arc segments

            iterations = Convert.ToInt32(Math.Abs(degreeRange / degreePerStep));

            // Starting at a, increment on the range / iterations to get the arc segments

            degrees = degreeStart;

            // Iterations come from Convert.ToInt32, which rounds to the nearest integer with
            // halves going to even. From 0, 25° at 10° per step is 2.5, giving 2 steps and points
            // at 0, 10 and 20, while 35° gives 4 steps ending at 40. The loop runs iterations + 1
            // times, so 0 to 360 at 10° yields 37 points. A zero step divides by zero, and
            // Convert.ToInt32 throws OverflowException on the resulting infinity or NaN.
            for (int i = 0; i <= iterations; i++)
            {
                points.Add(GPS.Calc_Point(centrePoint, degrees, radiusInKm));
                // Degrees accumulate without wrapping, so anticlockwise arcs can go below 0 and
                // clockwise ones past 360, and Calc_Point receives those raw values.
                degrees += degreePerStep;
            }
            return points;
        }

        /// <summary>
        /// Gets a circle of coordinates given a centre point and radius
        /// </summary>
        /// <param name="centrePoint">The central point to generate the circle around</param>
        /// <param name="degreePerStep">The angular resolution to use</param>
        /// <param name="radius">The radius from the centrePoint in metres</param>
        /// <returns></returns>

        public static List<GeoCoordinate> Circle(GeoCoordinate centrePoint, int degreePerStep = 10, double radius = 500.0)
        {
            // Returns 360 / step + 1 points, the last repeating the first bearing so the ring
            // closes. With a 7° step, 51.4 rounds to 51 and the last point lands at 357°, so that
            // ring is not closed.
            return Arc(centrePoint, 0, 360, "CLOCKWISE", degreePerStep, radius);
        }

        /// <summary>
        /// Builds a circle in a KML standard formats
        /// </summary>
        /// <param name="centrePoint">The central point to generate the circle around</param>
        /// <param name="degreePerStep">The angular resolution to use</param>
        /// <param name="radius">The radius from the centrePoint in metres</param>
        /// <param name="placemarkName">Adds a placemark and names it of specified name</param>
        /// <param name="styleIndex">Index of the style of the circle, default is 0 index.</param>
        /// <param name="_3D">Whether to render in 3D</param>
        /// <param name="baseInMetres">Bottom of the polygon</param>
        /// <param name="topInMetres">Top of the polygon in metres</param>
        /// <returns></returns>
        public static string KML_Circle(GeoCoordinate centrePoint, int degreePerStep = 10, double radius = 500.0, string placemarkName = "", int styleIndex = 0, bool _3D = false, double baseInMetres = 0, double topInMetres = 0)
        {
            // styleIndex is passed as an int, which selects the overload that maps it to a Style0
            // to Style11 name. A 2D circle is drawn flat at topInMetres, which defaults to 0.
            return KML_Polygon(Arc(centrePoint, 0, 360, "CLOCKWISE", degreePerStep, radius), _3D, baseInMetres, topInMetres, placemarkName, styleIndex);
        }

        /// <summary>
        /// Builds a list of circles in KML standard format from a list of centrepoints
        /// </summary>
        /// <param name="centrePoints"></param>
        /// <param name="degreePerStep"></param>
        /// <param name="radius"></param>
        /// <param name="placemarkName"></param>
        /// <param name="styleIndex"></param>
        /// <param name="_3D"></param>
        /// <param name="baseInMetres"></param>
        /// <param name="topInMetres"></param>
        /// <returns></returns>

        public static string KML_Circles(List<GeoCoordinate> centrePoints, int degreePerStep = 10, double radius = 500.0, string placemarkName = "", int styleIndex = 0, bool _3D = false, double baseInMetres = 0, double topInMetres = 0)
        {
            // An empty list returns an empty string even when a placemark name is given, so no
            // unmatched placemark tags are written.
            if (centrePoints.Count == 0) return "";

            StringBuilder KMLFile = new StringBuilder();

            // Open placemark folder

            if (placemarkName.Length > 0)
                KMLFile.AppendLine(KML_Placemark_Open(placemarkName, styleIndex));

            // for each point add a circle polygon to the folder

            foreach (GeoCoordinate p in centrePoints)
            {
                // Each circle gets an empty name, so none opens its own placemark. With
                // placemarkName set, all circles share one placemark and its MultiGeometry, styled
                // by the outer styleIndex; without it they are bare polygons.
                KMLFile.AppendLine(KML_Polygon(Arc(p, 0, 360, "CLOCKWISE", degreePerStep, radius), _3D, baseInMetres, topInMetres, "", 0));
            }

            // Close up placemark folder

            if (placemarkName.Length > 0)
                KMLFile.AppendLine(KML_Placemark_Close());

            return KMLFile.ToString();
        }


        /// <summary>
        /// Returns a standard KML polygon string from a list of coordinates.
        /// </summary>
        /// <param name="points">Coordinates</param>
        /// <param name="placemarkName">Optional name</param>
        /// <param name="styleIndex"></param>
        /// <returns></returns>
        /// 

        public static string KML_Polygon(List<GeoCoordinate> points, bool _3D = false, double bottom = 0, double top = 0, string placemarkName = "", int styleIndex = 0)
        {
            // Wraps the index onto the Style0 to Style11 ids that KML_Header defines, so 13 gives
            // Style1. C# % keeps the sign of a negative index, so -1 gives Style-1, which is not
            // among those ids.
            string placemarkStyle = $"Style{styleIndex % styleCount}";

            return KML_Polygon(points, _3D, bottom, top, placemarkName, placemarkStyle);
        }

        /// <summary>
        /// Writes one solid. When _3D is false it is a flat ring at top. When _3D is set and bottom
        /// is zero or less, it is a ring at top extruded to the ground, as KML extrusion does.
        /// Otherwise it is separate top and bottom rings joined by one wall polygon per consecutive
        /// pair of points. A non-empty placemarkName wraps everything in a single placemark
        /// labelled at the point from GPS.Calc_Centroid.
        /// </summary>
        public static string KML_Polygon(List<GeoCoordinate> points, bool _3D = false, double bottom = 0, double top = 0, string placemarkName = "", string placemarkStyle = "")
        {
            // No points means no output at all, the placemark included.
            if (points.Count == 0) return "";

            StringBuilder KMLFile = new StringBuilder();
            GeoCoordinate labelPoint;

            if (placemarkName.Length > 0)
            {
                // Calculate a nice label point for the name

                labelPoint = GPS.Calc_Centroid(points);

                // Create placemark

                KMLFile.AppendLine(KML_Placemark_Open(placemarkName, placemarkStyle, altitudeMode: "absolute", visible: true, labelPoint: labelPoint));
            }

            // Only the double? overload has a parameter named altitude, so these calls use the
            // per-point writer with every altitude forced to the given value.
            if (!_3D)
            {
                // Just create a 2D KML polygon

                KMLFile.AppendLine(KML_Polygon(points, altitude: top));
            }
            else
            {
                // Zero and negative bottoms both take the extrude path, so a bottom of 0 produces
                // one polygon rather than top, bottom and walls.
                if (bottom <= 0)
                {
                    // If no bottom, then just extrude the top.

                    KMLFile.AppendLine(KML_Polygon(points, altitude: top, extrude: true));
                }
                else
                {
                    // If there is a bottom, build top, edge and bottom.

                    // Add the top

                    KMLFile.AppendLine(KML_Polygon(points, altitude: top));

                    // Add the bottom

                    KMLFile.AppendLine(KML_Polygon(points, altitude: bottom));

                    // Add a face for each straight section

                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        // Walls only join points[i] to points[i + 1], so the edge from the last
                        // point back to the first gets a wall only if the list already ends with
                        // its first point. Write_KML_To_File and the 0 to 360 arcs arrange this. A
                        // closed ring of five points gives four walls.
                        KMLFile.AppendLine(KML_Polygon_Open());

                        // Each wall is a five-vertex ring: bottom, up to top, across to the next
                        // point's top, down, and back to the first bottom vertex to close the
                        // LinearRing. FormattableString.Invariant keeps '.' as the decimal
                        // separator whatever the machine's culture.
                        KMLFile.AppendLine(FormattableString.Invariant($"{points[i].Longitude},{points[i].Latitude},{bottom} "));
                        KMLFile.AppendLine(FormattableString.Invariant($"{points[i].Longitude},{points[i].Latitude},{top} "));
                        KMLFile.AppendLine(FormattableString.Invariant($"{points[i + 1].Longitude},{points[i + 1].Latitude},{top} "));
                        KMLFile.AppendLine(FormattableString.Invariant($"{points[i + 1].Longitude},{points[i + 1].Latitude},{bottom} "));
                        KMLFile.AppendLine(FormattableString.Invariant($"{points[i].Longitude},{points[i].Latitude},{bottom} "));

                        // Walls open no placemark of their own, so none is closed here; the
                        // surrounding placemark, if any, is closed once after all geometry.
                        KMLFile.AppendLine(KML_Polygon_Close());
                    }
                }
            }

            // End the placemark section

            if (placemarkName.Length > 0)
                KMLFile.AppendLine(KML_Placemark_Close());

            return KMLFile.ToString();
        }

        /// <summary>
        /// Writes a single Polygon with one coordinate line per point. A null altitude keeps each
        /// point's own Altitude, and any other value replaces them all. A named placemark is opened
        /// inside KML_Polygon_Open and closed by passing the same condition to KML_Polygon_Close,
        /// which keeps the tags paired.
        /// </summary>
        public static string KML_Polygon(List<GeoCoordinate> points, double? altitude = null, bool extrude = false, string placemarkName = "", string placemarkStyle = "")
        {
            if (points.Count == 0) return "";

            StringBuilder KMLFile = new StringBuilder();
            bool placemarkOpen = placemarkName.Length > 0;

            KMLFile.AppendLine(KML_Polygon_Open(extrude, placemarkName, placemarkStyle));

            // Supply the points in the slightly odd lon,lat,alt ordering

            foreach (GeoCoordinate pt in points)
                KMLFile.AppendLine(FormattableString.Invariant($"{pt.Longitude},{pt.Latitude},{(altitude == null ? pt.Altitude : altitude)} "));

            KMLFile.AppendLine(KML_Polygon_Close(placemarkOpen));

            return KMLFile.ToString();
        }

        /// <summary>
        /// Leaves Polygon, outerBoundaryIs, LinearRing and coordinates open, plus Placemark and
        /// MultiGeometry when a name is given. The caller writes coordinates next, then calls
        /// KML_Polygon_Close with closePlacemark true exactly when a name was passed here.
        /// </summary>
        public static string KML_Polygon_Open(bool extrude = false, string placemarkName = "", string placemarkStyle = "")
        {
            StringBuilder KMLFile = new StringBuilder();

            if (placemarkName.Length > 0)
                KMLFile.AppendLine(KML_Placemark_Open(placemarkName, placemarkStyle));

            KMLFile.AppendLine("<Polygon>");
            KMLFile.AppendLine("<extrude>" + (extrude ? "1" : "0") + "</extrude>");
            // The embedded \r\n plus AppendLine's own newline leave a blank line after tessellate,
            // which XML ignores.
            KMLFile.AppendLine("<tessellate>1</tessellate>\r\n");
            // Absolute mode makes the altitude values written later count from sea level rather
            // than from the ground.
            KMLFile.AppendLine("<altitudeMode>absolute</altitudeMode>");
            KMLFile.AppendLine("<outerBoundaryIs>");
            KMLFile.AppendLine("<LinearRing>");
            KMLFile.AppendLine("<coordinates>");
            return KMLFile.ToString();
        }

        /// <summary>
        /// Closes the four elements KML_Polygon_Open opened, in reverse order, and then the
        /// placemark when asked.
        /// </summary>
        public static string KML_Polygon_Close(bool closePlacemark = false)
        {
            StringBuilder KMLFile = new StringBuilder();

            KMLFile.AppendLine("</coordinates>");
            KMLFile.AppendLine("</LinearRing>");
            KMLFile.AppendLine("</outerBoundaryIs>");
            KMLFile.AppendLine("</Polygon>");

            if (closePlacemark)
                KMLFile.AppendLine(KML_Placemark_Close());

            return KMLFile.ToString();
        }

        /// <summary>
        /// Builds a linestring based on a list of points in KML standard format
        /// </summary>
        /// <param name="points">List of points</param>
        /// <param name="extrude">True if 3D</param>
        /// <param name="placemarkName">Does the linestring have a name</param>
        /// <param name="styleIndex">Index of the style to use</param>
        /// <returns></returns>

        public static string KML_Linestring(List<GeoCoordinate> points, bool extrude = false, string placemarkName = "", int styleIndex = 0)
        {
            // Unlike the polygon writers, this always uses each point's own Altitude, with no
            // override.
            if (points.Count == 0) return "";

            StringBuilder KMLFile = new StringBuilder();

            // Add a placemark

            if (placemarkName.Length > 0)
                KMLFile.AppendLine(KML_Placemark_Open(placemarkName, styleIndex));

            KMLFile.AppendLine("<LineString>");
            KMLFile.AppendLine("<extrude>" + (extrude ? "1" : "0") + "</extrude>");
            KMLFile.AppendLine("<altitudeMode>absolute</altitudeMode>");
            KMLFile.AppendLine("<coordinates>");

            // Supply the points in the slightly odd lon,lat,alt ordering

            foreach (GeoCoordinate pt in points)
                KMLFile.Append(FormattableString.Invariant($"{pt.Longitude},{pt.Latitude},{pt.Altitude} "));

            // The coordinates were appended on one line separated by spaces, so this ends that
            // line before the closing tag.
            KMLFile.AppendLine();
            KMLFile.AppendLine("</coordinates>");
            KMLFile.AppendLine("</LineString>");

            // Close the placemark flag

            if (placemarkName.Length > 0)
                KMLFile.AppendLine(KML_Placemark_Close());

            return KMLFile.ToString();
        }

        /// <summary>
        /// Wraps the style index as the int KML_Polygon overload does, then leaves the markup to
        /// the string overload below.
        /// </summary>
        public static string KML_Placemark_Open(string placemarkName = "placemark", int styleIndex = 0, string altitudeMode = "absolute", bool visible = true, GeoCoordinate labelPoint = null)
        {
            // Calculates the placemark style

            string styleName = $"Style{styleIndex % styleCount}";

            return KML_Placemark_Open(placemarkName, styleName, altitudeMode, visible, labelPoint);
        }

        /// <summary>
        /// Opens Placemark and MultiGeometry and leaves both open for KML_Placemark_Close, so any
        /// number of geometries can follow inside one placemark.
        /// </summary>
        public static string KML_Placemark_Open(string placemarkName = "placemark", string styleName = "", string altitudeMode = "absolute", bool visible = true, GeoCoordinate labelPoint = null)
        {
            StringBuilder KMLFile = new StringBuilder();

            KMLFile.AppendLine("<Placemark>");
            // The name is escaped with SecurityElement.Escape, which replaces <, >, &, quotes and
            // apostrophes. altitudeMode and styleName below are inserted exactly as given.
            KMLFile.AppendLine($"<name>{SecurityElement.Escape(placemarkName)}</name>");

            if (altitudeMode.Length > 0)
                KMLFile.AppendLine("<altitudeMode>" + altitudeMode + "</altitudeMode>");

            // Visibility is written only to hide the placemark, so a visible placemark carries no
            // visibility element.
            if (!visible)
                KMLFile.AppendLine("<visibility>0</visibility>");

            // An empty styleName omits styleUrl. Otherwise the leading '#' makes it a reference to
            // a Style or StyleMap id in the same document, such as Style3 or Danger from
            // KML_Header.
            if (styleName.Length > 0)
                KMLFile.AppendLine($"<styleUrl>#{styleName}</styleUrl>");

            KMLFile.AppendLine("<MultiGeometry>");

            // The label point is the first geometry inside the MultiGeometry. It is written
            // longitude first with no altitude, in the invariant culture so the decimal separator
            // is '.'.
            if (labelPoint != null)
            {
                KMLFile.AppendLine("<Point>");
                KMLFile.AppendLine("<coordinates>" + labelPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "," + labelPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "</coordinates>");
                KMLFile.AppendLine("</Point>");
            }

            return KMLFile.ToString();
        }

        /// <summary>
        /// Closes the MultiGeometry and Placemark that both KML_Placemark_Open overloads leave
        /// open, in that order.
        /// </summary>
        public static string KML_Placemark_Close()
        {
            return "</MultiGeometry>\r\n</Placemark>\r\n";
        }

        /// <summary>
        /// The StringBuilder starts with "&lt;Folder&gt;", so the name follows on the same line.
        /// folderName is inserted unescaped, so it must not contain markup characters. open writes
        /// 1 or 0, which decides whether the folder starts expanded.
        /// </summary>
        public static string KML_Folder_Open(string folderName, string folderType = "", bool open = false)
        {
            StringBuilder KMLFile = new StringBuilder("<Folder>");
            KMLFile.AppendLine($"<name>{folderName}</name>");
            KMLFile.AppendLine($"<open>{(open ? 1 : 0)}</open>");

            // Only "radio" adds anything: a ListStyle whose radioFolder item type lets one child
            // be shown at a time. Any other folderType, the empty default included, writes no
            // style.
            switch (folderType)
            {
                case "radio":
                    KMLFile.AppendLine("<Style><ListStyle><listItemType>radioFolder</listItemType><bgColor>00ffffff</bgColor><maxSnippetLines>2</maxSnippetLines></ListStyle></Style>\r\n");
                    break;
            }

            return KMLFile.ToString();
        }

        /// <summary>
        /// Pairs with KML_Folder_Open, which leaves its Folder open.
        /// </summary>
        public static string KML_Folder_Close()
        {
            return "</Folder>\r\n";
        }

        /// <summary>
        /// Writes polygons as a nested folder tree. An outer "Layers" folder in radio style holds
        /// one folder per layer sorted by name, and inside each a folder per category sorted by
        /// name, holding that category's polygons in stored order. With writeHeader false only this
        /// tree is written, and the caller must write KML_Header before it and KML_Footer after it
        /// to make a complete document.
        /// </summary>
        public static void Write_KML_To_File(List<KML_Polygon> polygons, StreamWriter sw, CalcLayersDelegate CalcLayers, CalcPolygonDelegate CalcPolygon, bool writeHeader = true)
        {
            // Layers are built before anything is written, so an exception thrown from either
            // delegate leaves the stream untouched.
            List<KML_Layer> layers = BuildLayers(polygons, CalcLayers, CalcPolygon);

            string placemarkName = "";

            if (writeHeader)
                sw.Write(KML_Header());

            // Add shown wrapper folder

            sw.Write("<Folder>\r\n<name>Layers</name><open>1</open>\r\n");
            // Same ListStyle text as the "radio" case of KML_Folder_Open, written directly, so the
            // viewer shows one layer at a time.
            sw.Write("<Style><ListStyle><listItemType>radioFolder</listItemType><bgColor>00ffffff</bgColor><maxSnippetLines>2</maxSnippetLines></ListStyle></Style>\r\n");

            // Then build layers

            foreach (KML_Layer layer in layers.OrderBy(l => l.name))
            {
                // Add layer wrapper folder

                sw.Write("<Folder>\r\n<name>" + layer.name + "</name>\r\n");

                // Add subfolder for each category

                foreach (KML_Category category in layer.categories.OrderBy(c => c.name))
                {
                    // Category folder

                    sw.Write("<Folder>\r\n<name>" + SecurityElement.Escape(category.name) + "</name>\r\n");

                    // Polygons keep the order BuildLayers added them in. Empty ones are skipped,
                    // but their category folder is still written.
                    foreach (KML_Polygon polygon in category.polygons)
                    {
                        if (polygon.points.Count > 0)
                        {
                            // Appends the first point when the ring is open, changing the stored
                            // polygon's point list. That closing point is what gives KML_Polygon
                            // its last wall.
                            if (!polygon.points[0].Equals(polygon.points[polygon.points.Count - 1]))
                                polygon.points.Add(polygon.points[0]);

                            // Joins title, category and the two descriptions. For example, title
                            // T, category C and descriptions 0 and 100 give "T,C,0-100", which
                            // KML_Placemark_Open escapes.
                            placemarkName = polygon.title + "," + polygon.category + "," + polygon.bottomDescription + "-" + polygon.topDescription;

                            // Always written as 3D, so a positive bottom produces top, bottom and
                            // walls, while a bottom of zero or less gives an extruded top.
                            sw.Write(KML_Polygon(polygon.points, true, polygon.bottom, polygon.top, placemarkName, polygon.style));
                        }
                    }
                    // Close category folder

                    sw.Write("</Folder>\r\n");
                }
                // Close layer folder

                sw.Write("</Folder>\r\n");
            }
            // Close wrapper folder

            sw.Write("</Folder>\r\n");

            // The view looks at the first point written, as IGC's footer does.
            if (writeHeader)
                sw.Write(KML_Footer(polygons.Find(p => p.points.Count > 0)?.points[0]));
        }

        /// <summary>
        /// Opens kml and Document and leaves both open for KML_Footer to close.
        /// </summary>
        public static string KML_Header(GeoCoordinate viewPoint = null)
        {
            string KMLFile =
                "<?xml version='1.0' encoding='UTF-8'?>\r\n" +
                "<kml xmlns='http://www.opengis.net/kml/2.2' xmlns:gx='http://www.google.com/kml/ext/2.2' xmlns:kml='http://www.opengis.net/kml/2.2' xmlns:atom='http://www.w3.org/2005/Atom'>\r\n" +
                "<Document>\r\n" +
                "<open>1</open>\r\n" +
                "<Style id='hideBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffff0000</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffff0000</color></PolyStyle></Style>\r\n" +
                "<Style id='showBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffff0000</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffffaaaa</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffffaaaa</color></PolyStyle></Style>\r\n" +
                "<Style id='showBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffffaaaa</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffff5555</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffff5555</color></PolyStyle></Style>\r\n" +
                "<Style id='showBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffff5555</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff00ff00</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ff00ff00</color></PolyStyle></Style>\r\n" +
                "<Style id='showGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff00ff00</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffaaffaa</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffaaffaa</color></PolyStyle></Style>\r\n" +
                "<Style id='showGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffaaffaa</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff55ff55</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ff55ff55</color></PolyStyle></Style>\r\n" +
                "<Style id='showGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff55ff55</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff0000ff</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ff0000ff</color></PolyStyle></Style>\r\n" +
                "<Style id='showRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff0000ff</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffaaaaff</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffaaaaff</color></PolyStyle></Style>\r\n" +
                "<Style id='showRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffaaaaff</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff5555ff</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ff5555ff</color></PolyStyle></Style>\r\n" +
                "<Style id='showRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff5555ff</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffffff00</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffffff00</color></PolyStyle></Style>\r\n" +
                "<Style id='showYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffffff00</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffffffaa</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ffffffaa</color></PolyStyle></Style>\r\n" +
                "<Style id='showYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ffffffaa</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<Style id='hideYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff888888</color><width>1</width><gx:labelVisibility>0</gx:labelVisibility></LineStyle><PolyStyle><color>ff888888</color></PolyStyle></Style>\r\n" +
                "<Style id='showYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.1</scale><color>ffffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>ff888888</color><width>3</width><gx:labelVisibility>1</gx:labelVisibility></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                "<StyleMap id='Style0'><Pair><key>normal</key><styleUrl>#hideBlue1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style1'><Pair><key>normal</key><styleUrl>#hideGreen1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style2'><Pair><key>normal</key><styleUrl>#hideYellow1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style3'><Pair><key>normal</key><styleUrl>#hideRed1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style4'><Pair><key>normal</key><styleUrl>#hideBlue2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style5'><Pair><key>normal</key><styleUrl>#hideGreen2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style6'><Pair><key>normal</key><styleUrl>#hideYellow2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style7'><Pair><key>normal</key><styleUrl>#hideRed2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style8'><Pair><key>normal</key><styleUrl>#hideBlue3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style9'><Pair><key>normal</key><styleUrl>#hideGreen3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style10'><Pair><key>normal</key><styleUrl>#hideYellow3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Style11'><Pair><key>normal</key><styleUrl>#hideRed3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class A'><Pair><key>normal</key><styleUrl>#hideBlue3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class B'><Pair><key>normal</key><styleUrl>#hideGreen2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class C'><Pair><key>normal</key><styleUrl>#hideBlue1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class D'><Pair><key>normal</key><styleUrl>#hideBlue2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class E'><Pair><key>normal</key><styleUrl>#hideYellow1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class F'><Pair><key>normal</key><styleUrl>#hideYellow2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class G'><Pair><key>normal</key><styleUrl>#hideYellow3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Other'><Pair><key>normal</key><styleUrl>#hideRed2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='CTR'><Pair><key>normal</key><styleUrl>#hideBlue3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Danger'><Pair><key>normal</key><styleUrl>#hideRed1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Prohibited'><Pair><key>normal</key><styleUrl>#hideRed3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Restricted'><Pair><key>normal</key><styleUrl>#hideRed2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed2</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Glider Prohibited'><Pair><key>normal</key><styleUrl>#hideRed3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed3</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Wave Window'><Pair><key>normal</key><styleUrl>#hideGreen1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen1</styleUrl></Pair></StyleMap>\r\n" +
                "<StyleMap id='Class Z'><Pair><key>normal</key><styleUrl>#hideGreen1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen1</styleUrl></Pair></StyleMap>\r\n";
            // The returned text ends inside Document, so content written next becomes the
            // document's children.
            return KMLFile;
        }

        /// <summary>
        /// Writes the closing LookAt camera and then closes the Document and kml elements that
        /// KML_Header opened. The result has no trailing newline.
        /// </summary>
        public static string KML_Footer(GeoCoordinate viewPoint = null)
        {
            string KMLFile = "<LookAt>\r\n";

            // Without a view point, LookAt carries no longitude or latitude elements.
            if (viewPoint != null)
            {
                KMLFile +=
                    "<longitude>" + viewPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude>\r\n" +
                    "<latitude>" + viewPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude>\r\n";
            }

            // Fixed view settings: heading 0, tilt 6 degrees and range 300000 metres, at altitude
            // 0 in absolute mode.
            KMLFile +=
                "<altitude>0</altitude>\r\n" +
                "<heading>0.0</heading>\r\n" +
                "<tilt>6.0</tilt>\r\n" +
                "<range>300000.0</range>\r\n" +
                "<altitudeMode>absolute</altitudeMode>\r\n" +
                "</LookAt>\r\n</Document></kml>";

            return KMLFile;
        }
    }
}
