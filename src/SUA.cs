/*
 * Turns a line-based airspace description into KML text by walking the lines in order and feeding
 * boundary points, arcs, circles and altitude bands into a KML builder. Only lines between
 * INCLUDE=YES and INCLUDE=NO are acted on. Class, base, top and title values pile up in fields,
 * and each TITLE, TYPE or END line writes them out as one placemark layer. POINT lines record
 * previousPoint, which a following clockwise or anti-clockwise arc uses as its start. Lines come
 * from the array constructor or Load_File before Generate_KML runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Device.Location;
using System.Globalization;

namespace KML_Tool
{
    class SUA
    {
        public SUA()
        {
            sua_include = false;
            sua_title = "";
            sua_type = "";
            elevationExaggeration = 1;
        }

        public SUA(string[] lines)
        {
            sua_lines = lines;
            sua_include = false;
            sua_title = "";
            sua_type = "";
            elevationExaggeration = 1;
        }

        /// <summary>
        /// Values outside 1 to 3 are ignored and the previous factor is kept, so setting 5 leaves
        /// it unchanged.
        /// </summary>
        public int ElevationExaggeration
        {
            get { return elevationExaggeration; }
            set { if ((value > 0) && (value <= 3))
                    elevationExaggeration = value; }
        }

        public void Write_KML_File(string file)
        {
            File.WriteAllText(file, Generate_KML());
        }

        public void Load_File(string file)
        {
            sua_lines = File.ReadAllLines(file);
        }

        /// <summary>
        /// UNL maps to 100000 before scaling, "FL95" is read as 9500 feet, and "2000ALT" and
        /// "2000MSL" are both taken as 2000 feet. Any other form, or a number that fails to parse,
        /// gives 0. The exaggeration factor is applied last, so FL10 with factor 2 yields twice the
        /// metre value of 1000 feet.
        /// </summary>
        public double ConvertHeightToMetres(string sua_height)
        {
            int h;
            int fl;
            double result = 0;

            if (sua_height == "UNL")
            {
                result = 100000;
            }
            else 
                if (sua_height.StartsWith("FL"))
                {
                    if (Int32.TryParse(sua_height.Substring(2).Trim(), out fl))
                    {
                        result = fl * 100 * GPS.FeetToMetres;
                    }
                }
                else
                    if (sua_height.EndsWith("ALT"))
                    {
                        if (Int32.TryParse(sua_height.Substring(0, sua_height.Length - 3).Trim(), out h))
                        {
                            result = h * GPS.FeetToMetres;
                        }
                    }
                    else
                        if (sua_height.EndsWith("MSL"))
                        {
                            if (Int32.TryParse(sua_height.Substring(0, sua_height.Length - 3).Trim(), out h))
                            {
                                result = h * GPS.FeetToMetres;
                            }
                        }
            return result * elevationExaggeration;
        }

        /// <summary>
        /// The first word picks the shape. The radius in nautical miles follows RADIUS, and the
        /// centre latitude and longitude follow CENTRE. Arcs also carry an end coordinate after the
        /// centre.
        /// </summary>
        public void Add_Arc(string sua_arc, int degreePerStep, KML oKML)
        {
            string str_lat;
            string str_long;
            string str_Radius_Miles;
            // This local hides the field of the same name, so parsing an arc never changes the
            // airspace type.
            string sua_type;
            double sua_radius;
            int p;
            int p2;

            str_lat = "";
            str_long = "";
            degreePerStep = Math.Abs(degreePerStep);

            GeoCoordinate Start_Point;
            GeoCoordinate End_Point;
            GeoCoordinate centre;

            p = sua_arc.IndexOf(" ");
            sua_type = sua_arc.Substring(0, p);

                // Both RADIUS and CENTRE are six letters, so skipping 7 characters also skips the
                // following space and lands on the value.
                p = sua_arc.IndexOf("RADIUS");
                p2 = sua_arc.IndexOf(" ", p + 1);
                str_Radius_Miles = sua_arc.Substring(p + 7, p2 - p - 7);
                sua_radius = Convert.ToDouble(str_Radius_Miles, CultureInfo.InvariantCulture);
                sua_radius = GPS.NauticalMilesToKilometres * sua_radius;     // change from nautical miles to km

                p = sua_arc.IndexOf("CENTRE");
                p2 = sua_arc.IndexOf(" ", p + 1);
                str_lat = sua_arc.Substring(p + 7, p2 - p - 7).Trim();
            if (sua_type == "CIRCLE")
            {
                // A circle has nothing after the centre longitude, so the rest of the line is
                // taken. Start and end are the same point at the radius from the centre.
                str_long = sua_arc.Substring(p2+1).Trim();
                centre = new GeoCoordinate(GPS.Convert_To_DD(str_lat, 10), GPS.Convert_To_DD(str_long, 10));
                End_Point = GPS.Calc_Point(centre, 0, sua_radius);
                Start_Point = End_Point;
            }
            else
            {
                // For arcs the longitude ends at the next space, which leaves p on the separator
                // before the end coordinate.
                p = sua_arc.IndexOf(" ", p2+1);
                str_long = sua_arc.Substring(p2+1, p - p2-1).Trim();
                centre = new GeoCoordinate(GPS.Convert_To_DD(str_lat, 10), GPS.Convert_To_DD(str_long, 10));

                // The arc starts where the last POINT line left off, so a POINT must come before
                // each arc for the boundary to join up.
                Start_Point = previousPoint;

                p2 = sua_arc.IndexOf(" ", p + 1);
                // Skipping 4 characters past the space drops a three-character word before the end
                // latitude.
                str_lat = sua_arc.Substring(p + 4, p2 - p - 4).Trim();
                str_long = sua_arc.Substring(p2 + 1).Trim();
                End_Point = new GeoCoordinate(GPS.Convert_To_DD(str_lat, 10), GPS.Convert_To_DD(str_long, 10));
            }

            oKML.Add_Arc(centre, Start_Point, End_Point, sua_type, sua_radius, degreePerStep);
        }

        /// <summary>
        /// The text must hold latitude and longitude separated by a single space.
        /// </summary>
        public void Add_Point(string sua_point, KML oKML)
        {
            string str_lat;
            string str_long;
            int p;

            p = sua_point.IndexOf(" ");
            str_lat = sua_point.Substring(0, p);
            str_long = sua_point.Substring(p+1);

            // The point is kept in previousPoint as well as added, because a later arc line reads
            // it as its start.
            previousPoint = new GeoCoordinate(GPS.Convert_To_DD(str_lat, 10), GPS.Convert_To_DD(str_long, 10));
            oKML.Add_Point(previousPoint);
        }

        public string Generate_KML()
        {
            // Resetting means each call begins outside an included section, even if an earlier run
            // ended inside one.
            sua_include = false;    // reset
            KML oKML = new KML();

            for (int n = 0; n < sua_lines.Length; ++n)
            {
                if (sua_lines[n].CompareTo("INCLUDE=YES") == 0)
                {
                    sua_include = true;
                }
                else if (sua_lines[n].CompareTo("INCLUDE=NO") == 0)
                {
                    sua_include = false;
                }
                else if (sua_include)
                {
                    if (sua_lines[n].StartsWith("ANTI-CLOCKWISE"))
                    {
                        // Clockwise and anti-clockwise arcs are drawn in 5-degree steps, and full
                        // circles in 10-degree steps.
                        Add_Arc(sua_lines[n], 5, oKML);
                    }
                    else if (sua_lines[n].StartsWith("BASE"))
                    {
                        // Substring(5) drops "BASE" and its separator, leaving text such as "FL55"
                        // for the height converter.
                        baseDescription = sua_lines[n].Substring(5,sua_lines[n].Length-5);
                        baseInMetres = ConvertHeightToMetres(baseDescription);
                    }
                    else if (sua_lines[n].StartsWith("CIRCLE"))
                    {
                        Add_Arc(sua_lines[n], 10, oKML);
                    }
                    else if (sua_lines[n].Contains("CLASS="))
                    {
                        classCode = sua_lines[n].Substring(sua_lines[n].IndexOf("CLASS=") + 6).Trim();
                        // classNames holds code/name pairs side by side, so the entry after a code
                        // is its name. For example, "R" is at index 20 and index 21 gives
                        // "Restricted". An unlisted code such as "Z" becomes "*Class Z".
                        classIndex = classNames.IndexOf(classCode);
                        if (classIndex < 0)
                        {
                            className = "*Class " + classCode;
                        }
                        else
                        {
                            className = classNames[classIndex + 1];
                        }

                        classStyle = className;
                        // For the catch-all class, the style comes from the first letter of the
                        // current title instead.
                        if (className == "Other")
                        {
                            // sua_type not yet defined at this stage...
                            if (sua_title.StartsWith("D"))
                            {
                                classStyle = "Danger";
                            }
                            else if (sua_title.StartsWith("R"))
                            {
                                classStyle = "Restricted";
                            }
                            else if (sua_title.StartsWith("P"))
                            {
                                classStyle = "Prohibited";
                            }
                        }

                    }
                    else if (sua_lines[n].StartsWith("CLOCKWISE"))
                    {
                        Add_Arc(sua_lines[n], 5, oKML);
                    }
                    else if (sua_lines[n] == "END")
                    {
                        // The placemark name joins title, class name and the base-top range, such
                        // as "title,Class D,FL55-FL65".
                        placemarkName = sua_title + "," + className + "," + baseDescription + "-" + topDescription;
                        oKML.Add_Placement_Layers(placemarkName, classStyle, className, baseInMetres, topInMetres, "absolute", false);
                    }
                    else if (sua_lines[n].StartsWith("POINT"))
                    {
                        Add_Point(sua_lines[n].Substring(6, sua_lines[n].Length - 6), oKML);
                    }
                    else if (sua_lines[n].StartsWith("TITLE"))
                    {
                        // The values collected so far are written before the new title replaces
                        // them, so each airspace is output when the next TITLE, TYPE or END
                        // arrives.
                        placemarkName = sua_title + "," + className + "," + baseDescription + "-" + topDescription;
                        oKML.Add_Placement_Layers(placemarkName, classStyle, className, baseInMetres, topInMetres, "absolute", false);
                        // Substring(6) drops "TITLE" and its separator.
                        sua_title = sua_lines[n].Substring(6, sua_lines[n].Length - 6);
                    }
                    else if (sua_lines[n].StartsWith("TOPS"))
                    {
                        topDescription = sua_lines[n].Substring(5, sua_lines[n].Length - 5);
                        topInMetres = ConvertHeightToMetres(topDescription);
                    }
                    else if (sua_lines[n].StartsWith("TYPE"))
                    {
                        placemarkName = sua_title + "," + className + "," + baseDescription + "-" + topDescription;
                        oKML.Add_Placement_Layers(placemarkName, classStyle, className, baseInMetres, topInMetres, "absolute", false);
                        sua_type = sua_lines[n].Substring(5, sua_lines[n].Length - 5);
                    }
                }
            }
            return oKML.Generate_KML();
        }

        // object properties
        private string[] sua_lines;
        private string sua_title;
        /// <summary>
        /// These fields keep their values across lines and across airspaces, so a class, base or
        /// top not restated carries over to the next placemark.
        /// </summary>
        private bool sua_include = false;

        private string sua_type;
        private double baseInMetres;
        private double topInMetres;
        private string baseDescription;
        private string topDescription;
        private string placemarkName;

        /// <summary>
        /// Kept between 1 and 3 by the property, and set to 1 by both constructors.
        /// </summary>
        private int elevationExaggeration;    // for par_Exagg
        private string classCode;
        private string className;
        private string classStyle;

        private int classIndex;
        /// <summary>
        /// Flat list of alternating code and display name, searched by IndexOf in Generate_KML.
        /// </summary>
        private List<string> classNames = new List<string>
            {"A", "Class A",
            "B", "Class B",
            "C", "Class C",
            "D", "Class D",
            "E", "Class E",
            "F", "Class F",
            "G", "Class G",
            "CTR", "CTR",
            "Q", "Danger",
            "P", "Prohibited",
            "R", "Restricted",
            "GP", "Glider Prohibited",
            "W", "Wave Window",
            "X", "Other"};

        /// <summary>
        /// Holds the default coordinate until the first POINT line is read.
        /// </summary>
        private GeoCoordinate previousPoint = new GeoCoordinate();
    }
}
