/*
 * Runs both OpenAir readers on small airspace lists and checks each output: OpenAir's banded KML
 * with elevation exaggeration, OpenAir_v2's layered KML with and without its header, AirCheck
 * JavaScript in versions 1 and 2, and the height parser both readers share. Input lines are either
 * written to a fresh folder through TestFiles or passed as arrays. KML is parsed back with LINQ to
 * XML, and JavaScript is searched as text, with its encoded paths decoded through GooglePoints.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace KML_Tool.Tests {
    public class OpenAirTests {
        /// <summary>
        /// A class D circle of 5 NM round 52 N 1 W from the surface to FL65, then a class Z9
        /// triangle from FL45 to FL195; the first line is an OpenAir comment.
        /// </summary>
        static readonly string[] Airspace = {
            "* Test airspace",
            "AC D",
            "AN TEST CTR",
            "AL SFC",
            "AH FL65",
            "V X=52:00:00 N 001:00:00 W",
            "DC 5",
            "AC Z9",
            "AN HIGH AREA",
            "AL FL45",
            "AH FL195",
            "DP 52:10:00 N 001:10:00 W",
            "DP 52:20:00 N 001:10:00 W",
            "DP 52:20:00 N 001:00:00 W"
        };

        [Fact]
        public void OpenAir_To_KML_Files_Each_Area_Under_The_Bands_It_Reaches_And_Its_Class() {
            string folder = TestFiles.NewFolder();
            string output = Path.Combine(folder, "out.kml");
            OpenAir openAir = new OpenAir();
            openAir.Load_File(TestFiles.Write(folder, "airspace.txt", Airspace));
            openAir.ElevationExaggeration = 2;
            openAir.ElevationExaggeration = 5; // outside 1-3: ignored, 2 stays
            openAir.Write_KML_File(output);

            XNamespace ns = "http://earth.google.com/kml/2.0";
            XElement layers = TestFiles.Folder(XDocument.Load(output).Root.Element(ns + "Document"), "Layers");
            // OpenAir lists the bands lowest first with All last; the CTR, based at the surface,
            // reaches every band.
            Assert.Equal(new[] { "Below 1000m", "Below 2000m", "Below 3000m", "All" }, TestFiles.Names(layers, "Folder"));
            // FL45 doubled is 2743.2 m, so the high area reaches only the 3000 m band and All.
            Assert.Equal(new[] { "Class D" }, TestFiles.Names(TestFiles.Folder(layers, "Below 2000m"), "Folder"));
            XElement below3000 = TestFiles.Folder(layers, "Below 3000m");
            Assert.Equal(new[] { "Class D", "*Class Z9" }, TestFiles.Names(below3000, "Folder"));
            XElement high = TestFiles.Folder(below3000, "*Class Z9").Element(ns + "Placemark");
            // The placemark name is the AN name, the class folder name and the AL-AH heights as
            // written in the file.
            Assert.Equal("HIGH AREA,*Class Z9,FL45-FL195", (string)high.Element(ns + "name"));
            // Within a band the top is cut at the band's ceiling: 3000 m here, though FL195
            // doubled is far higher.
            Assert.Equal(3000, TestFiles.TopOf(high));
            XElement ctr = TestFiles.Folder(TestFiles.Folder(layers, "Below 1000m"), "Class D").Element(ns + "Placemark");
            Assert.Equal("TEST CTR,Class D,SFC-FL65", (string)ctr.Element(ns + "name"));
            Assert.Equal(1000, TestFiles.TopOf(ctr));
            // In All the top is not cut: FL65 is 1981.2 m, doubled by the exaggeration to 3962.4
            // m.
            Assert.Equal(1981.2 * 2, TestFiles.TopOf(TestFiles.Folder(TestFiles.Folder(layers, "All"), "Class D").Element(ns + "Placemark")), 6);
        }

        [Fact]
        public void OpenAir_To_Layered_KML_Writes_A_Whole_Document_With_Its_Styles() {
            string folder = TestFiles.NewFolder();
            string output = Path.Combine(folder, "layers.kml");
            OpenAir_v2 openAir = new OpenAir_v2();
            openAir.Load(TestFiles.Write(folder, "airspace.txt", Airspace));
            using(StreamWriter sw = new StreamWriter(output)) {
                openAir.Write_KML_To_File(sw);
            }

            XNamespace ns = "http://www.opengis.net/kml/2.2";
            // Unlike OpenAir, OpenAir_v2 writes the KML 2.2 namespace and a StyleMap per class,
            // which placemarks point at through styleUrl.
            XElement document = XDocument.Load(output).Root.Element(ns + "Document");
            Assert.Contains(document.Elements(ns + "StyleMap"), s => (string)s.Attribute("id") == "Class D");
            XElement layers = TestFiles.Folder(document, "Layers");
            // OpenAir_v2 puts All first and has no exaggeration set here, so FL45 stays 1371.6 m:
            // the Z9 area reaches Below 2000m but not Below 1000m.
            Assert.Equal(new[] { "All", "Below 1000m", "Below 2000m", "Below 3000m" }, TestFiles.Names(layers, "Folder"));
            Assert.Equal(new[] { "Class D" }, TestFiles.Names(TestFiles.Folder(layers, "Below 1000m"), "Folder"));
            XElement below2000 = TestFiles.Folder(layers, "Below 2000m");
            Assert.Equal(new[] { "*Class Z9", "Class D" }, TestFiles.Names(below2000, "Folder"));
            XElement ctr = TestFiles.Folder(below2000, "Class D").Element(ns + "Placemark");
            Assert.Equal("TEST CTR,Class D,SFC-FL65", (string)ctr.Element(ns + "name"));
            Assert.Equal("#Class D", (string)ctr.Element(ns + "styleUrl"));
            // FL65, at 1981.2 m, is under the 2000 m ceiling and so stays whole, while the Below
            // 1000m copy is cut to 1000.
            Assert.Equal(1981.2, TestFiles.TopOf(ctr), 6);
            Assert.Equal(1000, TestFiles.TopOf(TestFiles.Folder(TestFiles.Folder(layers, "Below 1000m"), "Class D").Element(ns + "Placemark")));
        }

        [Fact]
        public void Layered_KML_Without_Header_Is_The_Layers_Folder_Alone() {
            string folder = TestFiles.NewFolder();
            OpenAir_v2 openAir = new OpenAir_v2();
            openAir.Load(TestFiles.Write(folder, "airspace.txt", Airspace));
            using(StreamWriter sw = new StreamWriter(Path.Combine(folder, "body.kml"))) {
                // Passing false leaves out the kml root and Document, so the file holds only the
                // Layers folder.
                openAir.Write_KML_To_File(sw, false);
            }
            string body = File.ReadAllText(Path.Combine(folder, "body.kml"));
            Assert.StartsWith("<Folder>", body);
            Assert.EndsWith("</Folder>\r\n", body);
            Assert.DoesNotContain("<kml", body);
        }

        [Fact]
        public void OpenAir_To_AirCheck_Names_The_Function_From_The_File_And_Writes_Heights_In_Feet() {
            string folder = TestFiles.NewFolder();
            string output = Path.Combine(folder, "airspace.js");
            // The function key is built from the file name and date: airspace_uk_20261201.txt
            // gives 20261201_AIRSPACE_UK.
            string file = TestFiles.Write(folder, "airspace_uk_20261201.txt", AirCheckAirspace);
            OpenAir openAir = new OpenAir(File.ReadAllLines(file), Path.GetFileName(file), "20261201", "");
            openAir.Write_AirCheck_File(output, 2);

            string js = File.ReadAllText(output);
            Assert.StartsWith("airspace_functions['20261201_AIRSPACE_UK'] = function (map) {", js);
            // AirCheck heights are in feet: SFC is 0, 3500ft stays 3500, 2000ft stays 2000 and
            // FL65 becomes 6500.
            Assert.Contains("polygon.altLow = 0;\r\npolygon.altHigh = 3500;", js);
            Assert.Contains("polygon.altLow = 2000;\r\npolygon.altHigh = 6500;", js);
            Assert.Contains("polygon.airspaceClass=\"R\";", js);
            // The circle of the first area, at 10 degrees a step, is 37 points.
            string path = js.Split(new[] { "decodePath('" }, System.StringSplitOptions.None)[1].Split('\'')[0];
            // The JavaScript text doubles each backslash of the encoded path, so the doubling is
            // undone before decoding.
            Assert.Equal(37, GooglePoints.Decode(path.Replace(@"\\", @"\")).Count());
        }

        static readonly string[] AirCheckAirspace = {
            "AC D",
            "AN TEST CTR",
            "AL SFC",
            "AH 3500ft",
            "V X=52:00:00 N 001:00:00 W",
            "DC 5",
            "AC R",
            "AN R101",
            "AL 2000ft",
            "AH FL65",
            "DP 52:10:00 N 001:10:00 W",
            "DP 52:20:00 N 001:10:00 W",
            "DP 52:20:00 N 001:00:00 W"
        };

        [Fact]
        public void AirCheck_Version_1_Gives_Every_Block_A_Plain_Info_Box_And_Version_2_Adds_The_Validity() {
            OpenAir openAir = new OpenAir(AirCheckAirspace, "airspace_uk_20261201.txt", "20261201", "20261231");
            // Version 1 defines a plain addAirspace function, not an entry in airspace_functions,
            // and its info boxes carry no validity line.
            string js = openAir.Generate_AirCheck(1);
            Assert.StartsWith("function addAirspace(map) {", js);
            Assert.Contains("attachPolygonInfoBox(polygon, infoBox, 'TEST CTR,Class D,SFC-3500ft');", js);
            // Class R is spelled out as Restricted in the info box text.
            Assert.Contains("attachPolygonInfoBox(polygon, infoBox, 'R101,Restricted,2000ft-FL65');", js);
            Assert.DoesNotContain("<br />", js);
            Assert.DoesNotContain("airspace_functions", js);
            // The start and end dates passed in, 20261201 and 20261231, are shown as 2026-12-01
            // and 2026-12-31.
            Assert.Contains("<br />Valid from 2026-12-01 to 2026-12-31", openAir.Generate_AirCheck(2));
        }

        [Fact]
        public void AirCheck_Bounds_Run_From_The_South_West_To_The_North_East_Corner_In_Any_Hemisphere() {
            string[] airspace = {
                "AC D", "AN EAST", "AL SFC", "AH FL65",
                "DP 52:00:00 N 001:00:00 E", "DP 52:30:00 N 001:00:00 E", "DP 52:30:00 N 002:00:00 E",
                "AC R", "AN SOUTH WEST", "AL SFC", "AH FL65",
                "DP 33:00:00 S 070:00:00 W", "DP 33:30:00 S 070:00:00 W", "DP 33:30:00 S 071:00:00 W"
            };
            string js = new OpenAir(airspace, "airspace_uk_20261201.txt", "20261201").Generate_AirCheck(2);
            string[] bounds = js.Split('\n').Where(l => l.StartsWith("polygon.bounds")).ToArray();
            // Each bounds pair is south-west then north-east, with the least latitude and
            // longitude first; for the southern, western triangle that is -33.5,-71 then -33,-70.
            // Splitting on the newline leaves the carriage return of each CRLF line end.
            Assert.Equal("polygon.bounds = new google.maps.LatLngBounds(new google.maps.LatLng(52,1), new google.maps.LatLng(52.5,2));\r", bounds[0]);
            Assert.Equal("polygon.bounds = new google.maps.LatLngBounds(new google.maps.LatLng(-33.5,-71), new google.maps.LatLng(-33,-70));\r", bounds[1]);

            AirCheck01 airCheck01 = new AirCheck01();
            airCheck01.Add_Point("52:00:00 N", "001:00:00 E");
            airCheck01.Add_Point("52:30:00 N", "002:00:00 E");
            airCheck01.Add_Polygon("EAST", "D", 0, 6500);
            // AirCheck01 used on its own gives the same bounds from its points, which are added
            // before Add_Polygon.
            Assert.Contains("new google.maps.LatLngBounds(new google.maps.LatLng(52,1), new google.maps.LatLng(52.5,2))", airCheck01.Generate_Javascript());
        }

        [Fact]
        public void AirCheck_Draws_A_Class_Without_A_Format_Of_Its_Own_In_The_Other_Colours() {
            string[] airspace = { "AC N", "AN NOTAM AREA", "AL SFC", "AH FL65", "DP 52:00:00 N 001:00:00 W", "DP 52:30:00 N 001:00:00 W", "DP 52:30:00 N 002:00:00 W" };
            string js = new OpenAir(airspace, "airspace_uk_20261201.txt", "20261201").Generate_AirCheck(2);
            // Class N has no format of its own and is drawn with these fallback colours.
            Assert.Contains("fillColor: '#00FF0F', strokeColor: '#FF000F', fillOpacity: 0.25});", js);
            Assert.Contains("polygon.airspaceClass=\"N\";", js);
        }

        [Fact]
        public void A_Clockwise_Arc_Ending_Just_Short_Of_Its_Start_Goes_The_Long_Way_Round() {
            // Seen from the centre the arc starts due east and ends some 9 degrees before it.
            string[] airspace = {
                "AC D", "AN REFLEX", "AL SFC", "AH FL65",
                "V X=52:00:00 N 001:00:00 W",
                "DB 52:00:00 N 000:55:00 W, 52:00:30 N 000:55:00 W"
            };
            OpenAir openAir = new OpenAir(airspace, "airspace_uk_20261201.txt", "20261201");
            XNamespace ns = "http://earth.google.com/kml/2.0";
            XElement placemark = XDocument.Parse(openAir.Generate_KML()).Descendants(ns + "Placemark").First();
            // Start, 34 points between and end, closed on the start.
            Assert.Equal(37, placemark.Descendants(ns + "coordinates").Skip(1).First().Value.Trim().Split(' ').Length);

            string path = openAir.Generate_AirCheck(2).Split(new[] { "decodePath('" }, System.StringSplitOptions.None)[1].Split('\'')[0];
            // AirCheck's path and OpenAir_v2's point list both hold 36 points, the KML ring
            // without its closing repeat of the start.
            Assert.Equal(36, GooglePoints.Decode(path.Replace(@"\\", @"\")).Count());

            OpenAir_v2 layered = new OpenAir_v2();
            layered.Load(TestFiles.Write(TestFiles.NewFolder(), "airspace.txt", airspace));
            Assert.Equal(36, layered.polygons[0].points.Count);
        }

        /// <summary>
        /// Both readers must agree. Feet convert at 0.3048 m, so 3500 ft is 1066.8 m and FL65, or
        /// 6500 ft, is 1981.2 m. ALT, MSL and AMSL suffixes and spaces still read as feet, UNL
        /// gives 100000, and SFC in either case or an FL without digits gives 0.
        /// </summary>
        [Theory]
        [InlineData("UNL", 100000)]
        [InlineData("SFC", 0)]
        [InlineData("3500 feet", 1066.8)]
        [InlineData("FL65", 1981.2)]
        [InlineData("1000ALT", 304.8)]
        [InlineData("2000MSL", 609.6)]
        [InlineData("3500ft", 1066.8)]
        [InlineData("sfc", 0)]
        [InlineData("FLxx", 0)]
        [InlineData("3500ft AMSL", 1066.8)]
        [InlineData("2000 ft MSL", 609.6)]
        public void OpenAir_Heights_Convert_To_Metres(string height, double metres) {
            Assert.Equal(metres, new OpenAir().ConvertHeightToMetres(height), 6);
            Assert.Equal(metres, new OpenAir_v2().ConvertHeightToMetres(height), 6);
        }
    }
}
