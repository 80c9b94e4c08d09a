/*
 * Groups polygons under a category name; the single-polygon constructor takes the name from that
 * polygon's category field, and the list constructor appends the given polygons to its own list.
 */
using System.Collections.Generic;

namespace KML_Tool {
    public class KML_Category {
        public string name;
        public List<KML_Polygon> polygons = new List<KML_Polygon>();

        public KML_Category() { 
        }

        public KML_Category(KML_Polygon p) {
            name = p.category;
            polygons.Add(p);
        }

        public KML_Category(string n, KML_Polygon p) {
            name = n;
            polygons.Add(p);
        }

        public KML_Category(string n, List<KML_Polygon> p) {
            name = n;
            polygons.AddRange(p);
        }
    }
}
