/*
 * Runs every conversion under the de-DE culture, whose decimal separator is a comma, and checks
 * that each output still writes decimal points. Outputs are parsed back with the invariant culture
 * and compared with distances and coordinates worked out by hand.
 */
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace KML_Tool.Tests {
    public class CultureTests {
        static readonly GeoCoordinate Centre = new GeoCoordinate(52, -1);

        /// <summary>
        /// The first point of the first ring below the placemark's label, read with a decimal point.
        /// </summary>
        static GeoCoordinate FirstPoint(XElement placemark) {
            // KML writes each point as lon,lat[,alt], so index 1 is the latitude; splitting on the
            // space takes the first point, and a decimal comma would split a number into extra
            // parts.
            string[] lonLat = placemark.Descendants(placemark.Name.Namespace + "coordinates").Skip(1).First().Value.Trim().Split(' ')[0].Split(',');
            return new GeoCoordinate(double.Parse(lonLat[1], CultureInfo.InvariantCulture), double.Parse(lonLat[0], CultureInfo.InvariantCulture));
        }

        [Fact]
        public void Every_Job_Reads_And_Writes_Decimal_Points_Under_A_Comma_Culture() {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The old culture is saved and put back in finally so later tests on this thread do
            // not run under de-DE.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try {
                string folder = TestFiles.NewFolder();
                // 2.5 nautical miles is 4.63 km.
                string[] airspace = { "AC D", "AN CIRCLE", "AL SFC", "AH FL65", "V X=52:00:00 N 001:00:00 W", "DC 2.5" };

                OpenAir openAir = new OpenAir(airspace, "airspace_uk_20261201.txt", "20261201");
                XElement placemark = XDocument.Parse(openAir.Generate_KML()).Descendants("{http://earth.google.com/kml/2.0}Placemark").First();
                // Precision 1 compares to one decimal place, so the 4.63 km radius passes as 4.6.
                Assert.Equal(4.6, GPS.CalcDistance(Centre, FirstPoint(placemark)), 1);

                OpenAir_v2 layered = new OpenAir_v2();
                layered.Load(TestFiles.Write(folder, "airspace.txt", airspace));
                using(StreamWriter sw = new StreamWriter(Path.Combine(folder, "layers.kml"))) {
                    layered.Write_KML_To_File(sw);
                }
                placemark = XDocument.Load(Path.Combine(folder, "layers.kml")).Descendants("{http://www.opengis.net/kml/2.2}Placemark").First();
                Assert.Equal(4.6, GPS.CalcDistance(Centre, FirstPoint(placemark)), 1);

                Match south = Regex.Match(openAir.Generate_AirCheck(2), @"LatLngBounds\(new google\.maps\.LatLng\((-?[0-9.]+),(-?[0-9.]+)\)");
                // The south edge lies 2.5 NM, about 0.0417 degrees of latitude, south of 52 N,
                // which gives 51.958.
                Assert.Equal(51.958, double.Parse(south.Groups[1].Value, CultureInfo.InvariantCulture), 3);

                SUA sua = new SUA(new[] { "INCLUDE=YES", "TITLE=CIRCLE", "CLASS=D", "TOPS=FL65", "BASE=SFC", "CIRCLE RADIUS=2.5 CENTRE=N520000 W0010000", "END" });
                placemark = XDocument.Parse(sua.Generate_KML()).Descendants("{http://earth.google.com/kml/2.0}Placemark").First();
                Assert.Equal(4.6, GPS.CalcDistance(Centre, FirstPoint(placemark)), 1);

                // In this B record 5206343N is 52 degrees 6.343 minutes north, 00006198W is 6.198
                // minutes west, and the last five digits, 00558, give the 558 altitude the fix
                // carries.
                string igc = IGC.Write_KML_File(new[] { TestFiles.Write(folder, "flight.igc", "HFDTE130826", "B1101355206343N00006198WA0058700558") });
                string fix = XDocument.Load(igc.Replace('\\', '/')).Descendants("{http://www.opengis.net/kml/2.2}coordinates").First().Value.Trim();
                Assert.Equal((-6.198 / 60).ToString(CultureInfo.InvariantCulture) + "," + (52 + 6.343 / 60).ToString(CultureInfo.InvariantCulture) + ",558", fix);
            } finally {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
