/*
 * Provides the built-in map button. Its display name and images come from the application
 * resources, and its click handler builds a map address from a coordinate and a language tag.
 */
using System;
using System.Drawing;
using PlaceEngine.Properties;

namespace PlaceEngine.Plugin {
    public class MapButtonDefault : MapButtonBase, PEPluginBase {
        public MapButtonDefault() {
        }
        public string DisplayName {
            get { return Resources.StringMapButtonDefaultName; }
        }
        public System.Drawing.Image ImgEdit {
            get { return imgEdit; }
        }
        public System.Drawing.Image ImgEditMouseHover {
            get { return imgEditHover; }
        }
        public System.Drawing.Image ImgNew {
            get { return imgNew; }
        }
        public System.Drawing.Image ImgNewMouseHover {
            get { return imgNewHover; }
        }
        /// <summary>
        /// The reported size follows the edit image only.
        /// </summary>
        public Size Size {
            get { return imgEdit.Size; }
        }
        /// <summary>
        /// Longitude goes into x and latitude into y, both with a '.' decimal point whatever the culture. The
        /// lang parameter is left out for null or "ja-JP" and otherwise appended unchanged.
        /// </summary>
        public string OnClick( double lat, double lng, string lang ) {
            // For example, lat 35.5, lng 139.25 and lang "en-US" give x=139.25, y=35.5 and
            // "&lang=en-US". The same coordinate with "ja-JP" adds no lang parameter.
            string latStr = lat.ToString( System.Globalization.CultureInfo.InvariantCulture );
            string lngStr = lng.ToString( System.Globalization.CultureInfo.InvariantCulture );
            string langQuery = null == lang || 0 == lang.CompareTo( "ja-JP" ) ? "" : "&lang=" + lang;
            return string.Format( "http://www.map-portal.example/map?x={0}&y={1}{2}", lngStr, latStr, langQuery );
        }

        /// <summary>
        /// Each image is a separate Bitmap copy made per instance, so the edit and new images start
        /// out alike but are distinct objects.
        /// </summary>
        private Image imgEdit = new Bitmap( Resources.btn_map );
        private Image imgEditHover = new Bitmap( Resources.btn_map_hover );
        private Image imgNew = new Bitmap( Resources.btn_map );
        private Image imgNewHover = new Bitmap( Resources.btn_map_hover );
    }
}
