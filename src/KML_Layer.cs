/*
 * Holds a named layer as a list of categories; the polygon constructor wraps it in a new category
 * named after the polygon's own category field, while the list constructor appends the given
 * categories.
 */
using System.Collections.Generic;

namespace KML_Tool {
    public class KML_Layer {
        public string name;
        public List<KML_Category> categories = new List<KML_Category>();

        public KML_Layer() { 
        }

        public KML_Layer(string n, KML_Category c) {
            name = n;
            categories.Add(c);
        }

        public KML_Layer(string n, List<KML_Category> c) {
            name = n;
            categories.AddRange(c);
        }

        public KML_Layer(string n, KML_Polygon p) {
            name = n;
            categories.Add(new KML_Category(p));
        }
    }
}
