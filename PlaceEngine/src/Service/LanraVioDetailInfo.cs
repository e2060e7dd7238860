using PlaceEngineServiceLib;

namespace PlaceEngine.Service {
    /// <summary>
    /// The result of one Wi-Fi scan, copied from the service's ComPERTagDetailInfo so that the COM
    /// object can be released at once.
    /// </summary>
    public class LanraVioDetailInfo {
        private RuleResult result;
        private string rtag;

        public LanraVioDetailInfo( ComPERTagDetailInfo info ) {
            this.result = (RuleResult)info.Result;
            this.rtag = info.RTag;
        }

        public RuleResult Result {
            get { return result; }
        }

        /// <summary>
        /// The tag of the access points found, which the location server takes.
        /// </summary>
        public string RTag {
            get { return rtag; }
        }
    }
}
