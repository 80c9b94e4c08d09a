using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace KML_Tool.Tests {
    /// <summary>
    /// Inputs that the tests write for themselves, each test in a folder of its own.
    /// </summary>
    static class TestFiles {
        public static string NewFolder() {
            string folder = Path.Combine(Path.GetTempPath(), "kml_tool_tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Write(string folder, string name, params string[] lines) {
            string file = Path.Combine(folder, name);
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary>
        /// The folder with the given name directly below parent.
        /// </summary>
        public static XElement Folder(XElement parent, string name) {
            return parent.Elements(parent.Name.Namespace + "Folder").Single(f => (string)f.Element(parent.Name.Namespace + "name") == name);
        }

        public static string[] Names(XElement parent, string element) {
            return parent.Elements(parent.Name.Namespace + element).Select(e => (string)e.Element(parent.Name.Namespace + "name")).ToArray();
        }

        /// <summary>
        /// The altitude of the first coordinate of the placemark's first polygon.
        /// </summary>
        public static double TopOf(XElement placemark) {
            string coordinates = placemark.Descendants(placemark.Name.Namespace + "coordinates").Skip(1).First().Value.Trim();
            return double.Parse(coordinates.Split(' ')[0].Split(',')[2]);
        }
    }
}
