/*
 * Parses OpenAir airspace lines into KML_Polygon objects and writes them out as KML through
 * KML_Utility, sorted into altitude layers. Load walks the file once, keeping one polygon under
 * construction along with the current class, arc rotation and centre point; each AC line stores
 * the previous polygon if it gained points and starts a new one. Heights go through
 * ConvertHeightToMetres and coordinates through Get_Point. Write_KML_To_File hands the polygon
 * list to KML_Utility with CalcLayers and CalcPolygon, which name the layers a polygon falls into
 * and build a copy of it cut at each layer's ceiling.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Globalization;

namespace KML_Tool {
    class OpenAir_v2 {
        /// <summary>
        /// Code and display name alternate, so the index of a code plus one gives its name, e.g.
        /// "Q" at 16 gives "Danger" at 17.
        /// </summary>
        List<string> classNames = new List<string> { "A", "Class A", "B", "Class B", "C", "Class C", "D", "Class D",
            "E", "Class E", "F", "Class F", "G", "Class G", "CTR", "CTR", "Q", "Danger", "P", "Prohibited", "R", "Restricted", "GP", "Glider Prohibited",
            "W", "Wave Window", "T", "Temporary", "Z", "Class Z", "N", "NOTAM"
        };
        /// <summary>
        /// Filled by Load, which appends and never clears, so loading two files keeps the polygons
        /// of both.
        /// </summary>
        public List<KML_Polygon> polygons = new List<KML_Polygon>();

        /// <summary>
        /// Returns metres; any string matching none of the forms below, or whose number fails to
        /// parse, gives 0, the same as surface.
        /// </summary>
        public double ConvertHeightToMetres(string oa_height) {
            int height;

            int flightLevel;
            double heightInMetres = 0;

            if (oa_height == "UNL" || oa_height == "unlimited") {
                heightInMetres = 100000;
            } else if (oa_height == "SFC" || oa_height == "Surface") {
                heightInMetres = 0;
            } else if (oa_height.IndexOf("feet") > 0) {
                if (int.TryParse(oa_height.Substring(0, oa_height.IndexOf("feet")).Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            } else if (oa_height.StartsWith("FL")) {
                if (int.TryParse(oa_height.Substring(2).Trim(), out flightLevel)) {
                    // A flight level is hundreds of feet, so "FL65" becomes 6500 feet before
                    // conversion; the Trim accepts "FL 65" too.
                    heightInMetres = flightLevel * 100 * GPS.FeetToMetres;
                }
            } else if (oa_height.EndsWith("ALT")) {
                if (int.TryParse(oa_height.Substring(0, oa_height.Length - 3).Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            } else if (oa_height.EndsWith("MSL")) {
                // A feet unit or the A of AMSL may stand before MSL, as in 3500ft AMSL.
                if (int.TryParse(oa_height.Substring(0, oa_height.Length - 3).TrimEnd(' ', 'A', 'F', 'T', 'f', 't').Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            } else if (oa_height.EndsWith("ft")) {
                if (int.TryParse(oa_height.Substring(0, oa_height.Length - 2).Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            }

            return heightInMetres;
        }

        /// <summary>
        /// Splits the text at the first N or S, keeping that hemisphere letter with the latitude,
        /// e.g. "51:30:00 N 000:10:00 W" gives latitude "51:30:00 N" and longitude "000:10:00 W".
        /// </summary>
        public GeoCoordinate Get_Point(string oa_point) {
            // Strip out comments
            int commentStart = oa_point.IndexOf("*");
            if (commentStart >= 0) {
                // Everything from the first "*" onward is dropped.
                oa_point = oa_point.Substring(0, commentStart).Trim();
            }
            // Clean up the format ready for parsing
            oa_point = oa_point.Replace(",", " ");
            // Identify the separate latitude and longitude components
            int pointSeperator = oa_point.IndexOf("N");
            if (pointSeperator == -1) {
                pointSeperator = oa_point.IndexOf("S");
                if (pointSeperator == -1) {
                    // With no hemisphere letter the split falls just before the first space, so
                    // the +1 below starts the longitude at that space; with no space either, the
                    // Substring call throws.
                    pointSeperator = oa_point.IndexOf(" ") - 1;
                }
            }
            // Return the (latitude, longitude) representation
            return new GeoCoordinate(GPS.Convert_To_DD(oa_point.Substring(0, pointSeperator + 1).Trim(), 10), GPS.Convert_To_DD(oa_point.Substring(pointSeperator + 1).Trim(), 10));
        }

        /// <summary>
        /// Appends one polygon per AC block that gained at least one point; arc, circle and point
        /// lines extend the polygon of the block they follow.
        /// </summary>
        public void Load(string file) {
            string[] lines = File.ReadAllLines(file);
            // Collects any drawing lines that come before the first AC; it is kept only if it
            // gains points.
            KML_Polygon p = new KML_Polygon();
            int firstComma, secondComma;
            string classCode = "";
            string rotation = "";
            // The centre persists across blocks, so an arc or circle uses the last V X= seen, even
            // one from an earlier block.
            GeoCoordinate centrePoint = null;

            foreach (string line in lines) {
                //Loop though each line and take approriate action.
                if (line.StartsWith("AC ")) {
                    // Blocks with no drawing lines are dropped.
                    if (p.points.Count > 0) {
                        polygons.Add(p);
                    }
                    //New airspace plot-area definition
                    p = new KML_Polygon();
                    // Each block starts clockwise; a V D= line changes this until the next AC.
                    rotation = "CLOCKWISE";
                    classCode = line.Substring(3).Trim();
                    int classIndex = classNames.IndexOf(classCode);
                    if (classIndex < 0) {
                        p.category = "*Class " + classCode;
                        // Unknown classes get a starred category but a style without the star.
                        p.style = "Class " + classCode;
                        classIndex = classNames.Count;
                        classNames.Add(p.category);
                    } else {
                        
                        // Known classes use the same name for category and style.
                        p.category = classNames[classIndex + 1];
                        p.style = p.category;
                    }
                } else if (line.StartsWith("AH ")) {
                    // Top of airspace
                    p.topDescription = line.Substring(3).Trim();
                    p.top = ConvertHeightToMetres(p.topDescription);
                } else if (line.StartsWith("AL ")) {
                    // Base of airspace
                    p.bottomDescription = line.Substring(3).Trim();
                    p.bottom = ConvertHeightToMetres(p.bottomDescription);
                } else if (line.StartsWith("AN ")) {
                    // Airspace text title
                    p.title = line.Substring(3).Trim();
                } else if (line.StartsWith("DA ")) {
                    // Points are arcs defined by latitude,longitude,length and two bearings
                    firstComma = line.IndexOf(",");
                    // An OpenAir DA line reads radius,startBearing,endBearing with the radius in
                    // nautical miles at 1852 m each, e.g. "DA 2,270,90" gives 3704 m from 270 to
                    // 90; the bearings must be whole numbers or Convert.ToInt32 throws.
                    double radiusInMetres = Convert.ToDouble(line.Substring(3, firstComma - 3).Trim(), CultureInfo.InvariantCulture) * 1852;
                    secondComma = line.IndexOf(",", firstComma + 1);
                    int degreeStart = Convert.ToInt32(line.Substring(firstComma + 1, secondComma - firstComma - 1));
                    int degreeEnd = Convert.ToInt32(line.Substring(secondComma + 1));
                    p.points.AddRange(KML_Utility.Arc(centrePoint, degreeStart, degreeEnd, rotation, 10, radiusInMetres));
                } else if (line.StartsWith("DB ")) {
                    // Points defined by two sets of latitude,longitude
                    firstComma = line.IndexOf(",");
                    // The first comma in the line separates the two coordinates, so the first
                    // coordinate must not itself contain a comma.
                    GeoCoordinate p1 = Get_Point(line.Substring(3, firstComma - 3).Trim());
                    GeoCoordinate p2 = Get_Point(line.Substring(firstComma + 1).Trim());
                    p.points.AddRange(KML_Utility.Arc(centrePoint, p1, p2, rotation, 10));
                } else if (line.StartsWith("DC ")) {
                    // Points are defined by width of arc around a circle
                    double radiusInMetres = 1852 * Convert.ToDouble(line.Substring(3).Trim(), CultureInfo.InvariantCulture);
                    // The DC value is a radius in nautical miles, e.g. "DC 1.5" gives 2778 m
                    // around the current centre.
                    p.points.AddRange(KML_Utility.Circle(centrePoint, 10, radiusInMetres));
                } else if (line.StartsWith("DP ")) {
                    // Points defined by a latitude,longitude pair
                    p.points.Add(Get_Point(line.Substring(3).Trim()));
                } else if (line.StartsWith("V D=")) {
                    // Determines whether rotation of arcs and circles is CLOCKWISE or ANTI-CLOCKWISE
                    if (line.Substring(4).Trim() == "+") {
                        rotation = "CLOCKWISE";
                    } else {
                        // Any value other than "+" counts as anticlockwise.
                        rotation = "ANTI-CLOCKWISE";
                    }
                } else if (line.ToUpper().StartsWith("V X=")) {
                    // Provides the (latitude,longitude) centre point of an arc or circle
                    centrePoint = Get_Point(line.Substring(4).Trim());
                }
            }// end of line loop

            // The last block has no following AC to store it, so it is added here.
            if (p.points.Count > 0) {
                polygons.Add(p);
            }
        }

        public void Write_KML_To_File(StreamWriter sw, bool writeHeader = true) {
            KML_Utility.Write_KML_To_File(polygons, sw, CalcLayers, CalcPolygon, writeHeader);
        }

        /// <summary>
        /// Membership depends only on the base, and the bands nest: a base of 1500 m gives "Below
        /// 2000m", "Below 3000m" and "All", while a base of 500 m adds "Below 1000m" as well.
        /// </summary>
        public List<string> CalcLayers(KML_Polygon p) {
            List<string> layers = new List<string>();

            if(p.bottom <= 1000) {
                layers.Add("Below 1000m");
            }
            if(p.bottom <= 2000) {
                layers.Add("Below 2000m");
            }
            if(p.bottom <= 3000) {
                layers.Add("Below 3000m");
            }
            layers.Add("All");

            return layers;
        }

        /// <summary>
        /// Returns null for an unknown layer or a base above the layer's ceiling, otherwise a copy
        /// with its top lowered to that ceiling, e.g. base 500, top 2500 in "Below 2000m" gives top
        /// 2000.
        /// </summary>
        public KML_Polygon CalcPolygon(KML_Polygon p, string layer) {
            KML_Polygon layerPolygon;

            switch(layer) {
                case "Below 1000m":
                    if(p.bottom > 1000) {
                        return null;
                    }
                    // The copy constructor assigns the same points list, so capping the top leaves
                    // the source polygon alone but any change to the copy's points would reach it.
                    layerPolygon = new KML_Polygon(p);
                    if(layerPolygon.top > 1000) {
                        layerPolygon.top = 1000;
                    }
                    break;
                case "Below 2000m":
                    if(p.bottom > 2000) {
                        return null;
                    }
                    layerPolygon = new KML_Polygon(p);
                    if(layerPolygon.top > 2000) {
                        layerPolygon.top = 2000;
                    }
                    break;
                case "Below 3000m":
                    if(p.bottom > 3000) {
                        return null;
                    }
                    layerPolygon = new KML_Polygon(p);
                    if(layerPolygon.top > 3000) {
                        layerPolygon.top = 3000;
                    }
                    break;
                case "All":
                    layerPolygon = new KML_Polygon(p);
                    break;
                default:
                    return null;
            }

            return layerPolygon;
        }
    }
}
