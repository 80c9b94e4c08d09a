/*
 * Tests the geometry helpers directly: coordinate parsing into decimal degrees, arc and circle
 * point generation, rhumb-line bearings, ring centroids and polyline encoding.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using Xunit;

namespace KML_Tool.Tests {
    public class GeometryTests {
        [Theory]
        [InlineData("52.5", 52.5)]
        [InlineData("5206343N", 52 + 6.343 / 60)]
        [InlineData("00006198W", -6.198 / 60)]
        [InlineData("N512400", 51.4)]
        [InlineData("W0023800", -(2 + 38 / 60.0))]
        [InlineData("3352500S", -(33 + 52.5 / 60))]
        [InlineData("E0023830", 2 + 38 / 60.0 + 30 / 3600.0)]
        [InlineData("52:10:30 N", 52.175)]
        [InlineData("S33 52.5", -(33 + 52.5 / 60))]
        [InlineData("N52 10 305", 52 + 10 / 60.0 + 30.5 / 3600)]
        [InlineData("52:10:30", 52.175)]
        public void Coordinates_Convert_To_Decimal_Degrees(string coordinate, double degrees) {
            // Worked cases: 5206343N is 52 degrees 6.343 minutes, W0023800 is 2 degrees 38 minutes
            // west and so negative, and N52 10 305 is 52 degrees 10 minutes 30.5 seconds;
            // precision 9 compares to nine decimal places.
            Assert.Equal(degrees, GPS.Convert_To_DD(coordinate, 10), 9);
        }

        static readonly GeoCoordinate Centre = new GeoCoordinate(52, -1);

        [Fact]
        public void Arcs_Step_In_Their_Direction_And_Keep_Close_Ends_Alone() {
            // Clockwise from 0 to 90 degrees in 10 degree steps gives bearings 0, 10, ..., 90, ten
            // points, and the second of them lies east of the centre.
            List<GeoCoordinate> clockwise = KML_Utility.Arc(Centre, 0, 90, "CLOCKWISE", 10, 1000);
            Assert.Equal(10, clockwise.Count);
            Assert.True(clockwise[1].Longitude > Centre.Longitude);

            List<GeoCoordinate> anticlockwise = KML_Utility.Arc(Centre, 0, 90, "ANTI-CLOCKWISE", 10, 1000);
            // Anticlockwise covers 0, 350, ..., 90, the other 270 degrees: 27 steps and 28 points,
            // with the second west of the centre.
            Assert.Equal(28, anticlockwise.Count);
            Assert.True(anticlockwise[1].Longitude < Centre.Longitude);

            GeoCoordinate start = GPS.Calc_Point(Centre, 0, 1);
            GeoCoordinate end = GPS.Calc_Point(Centre, 15, 1);
            // Ends only 15 degrees apart at a 10 degree step come back as just the two ends, with
            // the same coordinates that were given.
            Assert.Equal(new[] { start, end }, KML_Utility.Arc(Centre, start, end, "CLOCKWISE", 10));
        }

        [Fact]
        public void A_Circle_Closes_On_Its_Start_And_A_Centre_Accuracy_Sets_Its_Radius() {
            List<GeoCoordinate> circle = KML_Utility.Circle(Centre, 10, 1000);
            // 360 degrees in 10 degree steps is 36 steps; the 37th point repeats the first, and
            // point 9, due east, lies 1000 m, or 1 km, from the centre.
            Assert.Equal(37, circle.Count);
            Assert.Equal(circle[0].Latitude, circle[36].Latitude, 9);
            Assert.Equal(circle[0].Longitude, circle[36].Longitude, 9);
            Assert.Equal(1, GPS.CalcDistance(Centre, circle[9]), 2);

            GeoCoordinate turnpoint = new GeoCoordinate(52, -1, 1000, 500, 0, 0, 0);
            // A horizontal accuracy of 500 m on the centre replaces the 1000 m radius passed in.
            Assert.Equal(0.5, GPS.CalcDistance(turnpoint, KML_Utility.Circle(turnpoint, 10, 1000)[9]), 2);
        }

        [Fact]
        public void Rhumb_Line_Bearings_Take_Degrees_And_Cross_The_Date_Line_The_Short_Way() {
            Assert.Equal(45, GPS.Bearing(new GeoCoordinate(0, 0), new GeoCoordinate(1, 1)), 1);
            // From 179 E to 179 W the short way crosses the date line heading east, at 90 degrees,
            // not west.
            Assert.Equal(90, GPS.Bearing(new GeoCoordinate(0, 179), new GeoCoordinate(0, -179)), 6);
        }

        [Fact]
        public void Centroid_Of_A_Closed_Ring_Is_Its_Middle() {
            List<GeoCoordinate> square = new List<GeoCoordinate> {
                new GeoCoordinate(0, 0), new GeoCoordinate(2, 0), new GeoCoordinate(2, 2), new GeoCoordinate(0, 2), new GeoCoordinate(0, 0)
            };
            GeoCoordinate centre = GPS.Calc_Centroid(square);
            Assert.Equal(1, centre.Latitude, 9);
            Assert.Equal(1, centre.Longitude, 9);
        }

        [Fact]
        public void Polylines_Encode_As_Deltas_And_Decode_Only_Whole_Points() {
            GeoCoordinate[] points = { new GeoCoordinate(38.5, -120.2), new GeoCoordinate(40.7, -120.95), new GeoCoordinate(43.252, -126.453) };
            string encoded = GooglePoints.Encode(points);
            Assert.Equal("_p~iF~ps|U_ulLnnqC_mqNvxq`@", encoded);
            Assert.Equal(points, GooglePoints.Decode(encoded));
            // The second point's latitude without its longitude is no point.
            Assert.Single(GooglePoints.Decode("_p~iF~ps|U_ulL"));
            Assert.Throws<ArgumentNullException>(() => GooglePoints.Decode("").ToList());
        }
    }
}
