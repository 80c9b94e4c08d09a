using System.Collections.Generic;
using System.Device.Location;

namespace KML_Tool {
    /// <summary>
    /// Data structure used to provide temporary storage for a polygon about to be written to the output file
    /// </summary>
    public class KML_Polygon {
        /// <summary>
        /// Shared with copies made by the copy constructor, so adding points to one polygon changes
        /// all of them.
        /// </summary>
        public List<GeoCoordinate> points = new List<GeoCoordinate>();
        public string name = "";
        public string style = "";
        public string layer = "";
        public string category = "";
        /// <summary>
        /// Metres when filled by OpenAir_v2.Load.
        /// </summary>
        public double bottom = 0;
        public double top = 0;
        public string altitudeMode = "";
        public string title = "";
        public double height = 0;
        public double angle = 0;
        public string bottomDescription = "";
        public string topDescription = "";

        /// <summary>
        /// Default constructor
        /// </summary>
        public KML_Polygon() { 
        }

        /// <summary>
        /// Copy constructor: creates a copy of the input polygon
        /// </summary>
        /// <param name="pCopy">Polygon to be copied</param>
        public KML_Polygon(KML_Polygon pCopy) {
            // The points list is shared with pCopy, not duplicated; only scalar fields such as top
            // can differ between copies.
            this.points = pCopy.points;
            this.name = pCopy.name;
            this.style = pCopy.style;
            this.layer = pCopy.layer;
            this.category = pCopy.category;
            this.bottom = pCopy.bottom;
            this.top = pCopy.top;
            this.altitudeMode = pCopy.altitudeMode;
            this.title = pCopy.title;
            this.height = pCopy.height;
            this.angle = pCopy.angle;
            this.bottomDescription = pCopy.bottomDescription;
            this.topDescription = pCopy.topDescription;
        }
    }
}
