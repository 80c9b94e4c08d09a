/*
 * Builds KML documents as plain strings, both for solid shapes stacked into altitude bands and for
 * track logs drawn as lines. A shape is built one at a time. Add_Point, Add_Arc and Add_Circle
 * append vertices to the shared points buffer. Add_Placement_Layers then closes the ring and asks
 * Add_Placemark for placemark text, which Add_Placemark builds with Add_Points and with
 * Add_Polygon and Polygon_KML. That text is appended to the layers strings for each band and
 * class, and points is emptied for the next shape. Generate_KML is called after the shapes have
 * been added, and at least one placemark must have been built so that observationPoint is set; it
 * wraps the accumulated text in a header of styles and nested folders. KML_Header and the two
 * Generate_KML_From_IGC overloads work only from their arguments and leave the shape state alone.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;
using System.Security;

namespace KML_Tool
{
    /// <summary>
    /// An instance collects many shapes in sequence, keeping only the current outline in points and
    /// the finished placemark text in layers, indexed first by altitude band and then by class
    /// column.
    /// </summary>
    class KML
    {
        /// <summary>
        /// Add_Placemark sets this to the last vertex of the outline it has just written, so it
        /// holds a vertex of the most recent shape. Generate_KML centres its LookAt on it, so at
        /// least one Add_Placemark call with a non-empty outline must come before Generate_KML.
        /// </summary>
        private GeoCoordinate observationPoint;
        /// <summary>
        /// The working outline of the current shape, in order. Add_Point, Add_Arc and Add_Circle
        /// fill it, and the placemark and polygon methods read it. Add_Placement_Layers empties it
        /// after use, so vertices of one shape never run into the next.
        /// </summary>
        private List<GeoCoordinate> points = new List<GeoCoordinate>();
        /// <summary>
        /// Accumulated placemark text, addressed as layers[band][classIndex]. Bands 0 to 2 hold the
        /// parts of shapes below 1000, 2000 and 3000 metres, and band 3 holds whole shapes. Every
        /// inner list keeps one entry per classNames entry, so any class index is valid in every
        /// band.
        /// </summary>
        private List<List<string>> layers = new List<List<string>>();
        /// <summary>
        /// Class names in the order they were first seen. The position of a name is the column it
        /// uses in every band of layers, and index 0 is taken by Near from the constructor.
        /// </summary>
        private List<string> classNames = new List<string>();
        /// <summary>
        /// Add_Placement_Layers compares this with 1-based band numbers, and Generate_KML compares
        /// it with the band index plus one. At -1 neither comparison matches, so every placemark
        /// gets visibility 0 and every band folder starts hidden.
        /// </summary>
        private int visibleLayer = -1;

        /// <summary>
        /// Creates the Near column and four bands, each holding one empty string for that column,
        /// so layers[i].Count equals classNames.Count from the start.
        /// </summary>
        public KML()
        {
            points.Clear();
            layers.Clear();
            classNames.Add("Near");
            // The loop runs i from 0 to 3 inclusive, which gives four bands. Add_Placement_Layers
            // derives its thresholds from layers.Count and Generate_KML derives its folder names
            // from it, so changing this count changes both the altitude cut-offs and the folder
            // titles.
            for (int i = 0; i <= 3; i++)
            {
                layers.Add(new List<string>());
                // Each slot starts as an empty string, not null, so placemark text can be appended
                // with += and Generate_KML can test Length.
                layers[i].Add("");
            }
        }

        /// <summary>
        /// Turns the outline in points into placemark text for one shape. That text is filed under
        /// the shape's class in every band the shape's base falls into, plus the All band, and then
        /// points is emptied. For example, base 500 with top 2500 gives copies clipped to 500-1000,
        /// 500-2000 and 500-2500 in bands 0, 1 and 2, and the full 500-2500 in band 3.
        /// </summary>
        public void Add_Placement_Layers(string placemarkName, string placemarkStyle, string className, double baseInMetres, double topInMetres, string altitudeMode, bool near = false)
        {
            // An empty outline produces nothing and leaves layers and classNames unchanged.
            if (points.Count > 0)
            {
                // GeoCoordinate.Equals compares latitude and longitude, so an outline that already
                // ends where it starts gets no second closing vertex. The closing vertex matters
                // to Add_Polygon: its side loop draws a wall only between consecutive entries, so
                // without it the edge back to the start would get no wall.
                if (!points[0].Equals(points[points.Count - 1]))
                {
                    points.Add(points[0]); // Make sure they're closed
                }
                // A class seen for the first time takes the next column, whose index is the
                // current count of names. For example, with classNames [Near, Class A], a new
                // Class D gets index 2.
                int classIndex = classNames.IndexOf(className);
                if (classIndex< 0)
                {
                    classIndex = classNames.Count;
                    classNames.Add(className);
                    // Adding an empty slot to every band keeps layers[i].Count equal to
                    // classNames.Count. Generate_KML depends on this, because it reads
                    // layers[i][j] for every class j in every band.
                    foreach (List<string> list in layers)
                    {
                        list.Add("");
                    }
                }
                // Band i-1 covers altitudes below 1000*i metres, for i from 1 up to one less than
                // layers.Count; with four bands the thresholds are 1000, 2000 and 3000. A shape
                // joins every band whose threshold is above its base, with its top cut to that
                // threshold. For example, base 1500 with top 4000 skips band 0, then appears as
                // 1500-2000 in band 1 and as 1500-3000 in band 2.
                for (int i = 1; i < layers.Count; i++)
                {
                    if (baseInMetres < 1000 * i) // i.e. part of this layer
                    {
                        // The class column gets a placemark styled with the caller's
                        // placemarkStyle. The Near column at index 0 gets a second copy with near
                        // set, which draws vertex points instead of a label point and uses
                        // className as its style. Both calls read the same points, which stay in
                        // place until the end of the method.
                        layers[i - 1][classIndex] += Add_Placemark(placemarkName, placemarkStyle, baseInMetres, Math.Min(topInMetres, 1000 * i), altitudeMode, i == visibleLayer);
                        layers[i - 1][0] += Add_Placemark(placemarkName, className, baseInMetres, Math.Min(topInMetres, 1000 * i), altitudeMode, i == visibleLayer, true);
                    }
                }
                // The last band takes the whole shape with its unclipped top and is always hidden.
                // In both columns the style is className rather than placemarkStyle, so the
                // styleUrl points to a StyleMap whose id is the class name, such as the ones
                // Generate_KML writes.
                layers[layers.Count - 1][classIndex] += Add_Placemark(placemarkName, className, baseInMetres, topInMetres, altitudeMode, false);
                layers[layers.Count - 1][0] += Add_Placemark(placemarkName, className, baseInMetres, topInMetres, altitudeMode, false, true);
                // The buffer can be emptied only after all the Add_Placemark calls above, because
                // each of them builds its text from points. The next shape then starts with an
                // empty outline.
                points.Clear();
            }
        }

        /// <summary>
        /// Builds one Placemark element from points. It holds a name, an altitude mode, an optional
        /// hidden flag and a style, followed by a MultiGeometry with either a label point or vertex
        /// points and then the solid's faces. It returns an empty string when points is empty and
        /// otherwise records the last vertex in observationPoint. It neither clears nor closes
        /// points, so repeated calls on the same outline give repeated placemarks.
        /// </summary>
        public string Add_Placemark(string placemarkName, string placemarkStyle, double baseInMetres, double topInMetres, string altitudeMode, bool visible, bool near = false)
        {
            string kmlPlacemark = "";
            if (points.Count > 0)
            {
                // The label point is taken from GPS.Calc_Centroid over every entry in points,
                // including any closing duplicate.
                GeoCoordinate labelPoint = GPS.Calc_Centroid(points);
                // Only the name goes through SecurityElement.Escape, which replaces XML special
                // characters such as & and <. The altitudeMode and placemarkStyle strings are
                // written as given, so they must already be valid as XML text.
                kmlPlacemark += "<Placemark>\r\n<name>" + SecurityElement.Escape(placemarkName) + "</name>\r\n<altitudeMode>"+altitudeMode+"</altitudeMode>";
                // Leaving out the visibility element makes a placemark shown by default, so only
                // hidden placemarks carry visibility 0.
                if (!visible)
                {
                    kmlPlacemark += "<visibility>0</visibility>\r\n";
                }
                kmlPlacemark += "<styleUrl>#" + placemarkStyle + "</styleUrl>\r\n";
                // The near form replaces the single label with a marker at base height for each
                // vertex, produced by Add_Points, and uses drawOrder 2 instead of the other form's
                // 1.
                if (near)
                {
                kmlPlacemark += "<drawOrder>2</drawOrder>\r\n" +
                                "<MultiGeometry>\r\n" + // Always nested in a multigeometry tag
                                Add_Points(baseInMetres) ; // Doesn't need to be 'steppy' at being so close
                }
                else // Show a point for the placement name at the centroid
                {
                    // The label point is written longitude first, as KML coordinates require, with
                    // no altitude. Invariant culture keeps a comma decimal separator out of the
                    // coordinate text.
                    kmlPlacemark += "<drawOrder>1</drawOrder>\r\n" +
                                "<MultiGeometry>\r\n" + // Always nested in a multigeometry tag
                                "<Point>\r\n<coordinates>" + labelPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "," + labelPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "</coordinates>\r\n</Point>\r\n";
                }
                // A shape whose base is exactly 0 is drawn as only its top face with extrude on,
                // so the viewer connects the top down to the ground. Any other base gets separate
                // top, base and wall polygons with extrude off, which leaves the space below the
                // base open. The test is exact equality, so a base of 0.1 takes the three-polygon
                // path.
                if (baseInMetres == 0)
                {
                    kmlPlacemark += Add_Polygon("top", true, baseInMetres, topInMetres);
                }
                else
                {
                    kmlPlacemark += Add_Polygon("top", false, baseInMetres, topInMetres) +
                                    Add_Polygon("base", false, baseInMetres, topInMetres) +
                                    Add_Polygon("side", false, baseInMetres, topInMetres);
                }
                // This closes the MultiGeometry opened in whichever branch ran above, so each
                // branch must open exactly one.
                kmlPlacemark += "</MultiGeometry>\r\n" +
                                "</Placemark>\r\n";
                // When Add_Placement_Layers is the caller, it has already closed the ring, so this
                // last vertex has the same latitude and longitude as the first.
                observationPoint = points[points.Count - 1];
            }
                return kmlPlacemark;
        }

        /// <summary>
        /// Returns one Point element per vertex at the given height, skipping the last entry of
        /// points. After Add_Placement_Layers closes the ring, that last entry repeats the first,
        /// so a square stored as five entries yields four markers. An empty or single-entry outline
        /// yields an empty string.
        /// </summary>
        public string Add_Points(double heightInMetres)
        {
            // Convert.ToString with invariant culture writes the height with a dot as decimal
            // separator, for example 1524.5, whatever the culture of the machine.
            string height = Convert.ToString(heightInMetres, CultureInfo.InvariantCulture);
            string kmlPoints = "";
            for (int i = 0; i < points.Count-1; i++)
            {
                kmlPoints += "<Point><coordinates>" + points[i].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[i].Latitude.ToString(CultureInfo.InvariantCulture) + "," + height + "</coordinates></Point>\r\n";
            }
            return kmlPoints;
        }

        /// <summary>
        /// Writes one face of the solid as KML polygons, with the face chosen by the exact string
        /// base, top or side; any other string returns an empty result. Base and top are each a
        /// single ring through every vertex at one height, and side is one four-cornered wall per
        /// edge.
        /// </summary>
        public string Add_Polygon(string face, bool extrude, double baseInMetres, double topInMetres)
        {
            string coords = "";
            // Both heights are formatted once with invariant culture and reused in every
            // coordinate triple of the face.
            string baseInMetreString = Convert.ToString(baseInMetres, CultureInfo.InvariantCulture);
            string topInMetreString = Convert.ToString(topInMetres, CultureInfo.InvariantCulture);
            string kmlPolygon = "";
            
                if (face == "base") // BASE
                {
                    // Every entry, including the closing duplicate, goes into the ring, so the
                    // ring is closed exactly when points is closed. Each triple is longitude,
                    // latitude, height, and each is followed by a single space.
                    for (int j = 0; j < points.Count; j++)
                    {
                        coords += points[j].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j].Latitude.ToString(CultureInfo.InvariantCulture) + "," + baseInMetreString + " ";
                    }
                    // CompareTo returns a positive value for any non-empty string compared with
                    // the empty string, so this skips the polygon only when points was empty.
                    if (coords.CompareTo("")>0)
                    {
                        kmlPolygon += Polygon_KML(coords, extrude);
                    }
            }
            else if (face == "top") // TOP
            {
                // Builds the same ring as the base face but at the top height. When Add_Placemark
                // turns extrude on for a shape with base 0, this ring alone stands for the whole
                // solid.
                for (int j = 0; j < points.Count; j++)
                {
                    coords += points[j].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j].Latitude.ToString(CultureInfo.InvariantCulture) + "," + topInMetreString + " ";
                }
                if (coords.CompareTo("")>0)
                {
                    kmlPolygon += Polygon_KML(coords, extrude);
                }
            }
            else if (face == "side") // SIDES
            {
                // With n entries there are n-1 edges, each running from vertex j to vertex j+1.
                // The closing vertex added by Add_Placement_Layers makes the last edge run back to
                // the start. For example, a closed triangle stored as four entries gives three
                // walls.
                for (int j = 0; j < points.Count-1; j++)
                {
                    // Each wall ring visits the bottom of j, the top of j, the top of j+1 and the
                    // bottom of j+1, then returns to the bottom of j. Those five triples close the
                    // LinearRing explicitly. coords is reassigned rather than appended to, so each
                    // wall becomes its own Polygon.
                    coords = points[j].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j].Latitude.ToString(CultureInfo.InvariantCulture) + "," + baseInMetreString + " " +
                             points[j].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j].Latitude.ToString(CultureInfo.InvariantCulture) + "," + topInMetreString + " " +
                             points[j + 1].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j + 1].Latitude.ToString(CultureInfo.InvariantCulture) + "," + topInMetreString + " " +
                             points[j + 1].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j + 1].Latitude.ToString(CultureInfo.InvariantCulture) + "," + baseInMetreString + " " +
                             points[j].Longitude.ToString(CultureInfo.InvariantCulture) + "," + points[j].Latitude.ToString(CultureInfo.InvariantCulture) + "," + baseInMetreString + " ";
                    // The test always passes here because coords has just been filled. Walls are
                    // appended to the result in edge order.
                    if (coords.CompareTo("") > 0)
                    {
                        kmlPolygon += Polygon_KML(coords, extrude);
                    }
                }
            }
            return kmlPolygon;
        }

        /// <summary>
        /// Wraps a ready coordinate string in a Polygon with one outer LinearRing and no inner
        /// rings. Tessellate is always on, and the altitude mode is always absolute, regardless of
        /// the altitudeMode text Add_Placemark writes on the placemark. The coordinates are
        /// inserted as given, so the caller must close the ring, as Add_Polygon does by repeating
        /// the first vertex.
        /// </summary>
        public string Polygon_KML(string coordinates, bool extrude = false)
        {
            string kmlPolygon = "";

            // extrude is written as 1 or 0 from the flag. Add_Polygon passes the flag it received,
            // and Add_Placemark sets it only for the top face of a shape with base 0.
            kmlPolygon += "<Polygon>\r\n" +
                          "<extrude>" + (extrude ? "1" : "0") + "</extrude>\r\n" +
                          "<tessellate>1</tessellate>\r\n" +
                          "<altitudeMode>absolute</altitudeMode>\r\n" +
                          "<outerBoundaryIs>\r\n" +
                          "<LinearRing>\r\n" +
                          "<coordinates>\r\n" + 
                                coordinates + "\r\n" +
                          "</coordinates>\r\n" +
                          "</LinearRing>\r\n" +
                          "</outerBoundaryIs>\r\n" +
                          "</Polygon>\r\n";
            return kmlPolygon;
        }

        /// <summary>
        /// Stores a new GeoCoordinate built from latitude and longitude only. The caller's object
        /// is not kept, and any altitude or other values on it are dropped.
        /// </summary>
        public void Add_Point(GeoCoordinate pt)
        {
            points.Add(new GeoCoordinate(pt.Latitude, pt.Longitude));
        }

        /// <summary>
        /// Each string goes through GPS.Convert_To_DD with a second argument of 10. The results are
        /// passed latitude first, matching the order of the GeoCoordinate constructor.
        /// </summary>
        public void Add_Point(string lat, string lon)
        {
            points.Add(new GeoCoordinate(GPS.Convert_To_DD(lat,10), GPS.Convert_To_DD(lon, 10)));
        }

        /// <summary>
        /// Takes the radius from the distance between the centre and the start point; GetDistanceTo
        /// returns metres, so 5000 m becomes 5.0 km. The end point's own distance from the centre
        /// is not used. The arc still ends exactly at the given end point, after interior points on
        /// the start radius.
        /// </summary>
        public void Add_Arc(GeoCoordinate centrePoint, GeoCoordinate startPoint, GeoCoordinate endPoint, string rotation, int degreePerStep)
        {
            double radiusKm = centrePoint.GetDistanceTo(startPoint) / 1000.0;
            Add_Arc(centrePoint, startPoint, endPoint, rotation, radiusKm, degreePerStep);
        }

        /// <summary>
        /// Adds an arc to the outline that starts and ends at the exact given points, with the
        /// interior vertices computed on the circle. CIRCLE ignores both points and adds a full
        /// clockwise ring, and CLOCKWISE goes clockwise. Any other rotation text is treated as
        /// anticlockwise, both here and in the degree overload.
        /// </summary>
        public void Add_Arc(GeoCoordinate centrePoint, GeoCoordinate startPoint, GeoCoordinate endPoint, string rotation, double radiusKm, int degreePerStep)
        {
            // The exact, case-sensitive string CIRCLE replaces the arc with a full circle from
            // bearing 0 to 360, and neither startPoint nor endPoint is added.
            if (rotation == "CIRCLE")
            {
                Add_Arc(centrePoint, 0.0, 360.0, "CLOCKWISE", radiusKm, degreePerStep);
                return;
            }
            // GPS.Calc_Bearing gives the bearings from the centre to each end in radians, and they
            // are converted to degrees because the stepping below works in degrees.
            double degreeStart = GPS.RadiansToDegrees(GPS.Calc_Bearing(centrePoint, startPoint));
            double degreeEnd = GPS.RadiansToDegrees(GPS.Calc_Bearing(centrePoint, endPoint));

            // dir turns the clockwise span into the anticlockwise one: multiplying the difference
            // by -1 measures the angle the other way round the circle.
            int dir = rotation == "CLOCKWISE" ? 1 : -1;
                // The start point goes in as given rather than being recomputed from its bearing
                // and the radius, so its coordinates match the caller's point exactly.
                Add_Point(startPoint);
                // When the arc, measured in its direction of rotation, spans no more than two
                // steps, only the two endpoints are added. For example, clockwise with a 10-degree
                // step, bearings 5 and 20 give just the two endpoints, while 20 to 5 goes round.
                if ((dir * (degreeEnd - degreeStart) + 360) % 360 > 2 * Math.Abs(degreePerStep))
                {
                    // Interior points run from one step past the start bearing to one step before
                    // the end bearing, so they do not duplicate the exact endpoints. For example,
                    // clockwise with a 10-degree step from bearing 20 to 100, the span of 80
                    // exceeds 20. The degree overload then runs from 30 to 90 and adds seven
                    // points, 30, 40 and so on up to 90.
                    Add_Arc(centrePoint, degreeStart + dir * degreePerStep, degreeEnd - dir * degreePerStep, rotation, radiusKm, degreePerStep);
                }
                // The end point is added last as given, so the arc finishes on the caller's exact
                // coordinates.
                Add_Point(endPoint);
        }

        /// <summary>
        /// Adds vertices on a circle of radiusKm around the centre, stepping from degreeStart
        /// towards degreeEnd by degreePerStep. Both ends are included when the span is a whole
        /// number of steps. The sign of degreePerStep is ignored, and the direction comes from
        /// rotation alone.
        /// </summary>
        public void Add_Arc(GeoCoordinate centrePoint, double degreeStart, double degreeEnd, string rotation, double radiusKm, int degreePerStep)
        {
            degreePerStep = Math.Abs(degreePerStep);
            double degree;
            // The raw difference is adjusted below so that its sign matches the direction of
            // travel: positive for clockwise, zero or negative otherwise.
            double degreeRange = degreeEnd - degreeStart;
            {
                if (rotation == "CLOCKWISE")
                {
                    // A clockwise arc that passes north has an end bearing smaller than its start.
                    // For example, 350 to 20 gives -330, which becomes 30, so with a 10-degree
                    // step the bearings run 350, 360, 370 and 380. The bearings are not wrapped
                    // back below 360 before they reach GPS.Calc_Point.
                    while (degreeRange < 0.0) // crosses north
                    {
                        degreeRange += 360.0;
                    }
                }
                else
                {
                    // An anticlockwise arc needs a negative range and a negative step. For
                    // example, 20 to 350 gives 330, which becomes -30; with the step negated to
                    // -10, the bearings run 20, 10, 0 and -10. A range of exactly 0 stays 0.
                    if (degreeRange > 0.0)
                    {
                        degreeRange -= 360.0;
                    }
                    degreePerStep = -degreePerStep;
                }
            }
            // Convert.ToInt32 rounds to the nearest integer, sending halves to the even number, so
            // the last vertex can fall short of or pass degreeEnd by up to half a step. For
            // example, range 95 with step 10 gives 9.5, which rounds to 10, so the last bearing is
            // the start plus 100; range 85 gives 8.5, which rounds to 8. A step of 0 makes the
            // quotient infinite or NaN, and Convert.ToInt32 then throws OverflowException.
            int steps = Convert.ToInt32(Math.Abs(degreeRange / degreePerStep));

            degree = degreeStart;

                // The loop runs steps + 1 times, so the start bearing is included. For a full
                // circle from 0 to 360 with a 10-degree step, the range is 360 and steps is 36, so
                // 37 vertices are added; the last is at bearing 360, the same direction as the
                // first.
                for (int j = 0; j <= steps; j++)
                {
                    // Each vertex comes from GPS.Calc_Point, given the centre, the current bearing
                    // in degrees and the radius in km. It is appended to the shared outline after
                    // whatever was already there.
                    points.Add(GPS.Calc_Point(centrePoint, degree, radiusKm));
                    degree += degreePerStep;
                }
        }

        /// <summary>
        /// Does the same as Add_Arc with rotation CIRCLE: a clockwise ring that starts and ends at
        /// bearing 0, appended to the current outline.
        /// </summary>
        public void Add_Circle(GeoCoordinate centrePoint, double radiusKm, int degreePerStep)
        {
            Add_Arc(centrePoint, 0.0, 360.0, "CLOCKWISE", radiusKm, degreePerStep);
        }

        /// <summary>
        /// Builds the complete layered document from everything Add_Placement_Layers has gathered.
        /// The document has a fixed header with a view and styles, then a Layers folder with one
        /// folder per band, each holding one folder per non-empty class. It reads layers,
        /// classNames, visibleLayer and observationPoint but changes none of them, so calling it
        /// again gives the same text until more shapes are added.
        /// </summary>
        public string Generate_KML()
        {
            string visibility = "";
            // The header centres the view on observationPoint at a range of 1000000. Its hide and
            // show styles differ in label scale (0 against 1) and in polygon colour, and each
            // fixed class id, such as Class A or Danger, maps normal to a hide style and highlight
            // to a show style. A placemark whose styleUrl is #Class A uses that StyleMap, while a
            // class name with no StyleMap here has no matching id in this document. The
            // radioFolder list style on Layers makes a viewer show one band folder at a time.
            string kml = "<?xml version='1.0' encoding='UTF-8'?>\r\n" +
                               "<kml xmlns='http://earth.google.com/kml/2.0'>\r\n" +
                               "<Document>\r\n" +
                               "<open>1</open>\r\n" +
                               "<LookAt><longitude>" + observationPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude><latitude>" + observationPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude><altitude>0</altitude><heading>0.0</heading><tilt>6.0</tilt><range>1000000.0</range><altitudeMode>absolute</altitudeMode></LookAt>" +
                               "<Style><ListStyle><listItemType>radioFolder</listItemType><bgColor>00ffffff</bgColor><maxSnippetLines>2</maxSnippetLines></ListStyle></Style>\r\n" +
                               "<Style id='hideBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff0000</color><width>1</width></LineStyle><PolyStyle><color>8fff0000</color></PolyStyle></Style>\r\n" +
                               "<Style id='showBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff0000</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffaaaa</color><width>1</width></LineStyle><PolyStyle><color>8fffaaaa</color></PolyStyle></Style>\r\n" +
                               "<Style id='showBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffaaaa</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff5555</color><width>1</width></LineStyle><PolyStyle><color>8fff5555</color></PolyStyle></Style>\r\n" +
                               "<Style id='showBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff5555</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f00ff00</color><width>1</width></LineStyle><PolyStyle><color>8f00ff00</color></PolyStyle></Style>\r\n" +
                               "<Style id='showGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f00ff00</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaffaa</color><width>1</width></LineStyle><PolyStyle><color>8faaffaa</color></PolyStyle></Style>\r\n" +
                               "<Style id='showGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaffaa</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f55ff55</color><width>1</width></LineStyle><PolyStyle><color>8f55ff55</color></PolyStyle></Style>\r\n" +
                               "<Style id='showGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f55ff55</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f0000ff</color><width>1</width></LineStyle><PolyStyle><color>8f0000ff</color></PolyStyle></Style>\r\n" +
                               "<Style id='showRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f0000ff</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaaaff</color><width>1</width></LineStyle><PolyStyle><color>8faaaaff</color></PolyStyle></Style>\r\n" +
                               "<Style id='showRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaaaff</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f5555ff</color><width>1</width></LineStyle><PolyStyle><color>8f5555ff</color></PolyStyle></Style>\r\n" +
                               "<Style id='showRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f5555ff</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffff00</color><width>1</width></LineStyle><PolyStyle><color>8fffff00</color></PolyStyle></Style>\r\n" +
                               "<Style id='showYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffff00</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffffaa</color><width>1</width></LineStyle><PolyStyle><color>8fffffaa</color></PolyStyle></Style>\r\n" +
                               "<Style id='showYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffffaa</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
                               "<Style id='hideYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f888888</color><width>1</width></LineStyle><PolyStyle><color>8f888888</color></PolyStyle></Style>\r\n" +
                               "<Style id='showYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f888888</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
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
                               "<StyleMap id='Class Z'><Pair><key>normal</key><styleUrl>#hideGreen1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen1</styleUrl></Pair></StyleMap>\r\n" +
                               "<Folder>\r\n" +
                               "<name>Layers</name><open>1</open>\r\n" +
                               "<Style><ListStyle><listItemType>radioFolder</listItemType><bgColor>00ffffff</bgColor><maxSnippetLines>2</maxSnippetLines></ListStyle></Style>\r\n";

            // Bands are written in index order, so the folders appear as Below 1000m, Below 2000m,
            // Below 3000m and then All, matching the thresholds in Add_Placement_Layers.
            for (int i = 0; i < layers.Count; i++)
            {
                // visibleLayer is 1-based while i is the band index, hence the minus one. The
                // chosen band gets no visibility element and so is shown by default, and every
                // other band gets visibility 0.
                if (i == visibleLayer - 1)
                {
                    visibility = "";
                }
                else
                {
                    visibility = "<visibility>0</visibility>\r\n";
                }
                // The last band holds whole shapes, so it is named All rather than given a height.
                // The other names come from (i+1)*1000, so band 1 becomes Below 2000m.
                if (i == layers.Count - 1)
                {
                    kml += "<Folder>\r\n<name>All</name>\r\n";
                }
                else
                {
                    kml += "<Folder>\r\n<name>Below " + (i + 1) * 1000 + "m</name>\r\n";
                }
                // The band folder and each class folder inside it carry the same visibility text,
                // so a hidden band also starts with its class folders hidden.
                kml += visibility;
                // j starts at 1, so the Near column at index 0 gets no folder here. A class with
                // nothing in this band, because all its shapes have bases at or above the band's
                // threshold, is skipped so that no empty folder is written.
                for (int j = 1; j < classNames.Count; j++)
                {
                    if (layers[i][j].Length > 0)
                    {
                        // The class name is escaped because it becomes element text, while the
                        // placemark text is inserted as already built.
                        kml += "<Folder>\r\n<name>" + SecurityElement.Escape(classNames[j]) + "</name>\r\n" + visibility + layers[i][j] + "</Folder>\r\n";
                    }
                }
                // This closes the band folder. The line after the loop closes the Layers folder
                // opened at the end of the header, which keeps the nesting balanced.
                kml += "</Folder>\r\n";
            }
            kml += "</Folder>\r\n";
            kml += "</Document>\r\n" +
                   "</kml>";

            return kml;
        }

        /// <summary>
        /// Returns the opening of a KML 2.2 document, with the gx extension namespace declared for
        /// gx:labelVisibility and the view centred on viewPoint at a range of 100000. It defines
        /// twelve StyleMaps, named Style0 to Style11. Document and kml are left open, so the caller
        /// must append its own content and both closing tags.
        /// </summary>
        public static string KML_Header(GeoCoordinate viewPoint)
        {
            // Hide styles have label scale 0, line width 1 and gx:labelVisibility 0, while show
            // styles have label scale 1.1, line width 3 and labelVisibility 1. The StyleMaps cycle
            // through the Blue, Green, Yellow and Red style names at shade 1, then shade 2, then
            // shade 3. Style4 therefore uses the Blue2 pair and Style11 uses the Red3 pair.
            string kmlHeader = "<?xml version='1.0' encoding='UTF-8'?>\r\n" +
                               "<kml xmlns='http://www.opengis.net/kml/2.2' xmlns:gx='http://www.google.com/kml/ext/2.2' xmlns:kml='http://www.opengis.net/kml/2.2' xmlns:atom='http://www.w3.org/2005/Atom'>\r\n" +
                               "<Document>\r\n" +
                               "<open>1</open>\r\n" +
                               "<LookAt>\r\n" +
                               "<longitude>" + viewPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude>\r\n" +
                               "<latitude>" + viewPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude>\r\n" +
                               "<altitude>0</altitude>\r\n" +
                               "<heading>0.0</heading>\r\n" +
                               "<tilt>6.0</tilt>\r\n" +
                               "<range>100000.0</range>\r\n" +
                               "<altitudeMode>absolute</altitudeMode>\r\n" +
                               "</LookAt>\r\n" +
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
                               "<StyleMap id='Style11'><Pair><key>normal</key><styleUrl>#hideRed3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showRed3</styleUrl></Pair></StyleMap>\r\n";
            return kmlHeader;
        }

        /// <summary>
        /// Writes one track as a document holding a single Placemark named Tracklog, with one
        /// LineString through every entry of pts in order. It reads only pts, not the shape state
        /// of this instance. An empty list gives a LineString with an empty coordinates element.
        /// </summary>
        public string Generate_KML_From_IGC(List<GeoCoordinate> pts)
        {
            // The literal ends inside the coordinates element of the single LineString, so the
            // loop below writes directly into it and the closing tags follow after the loop.
            string kml = "<?xml version='1.0' encoding='UTF-8'?>\r\n" +
                         "<kml xmlns='http://earth.google.com/kml/2.0'>\r\n" +
                         "<Document>\r\n" +
                         "<open>1</open>\r\n" +
                         "<LookAt><altitude>0</altitude><heading>0.0</heading><tilt>6.0</tilt><range>1000000.0</range><altitudeMode>absolute</altitudeMode><Style id='hideBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff0000</color><width>1</width></LineStyle><PolyStyle><color>8fff0000</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff0000</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffaaaa</color><width>1</width></LineStyle><PolyStyle><color>8fffaaaa</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffaaaa</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff5555</color><width>1</width></LineStyle><PolyStyle><color>8fff5555</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff5555</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f00ff00</color><width>1</width></LineStyle><PolyStyle><color>8f00ff00</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f00ff00</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaffaa</color><width>1</width></LineStyle><PolyStyle><color>8faaffaa</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaffaa</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f55ff55</color><width>1</width></LineStyle><PolyStyle><color>8f55ff55</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f55ff55</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f0000ff</color><width>1</width></LineStyle><PolyStyle><color>8f0000ff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f0000ff</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaaaff</color><width>1</width></LineStyle><PolyStyle><color>8faaaaff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaaaff</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f5555ff</color><width>1</width></LineStyle><PolyStyle><color>8f5555ff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f5555ff</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffff00</color><width>1</width></LineStyle><PolyStyle><color>8fffff00</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffff00</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffffaa</color><width>1</width></LineStyle><PolyStyle><color>8fffffaa</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffffaa</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f888888</color><width>1</width></LineStyle><PolyStyle><color>8f888888</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f888888</color><width>1</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<StyleMap id='Style01'><Pair><key>normal</key><styleUrl>#hideBlue1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue1</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style02'><Pair><key>normal</key><styleUrl>#hideGreen1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen1</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style03'><Pair><key>normal</key><styleUrl>#hideYellow1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow1</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style04'><Pair><key>normal</key><styleUrl>#hideRed1</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#hideRed1</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style05'><Pair><key>normal</key><styleUrl>#hideBlue2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue2</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style06'><Pair><key>normal</key><styleUrl>#hideGreen2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen2</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style07'><Pair><key>normal</key><styleUrl>#hideYellow2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow2</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style08'><Pair><key>normal</key><styleUrl>#hideRed2</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#hideRed2</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style09'><Pair><key>normal</key><styleUrl>#hideBlue3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showBlue3</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style10'><Pair><key>normal</key><styleUrl>#hideGreen3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showGreen3</styleUrl></Pair></StyleMap>\r\n" +
	                     "<StyleMap id='Style11'><Pair><key>normal</key><styleUrl>#hideYellow3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#showYellow3</styleUrl></Pair></StyleMap>\r\n" +
                         "<StyleMap id='Style12'><Pair><key>normal</key><styleUrl>#hideRed3</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#hideRed3</styleUrl></Pair></StyleMap>\r\n</LookAt>" +
                         "<Folder>\r\n" +
                         "<name>IGC Track</name><open>1</open>\r\n" +
                         "<Placemark>\r\n" +
                            "<name>Tracklog</name>\r\n" +
                            "<LineString>\r\n" +
                                "<altitudeMode>absolute</altitudeMode>" +
                                "<coordinates>\r\n";
                                    
                                // Each entry becomes a longitude, latitude, altitude triple
                                // followed by a space, in the order of pts.
                                for (int i = 0; i < pts.Count; i++)
                                {
                                    GeoCoordinate pt2 = pts[i];
                                    // Casting the altitude to int drops the fractional part toward
                                    // zero: 123.9 becomes 123 and -5.7 becomes -5.
                                    kml += pt2.Longitude.ToString(CultureInfo.InvariantCulture) + "," + pt2.Latitude.ToString(CultureInfo.InvariantCulture) + "," + ((int)pt2.Altitude).ToString() + " ";
                                }
                                // Closes the coordinates, LineString, Placemark and IGC Track
                                // folder in one step; Document and kml are closed next.
                                kml += "\r\n</coordinates></LineString></Placemark></Folder>\r\n";
            

            kml += "</Document>\r\n" +
                   "</kml>";

            return kml;
        }

        /// <summary>
        /// Writes several tracks into one IGC Track folder, with one Placemark per inner list,
        /// named Tracklog 0, Tracklog 1 and so on in list order. Like the single-track overload, it
        /// reads only its argument. An empty outer list gives an empty folder, and an empty inner
        /// list gives a placemark with no coordinates.
        /// </summary>
        public string Generate_KML_From_IGC(List<List<GeoCoordinate>> tracks)
        {
            // Twelve StyleMaps, Style0 to Style11, cycle through Blue, Green, Yellow and Red at
            // shades 1, 2 and 3, as in KML_Header. Here the line width is 2 for the normal style
            // and 4 for the highlight style, so highlighting a track widens its line.
            string kml = "<?xml version='1.0' encoding='UTF-8'?>\r\n" +
                         "<kml xmlns='http://earth.google.com/kml/2.0'>\r\n" +
                         "<Document>\r\n" +
                         "<open>1</open>\r\n" +
                         "<LookAt><altitude>0</altitude><heading>0.0</heading><tilt>6.0</tilt><range>1000000.0</range><altitudeMode>absolute</altitudeMode></LookAt>" +
						 "<Style id='hideBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff0000</color><width>2</width></LineStyle><PolyStyle><color>8fff0000</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showBlue1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff0000</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffaaaa</color><width>2</width></LineStyle><PolyStyle><color>8fffaaaa</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showBlue2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffaaaa</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff5555</color><width>2</width></LineStyle><PolyStyle><color>8fff5555</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showBlue3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fff5555</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f00ff00</color><width>2</width></LineStyle><PolyStyle><color>8f00ff00</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showGreen1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f00ff00</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaffaa</color><width>2</width></LineStyle><PolyStyle><color>8faaffaa</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showGreen2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaffaa</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f55ff55</color><width>2</width></LineStyle><PolyStyle><color>8f55ff55</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showGreen3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f55ff55</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f0000ff</color><width>2</width></LineStyle><PolyStyle><color>8f0000ff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showRed1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f0000ff</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaaaff</color><width>2</width></LineStyle><PolyStyle><color>8faaaaff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showRed2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8faaaaff</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f5555ff</color><width>2</width></LineStyle><PolyStyle><color>8f5555ff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showRed3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f5555ff</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffff00</color><width>2</width></LineStyle><PolyStyle><color>8fffff00</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showYellow1'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffff00</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffffaa</color><width>2</width></LineStyle><PolyStyle><color>8fffffaa</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showYellow2'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8fffffaa</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
	                     "<Style id='hideYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>0.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f888888</color><width>2</width></LineStyle><PolyStyle><color>8f888888</color></PolyStyle></Style>\r\n" +
	                     "<Style id='showYellow3'><IconStyle><scale>0.0</scale></IconStyle><LabelStyle><scale>1.0</scale><color>8fffffff</color><colorMode>normal</colorMode></LabelStyle><LineStyle><color>8f888888</color><width>4</width></LineStyle><PolyStyle><color>dfffffff</color></PolyStyle></Style>\r\n" +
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
                         "<Folder>\r\n" +
                         "<name>IGC Track</name><open>1</open>\r\n";

            // Tracks are numbered from 0, and that number sets both the placemark name and the
            // style index.
            for (int i = 0; i < tracks.Count; i++)
            {
                // The style index is i modulo 12, the number of StyleMaps in the header, so styles
                // repeat every twelve tracks; track 13 uses Style1, like track 1.
                kml += "<Placemark>\r\n" +
       "<name>Tracklog " + i.ToString() + "</name>\r\n" +
       "<styleUrl>#Style" + (i % 12).ToString() + "</styleUrl>\r\n" +
       "<LineString>\r\n" +
          "<altitudeMode>absolute</altitudeMode>\r\n" +
          "<coordinates>\r\n";
                // Points go in list order as longitude, latitude, altitude triples, each followed
                // by a space.
                for (int j = 0; j < tracks[i].Count; j++)
                {
                    GeoCoordinate pt2 = tracks[i][j];
                    // As in the single-track overload, the cast to int drops the fractional
                    // altitude toward zero, so 987.6 m is written as 987.
                    kml += pt2.Longitude.ToString(CultureInfo.InvariantCulture) + "," + pt2.Latitude.ToString(CultureInfo.InvariantCulture) + "," + ((int)pt2.Altitude).ToString() + " ";
                }
                kml += "\r\n</coordinates>\r\n" +
          "</LineString>\r\n" +
       "</Placemark>\r\n";
            }

            // Closes the IGC Track folder after the last placemark, and Document and kml are
            // closed next.
            kml += "</Folder>\r\n";


            kml += "</Document>\r\n" +
                   "</kml>";

            return kml;
        }
    }
}
