/*
 * Reads an IGC log as IGC does, except that an asynchronous helper reads the file and its task is
 * then waited on. Waypoints keep altitude 0, and the pilot line is matched case-sensitively on
 * PILOT. KML_Placemark renders the track as one Placemark string holding start and end points and
 * an absolute-altitude line. Write_KML_File parses each input through IGC rather than this class
 * and writes only a document header, taken from the first log with track fixes, and the closing
 * tags.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Globalization;

namespace KML_Tool
{
    class IGC_Async
    {
        private String igc_file;
        public DateTime igcDate;
        public string pilotName = "";
        /// <summary>
        /// Must hold at least one fix before KML_Placemark is called, since that method reads the
        /// first and last entries.
        /// </summary>
        public List<GeoCoordinate> brecs = new List<GeoCoordinate>();
        public List<GeoCoordinate> crecs = new List<GeoCoordinate>();

        public IGC_Async()
        {
            igc_file = null;
        }
        public IGC_Async(String file)
        {
            igc_file = file;
            Read_IGC_File(file);
        }

        private  void Read_IGC_File(string file)
        {
            var result = ReadAllLinesAsync(file, Encoding.UTF8);
            for (int j = 0; j < 10; j++)
            {
                Console.WriteLine("Test: {0}", j);
            }
            // Wait blocks until the read finishes and wraps any read failure in an
            // AggregateException; Result then holds the lines.
            result.Wait();
            string[] igc_lines = result.Result;

            // Same line rules as IGC's reader: a C line is kept as a waypoint only when the next
            // line and the one two back are also C lines.
            for (int i = 0; i < igc_lines.Length; i++)
            {
                if (igc_lines[i].StartsWith("HFDTE"))
                {
                    // HFDTE carries DDMMYY, straight after HFDTE or, in the newer HFDTEDATE: form,
                    // after the colon. The year is taken as 2000 + YY. A malformed line throws.
                    int dateStart = Math.Max(5, igc_lines[i].IndexOf(':') + 1);
                    igcDate = new DateTime(2000 + int.Parse(igc_lines[i].Substring(dateStart + 4, 2)),
                        int.Parse(igc_lines[i].Substring(dateStart + 2, 2)),
                        int.Parse(igc_lines[i].Substring(dateStart, 2)));
                }
                else if (igc_lines[i].StartsWith("H") && igc_lines[i].Contains("PILOT"))
                {
                    // Case-sensitive, so only a line containing PILOT in capitals matches; the
                    // name is the text after the first colon.
                    int pos1 = igc_lines[i].IndexOf(":");
                    pilotName = igc_lines[i].Substring(pos1 + 1, igc_lines[i].Length - pos1 - 1).Trim();
                }
                else if (igc_lines[i].StartsWith("B"))
                {
                    // record data
                    brecs.Add(new GeoCoordinate(
                        GPS.Convert_To_DD(igc_lines[i].Substring(7, 8), 10),
                        GPS.Convert_To_DD(igc_lines[i].Substring(15, 9), 10),
                        int.Parse(igc_lines[i].Substring(30, 5)))
                        );
                }
                else if (igc_lines[i].StartsWith("C") && igc_lines[i + 1].StartsWith("C") && igc_lines[i - 2].StartsWith("C"))
                {
                    //task data - make sure this is a task waypooint and not something else!
                    crecs.Add(new GeoCoordinate(
                        GPS.Convert_To_DD(igc_lines[i].Substring(1, 8), 10),
                        GPS.Convert_To_DD(igc_lines[i].Substring(9, 9), 10),
                        0)
                        );
                }
            }
        }

        /// <summary>
        /// Same as IGC.ReadAllLinesAsync: it returns every line in the given encoding and closes
        /// the reader before returning.
        /// </summary>
        public static async Task<string[]> ReadAllLinesAsync(string path, Encoding encoding)
        {
            var lines = new List<string>();

            using (var reader = new StreamReader(path, encoding))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    lines.Add(line);
                }
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Builds one Placemark with a MultiGeometry of start point, end point and track line.
        /// Coordinates use invariant culture so decimals print with a dot, in longitude, latitude,
        /// altitude order.
        /// </summary>
        public string KML_Placemark(int fileIndex = 0)
        {
            StringBuilder strBld = new StringBuilder();
            // Seeded with the first fix's altitude, then carried along by the smoothing in the
            // loop below.
            double alt = brecs[0].Altitude;

            strBld.AppendLine("<Placemark>");
            // The name puts fileIndex before the log title, for example "3:Sat Jul 15, 2023" when
            // no pilot is known.
            strBld.AppendLine(string.Format("<name>{0}:{1}</name>", fileIndex, string.Format("{0} {1:ddd MMM d, yyyy}", pilotName, igcDate).Trim()));
            // Style numbers wrap at 12, so index 13 uses Style1.
            strBld.AppendLine(string.Format("<styleUrl>#Style{0}</styleUrl>", fileIndex % 12));
            strBld.AppendLine("<MultiGeometry>");

            //Start point
            strBld.AppendLine("<Point>");
            // Start and end points use the raw fix altitude, not the smoothed value.
            strBld.AppendLine(string.Format(CultureInfo.InvariantCulture, "<coordinates>{0},{1},{2}</coordinates>",
                brecs[0].Longitude,
                brecs[0].Latitude,
                brecs[0].Altitude));
            strBld.AppendLine("</Point>");

            // End point
            strBld.AppendLine("<Point>");
            strBld.AppendLine(string.Format(CultureInfo.InvariantCulture, "<coordinates>{0},{1},{2}</coordinates>",
                brecs[brecs.Count - 1].Longitude,
                brecs[brecs.Count - 1].Latitude,
                brecs[brecs.Count - 1].Altitude));
            strBld.AppendLine("</Point>");

            // LineString
            strBld.AppendLine("<LineString>");
            strBld.AppendLine("<altitudeMode>absolute</altitudeMode>");
            strBld.AppendLine("<coordinates>");
            for (int j = 0; j < brecs.Count; j++)
            {
                GeoCoordinate gc = brecs[j];
                // A zero altitude is taken only when the last kept value is within 100 of zero:
                // after 1500 a 0 fix keeps 1500, after 60 it takes 0. Any nonzero altitude is
                // taken as it is.
                if (gc.Altitude != 0 || Math.Abs(alt - gc.Altitude) < 100)
                    alt = gc.Altitude;
                // The int cast truncates toward zero, so 1234.9 prints as 1234.
                strBld.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2} ",
                    gc.Longitude,
                    gc.Latitude,
                    (int)alt));
            }
            strBld.AppendLine();
            strBld.AppendLine("</coordinates>");

            // End
            strBld.AppendLine("</LineString>");
            strBld.AppendLine("</MultiGeometry>");
            strBld.AppendLine("</Placemark>");

            return strBld.ToString();
        }



        /// <summary>
        /// Each existing file is parsed fully with IGC, but only the first file with fixes
        /// contributes, and only its header is written.
        /// </summary>
        public static String Write_KML_File(string[] igc_files, string fileName = "igc_combined")
        {
            bool header = true;
            string full_path = "";

            // just get out of here if no files!
            if (igc_files.Length == 0)
                return (full_path);

            // this is our output file name

            full_path = Path.GetDirectoryName(igc_files[0]) + "\\" + fileName + ".kml";

            using (StreamWriter writer = new StreamWriter(full_path))
            {
                // enumerate the igc files tfor this task

                for (int i = 0; i < igc_files.Length; i++)
                {
                    if (File.Exists(igc_files[i]))
                    {
                        IGC igc = new IGC(igc_files[i]);
                        if (igc.brecs.Count > 0)
                        {
                            // only load headers for non empty igc files
                            // header first
                            if (header)
                            {
                                writer.Write(KML.KML_Header(igc.brecs[0]));
                                header = false;
                            }
                        }
                    }
                }

                // Closed only over a header; with no B records at all the file stays empty.
                if (!header)
                {
                    writer.WriteLine("</Document>");
                    writer.WriteLine("</kml>");
                }
                writer.Close();
            }
            return (full_path);
        }
    }
}
