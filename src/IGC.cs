/*
 * Reads an IGC flight log into a date, a pilot name, a list of B-record track fixes and a list of
 * C-record task waypoints, then writes them as KML text through KML_Utility helpers. The path
 * constructor parses the whole file at once, so the public lists are full before any write method
 * runs. The instance Write_KML_To_File writes this log to a caller's writer. The static
 * Write_KML_To_File parses one file and appends it with a style number. Write_KML_File merges
 * several logs into one .kml file beside the first. In each, the header and the document end are
 * written together or not at all.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace KML_Tool
{
    class IGC
    {
        private String igc_file;
        /// <summary>
        /// Stays default(DateTime) when no HFDTE line is read, and a later HFDTE line replaces an
        /// earlier one.
        /// </summary>
        public DateTime igcDate;
        /// <summary>
        /// Empty unless a header line names the pilot; together with igcDate it names the
        /// placemarks.
        /// </summary>
        public string pilotName = "";
        /// <summary>
        /// Track fixes in file order, each using the GPS altitude from columns 30 to 34 as the
        /// point altitude.
        /// </summary>
        public List<GeoCoordinate> brecs = new List<GeoCoordinate>();
        /// <summary>
        /// Task waypoints, which the synchronous reader gives altitude 1000 and horizontal accuracy
        /// 500.
        /// </summary>
        public List<GeoCoordinate> crecs = new List<GeoCoordinate>();

        public IGC()
        {
            igc_file = null;
        }
        /// <summary>
        /// File and parse errors from reading propagate out of this constructor.
        /// </summary>
        public IGC(String file)
        {
            igc_file = file;
            Read_IGC_File(file);
        }

        /// <summary>
        /// Each line goes to the first branch whose prefix fits, and other lines are ignored. B
        /// records use fixed columns: "5130123N" at 7 becomes N51 30.123 in Convert_To_DD, giving
        /// 51 + 30.123/60 = 51.50205, and "00012345W" at 15 gives -(12.345/60) = -0.20575.
        /// </summary>
        private void Read_IGC_File(string file)
        {
            string[] igc_lines = File.ReadAllLines(file);

            for (int i = 0; i < igc_lines.Length; i++)
            {
                if (igc_lines[i].StartsWith("HFDTE"))
                {
                    // The newer form puts a label and a colon before the digits: HFDTEDATE:DDMMYY.
                    int dateStart = Math.Max(5, igc_lines[i].IndexOf(':') + 1);
                    // "HFDTE150723" has no colon, so dateStart is 5 and the date is 15 July 2023;
                    // in "HFDTEDATE:150723,01" the digits start after the colon at 10. An
                    // impossible day or month makes DateTime throw.
                    igcDate = new DateTime(2000 + int.Parse(igc_lines[i].Substring(dateStart + 4, 2)),
                        int.Parse(igc_lines[i].Substring(dateStart + 2, 2)),
                        int.Parse(igc_lines[i].Substring(dateStart, 2)));
                }
                else if (igc_lines[i].StartsWith("H") && (igc_lines[i].ToUpper().Contains("PILOT:") || igc_lines[i].ToUpper().Contains("PILOTINCHARGE:")))
                {
                    // Matched case-insensitively on PILOT: or PILOTINCHARGE:; the name is
                    // everything after the first colon, trimmed.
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
                    GeoCoordinate wayPoint = new GeoCoordinate(
                        GPS.Convert_To_DD(igc_lines[i].Substring(1, 8), 10),
                        GPS.Convert_To_DD(igc_lines[i].Substring(9, 9), 10),
                        1000, 500, 0, 0, 0);
                    // A C line counts as a waypoint only when the next line and the line two back
                    // also start with C, so in a run of C lines the first two and the last are
                    // skipped. Latitude comes from columns 1 to 8 and longitude from 9 to 17.
                    crecs.Add(wayPoint);
                }
            }
        }

        /// <summary>
        /// Same parsing as Read_IGC_File over lines read asynchronously, except that the pilot
        /// match is case-sensitive on PILOT and waypoints get altitude 0.
        /// </summary>
        private async Task Read_IGC_File_async(string file)
        {
            string[] igc_lines = await ReadAllLinesAsync(file, Encoding.UTF8);

            for (int i = 0; i < igc_lines.Length; i++)
            {
                if (igc_lines[i].StartsWith("HFDTE"))
                {
                    // The newer form puts a label and a colon before the digits: HFDTEDATE:DDMMYY.
                    int dateStart = Math.Max(5, igc_lines[i].IndexOf(':') + 1);
                    igcDate = new DateTime(2000 + int.Parse(igc_lines[i].Substring(dateStart + 4, 2)),
                        int.Parse(igc_lines[i].Substring(dateStart + 2, 2)),
                        int.Parse(igc_lines[i].Substring(dateStart, 2)));
                }
                else if (igc_lines[i].StartsWith("H") && igc_lines[i].Contains("PILOT"))
                {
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
                        0, 500, 0, 0, 0)
                        );
                }
            }
        }

        /// <summary>
        /// Reads every line in the given encoding and closes the reader before returning the array;
        /// an empty file gives an empty array.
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
        /// Write a track to file
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="styleName"></param>
        public void Write_KML_To_File(StreamWriter sw, string styleName, bool writeHeader = true)
        {
            // Stays null when both lists are empty; otherwise it holds the first track fix if
            // there is one, else the first waypoint, and it reaches KML_Footer only when
            // writeHeader is set.
            GeoCoordinate firstPoint = null;
            if (writeHeader)
            {
                sw.Write(KML_Utility.KML_Header(null));
            }

            // Trim drops the separating space when pilotName is empty, so a log with no pilot line
            // is named by its date alone, such as "Sat Jul 15, 2023" in an English culture.
            string name = string.Format("{0} {1:ddd MMM d, yyyy}", pilotName, igcDate).Trim();
            // With waypoints, the task and the track become two placemarks inside one folder;
            // without them, the track is a single placemark named after the log.
            if (crecs.Count > 0)
            {
                sw.Write(KML_Utility.KML_Folder_Open(name));
                sw.Write(KML_Utility.KML_Placemark_Open("Declaration", styleName));
                sw.Write(KML_Utility.KML_Circles(crecs, 10, 500, "", 0, true, 0, 1000));
                sw.Write(KML_Utility.KML_Linestring(crecs, false));
                sw.Write(KML_Utility.KML_Placemark_Close());
                if (brecs.Count > 0)
                {
                    sw.Write(KML_Utility.KML_Placemark_Open("Flight Track", styleName));
                    sw.Write(KML_Utility.KML_Linestring(brecs, false));
                    sw.Write(KML_Utility.KML_Placemark_Close());
                    firstPoint = brecs[0];
                }
                else
                {
                    firstPoint = crecs[0];
                }
                sw.Write(KML_Utility.KML_Folder_Close());
            }
            else if (brecs.Count > 0)
            {
                sw.Write(KML_Utility.KML_Placemark_Open(name, styleName));
                sw.Write(KML_Utility.KML_Linestring(brecs, false));
                sw.Write(KML_Utility.KML_Placemark_Close());
                firstPoint = brecs[0];
            }
            if (writeHeader)
            {
                sw.Write(KML_Utility.KML_Footer(firstPoint));
            }
        }

        /// <summary>
        /// Returns the output path, or an empty string for an empty array. The file is fileName.kml
        /// in the first file's directory and replaces any file already there.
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

                        // only load headers for non empty igc files
                        // header first
                        if (header)
                        {
                            if (igc.brecs.Count > 0)
                            {
                                writer.Write(KML_Utility.KML_Header(igc.brecs[0]));
                                header = false;
                            }
                            else if (igc.crecs.Count > 0)
                            {
                                writer.Write(KML_Utility.KML_Header(igc.crecs[0]));
                                header = false;
                            }
                            else
                            {
                                // Until a header is written, logs with neither fixes nor waypoints
                                // are skipped; after that, such a log still gets an empty
                                // placemark.
                                continue;
                            }
                        }

                        string name = string.Format("{0} {1:ddd MMM d, yyyy}", igc.pilotName, igc.igcDate).Trim();
                        // Styles cycle through 1 to 11 by position in the array: file 0 uses 1,
                        // file 10 uses 11, and file 11 uses 1 again.
                        int style = (i % 11) + 1;
                        writer.Write(KML_Utility.KML_Placemark_Open(name, style));
                        if (igc.brecs.Count > 0)
                        {
                            writer.Write(KML_Utility.KML_Linestring(igc.brecs, false));
                        }
                        if (igc.crecs.Count > 0)
                        {
                            writer.Write(KML_Utility.KML_Circles(igc.crecs, 10, 500));
                            writer.Write(KML_Utility.KML_Linestring(igc.crecs, false));
                        }
                        writer.Write(KML_Utility.KML_Placemark_Close());
                    }
                }

                // Closing tags follow only a written header, so when no file has points the output
                // file exists but is empty.
                if (!header)
                {
                    writer.WriteLine("</Document>");
                    writer.WriteLine("</kml>");
                }
                writer.Close();
            }
            return (full_path);
        }

        /// <summary>
        /// Parses one log and appends it to sw with the given style; a missing file writes nothing.
        /// </summary>
        public static void Write_KML_To_File(string igc_file, StreamWriter sw, bool writeHeader = true, int styleIndex = 1)
        {
            bool writtenLine = false;
            if (File.Exists(igc_file))
            {
                IGC igc = new IGC(igc_file);
                // When asked for a header, a log with neither fixes nor waypoints returns at once
                // without writing anything.
                if (writeHeader)
                {
                    if (igc.brecs.Count > 0)
                    {
                        sw.Write(KML_Utility.KML_Header(igc.brecs[0]));
                        writtenLine = true;
                        writeHeader = false;
                    }
                    else if (igc.crecs.Count > 0)
                    {
                        sw.Write(KML_Utility.KML_Header(igc.crecs[0]));
                        writtenLine = true;
                        writeHeader = false;
                    }
                    else
                    {
                        return;
                    }
                }
                string name = string.Format("{0} {1:ddd MMM d, yyyy}", igc.pilotName, igc.igcDate).Trim();
                sw.Write(KML_Utility.KML_Placemark_Open(name, styleIndex));
                if (igc.brecs.Count > 0)
                {
                    sw.Write(KML_Utility.KML_Linestring(igc.brecs, false));
                }
                if (igc.crecs.Count > 0)
                {
                    sw.Write(KML_Utility.KML_Circles(igc.crecs, 10, 500));
                    sw.Write(KML_Utility.KML_Linestring(igc.crecs, false));
                }
                sw.Write(KML_Utility.KML_Placemark_Close());
            }
            // The document is closed only when this call wrote its header, so with writeHeader
            // false the caller must close it.
            if (writtenLine)
            {
                sw.WriteLine("</Document>");
                sw.WriteLine("</kml>");
            }
        }
    }
}
