/*
 * Writes IGC logs into a fresh folder, combines them with IGC.Write_KML_File and reads the KML
 * back: one placemark per log, named from its pilot and date headers, with a track line from its B
 * records and task polygons from its C records.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace KML_Tool.Tests {
    public class IGCTests {
        static readonly XNamespace ns = "http://www.opengis.net/kml/2.2";

        /// <summary>
        /// The B record fields here are time 110135, latitude 5206343N, longitude 00006198W, then
        /// A, 00587 and 00558, the last being the altitude the track carries.
        /// </summary>
        static readonly string[] TaskFlight = {
            "AXXX001 Test logger",
            "HFDTE130826",
            "HFPLTPILOT:Jane Pilot",
            "C130826101500000000000002",
            "C5200000N00100000WTakeoff",
            "C5201000N00101000WStart",
            "C5205000N00110000WTP1",
            "C5210000N00100000WFinish",
            "C5200000N00100000WLanding",
            "B1101355206343N00006198WA0058700558",
            "B1101455206400N00006300WA0059000562"
        };

        [Fact]
        public void IGC_To_KML_Writes_One_Placemark_Per_Log_Beside_The_First() {
            string folder = TestFiles.NewFolder();
            string[] logs = {
                TestFiles.Write(folder, "flight1.igc", TaskFlight),
                TestFiles.Write(folder, "flight2.igc", "HFDTE140826", "HFPLTPILOT: John Flyer", "B1201355106343N00106198WA0058700558"),
                // The newer header forms: a label before the date, and the full pilot-in-charge label.
                TestFiles.Write(folder, "flight3.igc", "HFDTEDATE:150826,01", "HFPLTPILOTINCHARGE: Max Glider", "B1301355106343N00106198WA0058700558")
            };

            string written = IGC.Write_KML_File(logs);

            Assert.Equal(Path.Combine(folder, "igc_combined.kml"), written.Replace('\\', '/'));
            XElement[] placemarks = XDocument.Load(Path.Combine(folder, "igc_combined.kml")).Root.Element(ns + "Document").Elements(ns + "Placemark").ToArray();
            // HFDTE130826 reads as day, month, year, so 13 August 2026; the space after a pilot
            // label's colon is dropped, and the ,01 after the newer date label is ignored.
            Assert.Equal(new[] { "Jane Pilot Thu Aug 13, 2026", "John Flyer Fri Aug 14, 2026", "Max Glider Sat Aug 15, 2026" }, placemarks.Select(p => (string)p.Element(ns + "name")));
            XElement[] lines = placemarks[0].Descendants(ns + "LineString").ToArray();
            string track = lines[0].Element(ns + "coordinates").Value.Trim();
            Assert.StartsWith((-6.198 / 60) + "," + (52 + 6.343 / 60) + ",558 ", track);
            // Start, TP1 and Finish are the task; the declaration line, take-off and landing are not.
            Assert.Equal(3, placemarks[0].Descendants(ns + "Polygon").Count());
            // The second line string is the task: Start, TP1 and Finish, three points.
            Assert.Equal(3, lines[1].Element(ns + "coordinates").Value.Trim().Split(' ').Length);
            Assert.Empty(placemarks[1].Descendants(ns + "Polygon"));
        }

        [Fact]
        public void A_First_Log_Without_Records_Is_Skipped_And_An_Empty_List_Writes_Nothing() {
            string folder = TestFiles.NewFolder();
            string[] logs = {
                TestFiles.Write(folder, "empty.igc", "HFDTE120826", "HFPLTPILOT:Nobody"),
                TestFiles.Write(folder, "flight1.igc", TaskFlight)
            };

            // The empty log has headers but no fixes, so only the second log gives a placemark.
            XElement[] placemarks = XDocument.Load(IGC.Write_KML_File(logs).Replace('\\', '/')).Root.Element(ns + "Document").Elements(ns + "Placemark").ToArray();

            Assert.Equal(new[] { "Jane Pilot Thu Aug 13, 2026" }, placemarks.Select(p => (string)p.Element(ns + "name")));
            // With no logs nothing is written and the returned path is empty.
            Assert.Equal("", IGC.Write_KML_File(new string[0]));
        }
    }
}
