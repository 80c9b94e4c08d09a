using System;
using System.Device.Location;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace KML_Tool {
    /// <summary>
    /// Code to read an OpenAir airspace file and convert it into a KML file
    /// </summary>
    class OpenAir {
        /// <summary>
        /// One OpenAir line per entry; must be set by the constructor or Load_File before
        /// generating output.
        /// </summary>
        private string[] oa_lines;
        private string oa_title;
        /// <summary>
        /// Block state is overwritten line by line and not reset at AC, so a block without its own
        /// AN, AL or AH keeps the previous block's values.
        /// </summary>
        private double baseInMetres;
        private double topInMetres;
        private string baseDescription;
        private string topDescription;
        private string blockName;
        private string oa_rotation;
        private string oa_startDate;
        private string oa_endDate;
        private string prev_description;
        private string next_description;
        private string airspaceFilename;
        private string classCode;
        private string className;
        private int classIndex;
        /// <summary>
        /// Multiplier applied to every converted height; the property keeps it between 1 and 3.
        /// </summary>
        private int elevationExaggeration;

        // Pairs of strings corresponding to the class code and name computed from the code
        List<string> classNames = new List<string> { "A", "Class A", "B", "Class B", "C", "Class C", "D", "Class D",
            "E", "Class E", "F", "Class F", "G", "Class G", "CTR", "CTR", "Q", "Danger", "P", "Prohibited", "R", "Restricted", "GP", "Glider Prohibited",
            "W", "Wave Window", "T", "Temporary", "Z", "Class Z", "N", "NOTAM"
        };

        // Centre point - used in arc calculation
        private GeoCoordinate centrePoint = new GeoCoordinate();
        // Previous point - current point needed to draw a line
        private GeoCoordinate previousPoint = new GeoCoordinate();

        /// <summary>
        /// Default constructor, initialises the class object so that it can be used to convert an in-memory stream of lines to a KML file (or viewer Javascript extract)
        /// The input stream must be a list of lines in the OpenAir format
        /// </summary>
        public OpenAir() {
            classCode = "";
            oa_title = "";
            elevationExaggeration = 1;
        }

        /// <summary>
        /// Alternate constructor, initialises the class object and loads it with the OpenAir airspace lines, airspace file name (used for our viewer) and start and end dates
        /// </summary>
        /// <param name="lines">Array of strings containing the OpenAir airspace definition</param>
        /// <param name="fileName">File name of the OpenAir file</param>
        /// <param name="startDate">Start date string of the OpenAir airspace effective date</param>
        /// <param name="endDate">End date string of the OpenAir airspace effective date</param>
        public OpenAir(string[] lines, string fileName, string startDate, string endDate="") {
            classCode = "";
            oa_lines = lines;
            oa_title = "";
            prev_description = "";
            next_description = "";
            elevationExaggeration = 1;
            oa_startDate = startDate;
            oa_endDate = endDate;
            airspaceFilename = fileName;
        }

        /// <summary>
        /// Checks whether a string is a (valid) date and returns true if it is, otherwise false
        /// </summary>
        /// <param name="date">Input string representing a date</param>
        protected bool IsDate(string date) {
            DateTime dtOut;
            if(DateTime.TryParse(date, out dtOut)) {
                return true;
            } else {
                return false;
            }
        }

        public int ElevationExaggeration {
            get {
                return elevationExaggeration;
            }
            set {
                // Values outside 1 to 3 are ignored and the previous value stays.
                if(value >= 1 && value <= 3) {
                    elevationExaggeration=value;
                }
            }
        }

        /// <summary>
        /// Generates a KML file from an already-loaded OpenAir database
        /// </summary>
        /// <param name="file">Output KML file name</param>
        public void Write_KML_File(string file) {
            File.WriteAllText(file, Generate_KML());
        }

        /// <summary>
        /// Generates a Javascript file for our airspace viewer from an already-loaded OpenAir database
        /// </summary>
        /// <param name="file">Output Javascript file name</param>
        /// <param name="version">Javascript emitter to use (1 or 2, where version 2 supports expiry dates)</param>
        public void Write_AirCheck_File(string file, int version = 2) {
            File.WriteAllText(file, Generate_AirCheck(version));
        }

        /// <summary>
        /// Loads an OpenAir file into our database
        /// </summary>
        /// <param name="file">OpenAir file name</param>
        public void Load_File(string file) {
            // Replaces any lines given to the constructor.
            oa_lines = File.ReadAllLines(file);
        }

        /// <summary>
        /// Converts a Height String value from OpenAir into a height value in metres
        /// </summary>
        /// <param name="oa_height">Height string in OpenAir</param>
        /// <returns>Converted height in metres</returns>
        public double ConvertHeightToMetres(string oa_height) {
            int height;

            int flightLevel;
            double heightInMetres = 0;

            // Matching is exact and case-sensitive: "unl" or "sfc" fall through every test below
            // and give 0.
            if(oa_height == "UNL" || oa_height == "unlimited") {
                // Unlimited is drawn as a fixed 100 km ceiling.
                heightInMetres = 100000;
            } else if(oa_height == "SFC" || oa_height == "Surface") {
                heightInMetres = 0;
            } else if(oa_height.IndexOf("feet") > 0) {
                if(int.TryParse(oa_height.Substring(0, oa_height.IndexOf("feet")).Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            } else if(oa_height.StartsWith("FL")) {
                // Flight levels are hundreds of feet: FL65 gives 6500 ft, 1981.2 m.
                if(int.TryParse(oa_height.Substring(2).Trim(), out flightLevel)) {
                    heightInMetres = flightLevel * 100 * GPS.FeetToMetres;
                }
            } else if(oa_height.EndsWith("ALT")) {
                if(int.TryParse(oa_height.Substring(0, oa_height.Length - 3).Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            } else if(oa_height.EndsWith("MSL")) {
                // A feet unit or the A of AMSL may stand before MSL, as in 3500ft AMSL.
                if(int.TryParse(oa_height.Substring(0, oa_height.Length - 3).TrimEnd(' ', 'A', 'F', 'T', 'f', 't').Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            } else if(oa_height.EndsWith("ft")) {
                if(int.TryParse(oa_height.Substring(0, oa_height.Length - 2).Trim(), out height)) {
                    heightInMetres = height * GPS.FeetToMetres;
                }
            }

            // Any form not matched above, or a number that fails to parse, returns 0 like the
            // surface. Exaggeration scales every result, e.g. FL65 with 2 gives 3962.4 m.
            return heightInMetres * elevationExaggeration;
        }

        /// <summary>
        /// Converts from latitude,longitude strings to a GeoCoordinate (latitude,longitude)
        /// </summary>
        /// <param name="oa_point">Input string latitude,longitude</param>
        /// <returns>GeoCoordinate (latitude,longitude)</returns>
        public GeoCoordinate Get_Point(string oa_point) {
            // Strip out comments
            int commentStart = oa_point.IndexOf("*");
            if(commentStart >= 0) {
                // Any separator before "*" goes with the Trim.
                oa_point = oa_point.Substring(0, commentStart).Trim();
            }
            // Clean up the format ready for parsing
            oa_point = oa_point.Replace(",", " ");
            // Identify the separate latitude and longitude components
            int pointSeperator = oa_point.IndexOf("N");
            // Latitude ends at its N or S letter, which stays with it; with neither, the first
            // space ends it, the -1 offsetting the +1 used when splitting.
            if(pointSeperator == -1) {
                pointSeperator = oa_point.IndexOf("S");
                if(pointSeperator == -1) {
                    pointSeperator = oa_point.IndexOf(" ") - 1;
                }
            }
            // Return the (latitude, longitude) representation
            return new GeoCoordinate(GPS.Convert_To_DD(oa_point.Substring(0, pointSeperator + 1).Trim(), 10), GPS.Convert_To_DD(oa_point.Substring(pointSeperator + 1).Trim(), 10));
        }

        /// <summary>
        /// Generates a KML file contents from an already-loaded OpenAir database
        /// </summary>
        /// <returns>String containing the KML contents</returns>
        public string Generate_KML() {
            KML kml = new KML();
            int firstComma;
            int degreeStart;
            double radiusKm;

            for(int i = 0; i < oa_lines.Length; i++) {
                // Each AC starts a block and closes the previous one, so a block's data is
                // complete only at the next AC or the end of the file.
                if(oa_lines[i].StartsWith("AC ")) {
                    // New airspace plot-area definition
                    blockName = oa_title + "," + className + "," + baseDescription + "-" + topDescription;
                    // Flushes the previous block with the state gathered so far; must run before
                    // classCode and className are replaced below.
                    kml.Add_Placement_Layers(blockName, className, className, baseInMetres, topInMetres, "absolute", false);
                    // Direction resets to clockwise per block, so a V D= line only affects later
                    // arcs in the same block.
                    oa_rotation = "CLOCKWISE";
                    classCode = oa_lines[i].Substring(3).Trim();
                    // classNames alternates code and name, so the name is the entry after the
                    // code, e.g. "R" at 20 gives "Restricted" at 21. Unknown codes keep the code,
                    // marked with "*".
                    classIndex = classNames.IndexOf(classCode);
                    if(classIndex < 0) {
                        className = "*Class " + classCode;
                    } else {
                        className = classNames[classIndex + 1];
                    }
                } else if(oa_lines[i].StartsWith("AH ")) {
                    // Top of airspace
                    topDescription = oa_lines[i].Substring(3).Trim();
                    topInMetres = ConvertHeightToMetres(topDescription);
                } else if(oa_lines[i].StartsWith("AL ")) {
                    // Base of airspace
                    baseDescription = oa_lines[i].Substring(3).Trim();
                    baseInMetres = ConvertHeightToMetres(baseDescription);
                } else if(oa_lines[i].StartsWith("AN ")) {
                    // Airspace text title
                    oa_title = oa_lines[i].Substring(3).Trim();
                } else if(oa_lines[i].StartsWith("DA ")) {
                    // Points are arcs defined by latitude,longitude,length and two bearings
                    firstComma = oa_lines[i].IndexOf(",");
                    radiusKm = GPS.NauticalMilesToKilometres * Convert.ToDouble(oa_lines[i].Substring(3, firstComma - 3).Trim(), CultureInfo.InvariantCulture);
                    int secondComma = oa_lines[i].IndexOf(",", firstComma + 1);
                    // The second and third fields must be whole numbers; Convert.ToInt32 throws on
                    // a decimal point.
                    degreeStart = Convert.ToInt32(oa_lines[i].Substring(firstComma + 1, secondComma - firstComma - 1));
                    int degreeEnd = Convert.ToInt32(oa_lines[i].Substring(secondComma + 1));
                    // Uses the centre from the last V X= line, which carries over between blocks.
                    kml.Add_Arc(centrePoint, degreeStart, degreeEnd, oa_rotation, radiusKm, 10);
                } else if(oa_lines[i].StartsWith("DB ")) {
                    // Points defined by two sets of latitude,longitude
                    firstComma = oa_lines[i].IndexOf(",");
                    // Split at the first comma, so the first point may not use a comma between its
                    // latitude and longitude.
                    GeoCoordinate p1 = Get_Point(oa_lines[i].Substring(3, firstComma - 3).Trim());
                    GeoCoordinate p2 = Get_Point(oa_lines[i].Substring(firstComma + 1).Trim());
                    kml.Add_Arc(centrePoint, p1, p2, oa_rotation, 10);
                } else if(oa_lines[i].StartsWith("DC ")) {
                    // Points are defined by width of arc around a circle
                    radiusKm = GPS.NauticalMilesToKilometres * Convert.ToDouble(oa_lines[i].Substring(3).Trim(), CultureInfo.InvariantCulture);
                    // DC gives a radius in nautical miles, converted to kilometres as for DA.
                    kml.Add_Circle(centrePoint, radiusKm, 10);
                } else if(oa_lines[i].StartsWith("DP ")) {
                    // Points defined by a latitude,longitude pair
                    previousPoint = Get_Point(oa_lines[i].Substring(3).Trim());
                    kml.Add_Point(previousPoint);
                } else if(oa_lines[i].StartsWith("V D=")) {
                    // Determines whether rotation of arcs and circles is CLOCKWISE or ANTI-CLOCKWISE
                    if(oa_lines[i].Substring(4).Trim() == "+") {
                        oa_rotation = "CLOCKWISE";
                    } else {
                        // Any value other than "+" counts as anticlockwise, including an empty
                        // one.
                        oa_rotation = "ANTI-CLOCKWISE";
                    }
                } else if(oa_lines[i].ToUpper().StartsWith("V X=")) {
                    // Provides the (latitude,longitude) centre point of an arc or circle
                    centrePoint = Get_Point(oa_lines[i].Substring(4).Trim());
                }
            }
            // The loop only flushes at AC, so the last block is written here.
            blockName = oa_title + "," + className + "," + baseDescription + "-" + topDescription;
            kml.Add_Placement_Layers(blockName, className, className, baseInMetres, topInMetres, "absolute", false);

            return kml.Generate_KML();
        }

        /// <summary>
        /// Generates a Javascript String from an already-loaded OpenAir database
        /// </summary>
        /// <param name="version">Version of the Javascript emitter to use, 1 or 2</param>
        /// <returns>String containing the Javascript implementation</returns>
        public string Generate_AirCheck(int version = 2) {
            AirCheck air = new AirCheck(airspaceFilename);
            int firstComma;
            double radiusKm;
            // No block has been read yet in this run, whatever an earlier run left behind.
            classCode = "";

            //Loop though each line and take approriate action.
            for(int i = 0; i < oa_lines.Length; i++) {
                // As in Generate_KML, each AC flushes the block before it.
                if(oa_lines[i].StartsWith("AC ")) {
                    // New airspace plot-area definition
                    if(!string.IsNullOrEmpty(classCode)) {
                        // The guard skips the flush at the first AC, when no block has been read
                        // yet.
                        blockName = oa_title + "<br />" + className + "(" + classCode + ")<br />" + baseDescription + " to " + topDescription;
                        if(!string.IsNullOrEmpty(oa_endDate)) {
                            // Dates are yyyyMMdd strings; dashes go after the 4th and 6th digits,
                            // inserting at 6 first so index 4 still points at the same place.
                            // Strings shorter than 6 characters throw.
                            blockName += "<br />Valid from " + oa_startDate.Insert(6, "-").Insert(4, "-") + " to " + oa_endDate.Insert(6, "-").Insert(4, "-");
                        }
                        blockName += "<br /><span style=\"font-size:70%\">Airspace dated: " + oa_startDate.Insert(6, "-").Insert(4, "-") + "</span>";
                        // The description is the *** text seen before this block, then cleared so
                        // it is not repeated on the next block.
                        blockName += "<br />" + prev_description;
                        prev_description = "";
                        // Version 1 uses the plain comma-separated title, as in the final flush.
                        if(version == 1) {
                            blockName = oa_title + "," + className + "," + baseDescription + "-" + topDescription;
                        }

                        // MetresToFeet is 1/FeetToMetres, turning metres back into feet, e.g. 914.4
                        // m gives 3000. Exaggeration is already applied, so these feet are scaled
                        // too.
                        air.Add_Polygon(version, blockName, classCode, baseInMetres * GPS.MetresToFeet, topInMetres * GPS.MetresToFeet, oa_startDate, oa_endDate);
                    }
                    // The *** text seen since the last AC describes the block that starts here.
                    prev_description = next_description;
                    next_description = "";
                    oa_rotation = "CLOCKWISE";
                    classCode = oa_lines[i].Substring(3).Trim();
                    classIndex = classNames.IndexOf(classCode);
                    if(classIndex < 0) {
                        className = "*Class " + classCode;
                    } else {
                        className = classNames[classIndex + 1];
                    }
                } else if(oa_lines[i].StartsWith("AH ")) {
                    // Top of airspace
                    topDescription = oa_lines[i].Substring(3).Trim();
                    topInMetres = ConvertHeightToMetres(topDescription);
                } else if(oa_lines[i].StartsWith("AL ")) {
                    // Base of airspace
                    baseDescription = oa_lines[i].Substring(3).Trim();
                    baseInMetres = ConvertHeightToMetres(baseDescription);
                } else if(oa_lines[i].StartsWith("AN ")) {
                    // Airspace text title
                    oa_title = oa_lines[i].Substring(3).Trim();
                } else if(oa_lines[i].StartsWith("DA ")) {
                    // Points are arcs defined by latitude,longitude,length and two bearings
                    firstComma = oa_lines[i].IndexOf(",");
                    // Nautical miles to kilometres, as in Generate_KML.
                    radiusKm = GPS.NauticalMilesToKilometres * Convert.ToDouble(oa_lines[i].Substring(3, firstComma - 3).Trim(), CultureInfo.InvariantCulture);
                    int secondComma = oa_lines[i].IndexOf(",", firstComma + 1);
                    int degreeStart = Convert.ToInt32(oa_lines[i].Substring(firstComma + 1, secondComma - firstComma - 1));
                    int degreeEnd = Convert.ToInt32(oa_lines[i].Substring(secondComma + 1));
                    air.Add_Arc(centrePoint, degreeStart, degreeEnd, oa_rotation, radiusKm, 10);
                } else if(oa_lines[i].StartsWith("DB ")) {
                    // Points defined by two sets of latitude,longitude
                    firstComma = oa_lines[i].IndexOf(",");
                    // Split at the first comma, so the first point may not contain a comma.
                    GeoCoordinate p1 = Get_Point(oa_lines[i].Substring(3, firstComma - 3).Trim());
                    GeoCoordinate p2 = Get_Point(oa_lines[i].Substring(firstComma + 1).Trim());
                    air.Add_Arc(centrePoint, p1, p2, oa_rotation, 10);
                } else if(oa_lines[i].StartsWith("DC ")) {
                    // Points are defined by width of arc around a circle
                    radiusKm = GPS.NauticalMilesToKilometres * Convert.ToDouble(oa_lines[i].Substring(3).Trim(), CultureInfo.InvariantCulture);
                    air.Add_Circle(centrePoint, radiusKm, 10);
                } else if(oa_lines[i].StartsWith("DP ")) {
                    // Points defined by a latitude,longitude pair
                    previousPoint = Get_Point(oa_lines[i].Substring(3).Trim());
                    air.Add_Point(previousPoint);
                } else if(oa_lines[i].StartsWith("V D=")) {
                    // Determines whether rotation of arcs and circles is CLOCKWISE or ANTI-CLOCKWISE
                    if(oa_lines[i].Substring(4).Trim() == "+") {
                        oa_rotation = "CLOCKWISE";
                    } else {
                        oa_rotation = "ANTI-CLOCKWISE";
                    }
                } else if(oa_lines[i].ToUpper().StartsWith("V X=")) {
                    // Provides the (latitude,longitude) centre point of an arc or circle
                    centrePoint = Get_Point(oa_lines[i].Substring(4).Trim());
                } else if (oa_lines[i].StartsWith("*END ")) {
                    // Fudge to find the end date in OpenAir metadata
                    try {
                        // Text after "*END " is parsed as a date and stored as yyyyMMdd; it sets
                        // the end date for the current block and every later one. Unparseable text
                        // is ignored by the empty catch.
                        DateTime endDate = DateTime.Parse(oa_lines[i].Substring(5).Trim());
                        // The extreme DateTime values are not taken as an end date.
                        if(endDate != DateTime.MinValue && endDate != DateTime.MaxValue)
                            oa_endDate = endDate.ToString("yyyyMMdd");
                    } catch { };
                } else if(oa_lines[i].StartsWith("*** ")) {
                    // Fudge to find text descriptions of portions of airspace by following OpenAir comment format
                    // The text waits in next_description until the next AC line hands it to its
                    // block.
                    next_description = oa_lines[i].Substring(4).Trim();
                    // Text that already has its own span keeps its styling; other text is shown at
                    // 70%.
                    if(next_description.IndexOf("<span") == -1) {
                        // Default is to present all added descriptions in a smaller font
                        next_description = "<span style=\"font-size:70%\">" + next_description + "</span>";
                    }
                }
            }
            // Version 1 uses the plain comma-separated title with no dates or description.
            switch(version) {
                case 1:
                    blockName = oa_title + "," + className + "," + baseDescription + "-" + topDescription;
                    break;
                case 2:
                    blockName = oa_title + "<br />" + className + "(" + classCode + ")<br />" + baseDescription + " to " + topDescription;
                    if(!string.IsNullOrEmpty(oa_endDate)) {
                        blockName += "<br />Valid from " + oa_startDate.Insert(6, "-").Insert(4, "-") + " to " + oa_endDate.Insert(6, "-").Insert(4, "-");
                    }
                    blockName += "<br /><span style=\"font-size:70%\">Airspace dated " + oa_startDate.Insert(6, "-").Insert(4, "-") + "</span>";
                    blockName += "<br />" + prev_description;
                    break;
            }
            // Cleared so descriptions do not carry into a later call.
            prev_description = "";
            next_description = "";
            // Final flush for the last block, which has no following AC.
            air.Add_Polygon(version, blockName, classCode, baseInMetres * GPS.MetresToFeet, topInMetres * GPS.MetresToFeet, oa_startDate, oa_endDate);
            return air.Generate_Javascript(version);
        }
    }
}
