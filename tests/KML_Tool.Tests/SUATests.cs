/*
 * These tests load a small airspace file into SUA, write it out as KML, and check the folder
 * layout, placemark names, styles and altitudes in the result. A separate theory checks how height
 * strings become metres. The TestFiles helpers supply the temporary input and the lookups in the
 * written KML.
 */
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace KML_Tool.Tests {
    public class SUATests {
        [Fact]
        public void SUA_To_KML_Writes_The_Included_Zones_Under_Their_Classes() {
            string folder = TestFiles.NewFolder();
            string output = Path.Combine(folder, "out.kml");
            SUA sua = new SUA();
            // Three zones: an included CTR with points and an arc, an excluded INCLUDE=NO zone,
            // and an included circle in class X.
            sua.Load_File(TestFiles.Write(folder, "sample.sua",
                "INCLUDE=YES",
                "TYPE=CTA/CTR",
                "TITLE=BRISTOL CTR",
                "CLASS=D",
                "TOPS=FL65",
                "BASE=SFC",
                "POINT=N512400 W0023800",
                "CLOCKWISE RADIUS=10 CENTRE=N512300 W0024300 TO=N511400 W0024800",
                "POINT=N511400 W0025800",
                "END",
                "INCLUDE=NO",
                "TITLE=IGNORED",
                "CLASS=A",
                "POINT=N510000 W0020000",
                "POINT=N510000 W0030000",
                "END",
                "INCLUDE=YES",
                "TITLE=D123 DANGER",
                "CLASS=X",
                "TOPS=3000ALT",
                "BASE=1000ALT",
                "CIRCLE RADIUS=2 CENTRE=N513000 W0013000",
                "END"));
            // Set to 1 so the altitude read back below equals the plain converted height.
            sua.ElevationExaggeration = 1;
            sua.Write_KML_File(output);

            XNamespace ns = "http://earth.google.com/kml/2.0";
            XElement layers = TestFiles.Folder(XDocument.Load(output).Root.Element(ns + "Document"), "Layers");
            Assert.Equal(new[] { "Below 1000m", "Below 2000m", "Below 3000m", "All" }, TestFiles.Names(layers, "Folder"));
            XElement below1000 = TestFiles.Folder(layers, "Below 1000m");
            Assert.Equal(new[] { "Class D", "Other" }, TestFiles.Names(below1000, "Folder"));
            // The placemark name joins the title, the class folder name and the base-top range.
            Assert.Equal(new[] { "BRISTOL CTR,Class D,SFC-FL65" }, TestFiles.Names(TestFiles.Folder(below1000, "Class D"), "Placemark"));
            // Class X is "Other", drawn in the Danger style because its title starts with D.
            XElement danger = TestFiles.Folder(below1000, "Other").Element(ns + "Placemark");
            Assert.Equal("D123 DANGER,Other,1000ALT-3000ALT", (string)danger.Element(ns + "name"));
            Assert.Equal("#Danger", (string)danger.Element(ns + "styleUrl"));
            // A top of 3000ALT is 3000 × 0.3048 = 914.4 m, compared to six decimal places.
            Assert.Equal(914.4, TestFiles.TopOf(TestFiles.Folder(TestFiles.Folder(layers, "All"), "Other").Element(ns + "Placemark")), 6);
            // The INCLUDE=NO zone must leave no trace anywhere in the file.
            Assert.DoesNotContain("IGNORED", File.ReadAllText(output));
        }

        [Theory]
        [InlineData("UNL", 100000)]
        [InlineData("FL35", 1066.8)]
        [InlineData("3000ALT", 914.4)]
        [InlineData("2000MSL", 609.6)]
        [InlineData("SFC", 0)]
        public void SUA_Heights_Convert_To_Metres(string height, double metres) {
            // FL35 means 3500 ft, so 3500 × 0.3048 = 1066.8; UNL maps to the fixed 100000.
            Assert.Equal(metres, new SUA().ConvertHeightToMetres(height), 6);
        }
    }
}
