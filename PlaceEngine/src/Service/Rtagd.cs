using System;
using PlaceEngineServiceLib;
using System.Runtime.InteropServices;

namespace PlaceEngine.Service {
    public class Rtagd {
        private LanraVioDetailInfo storedLanraVio = null;
        private static Rtagd instance = null;
        private Rtagd() { }
        public static Rtagd I {
            get {
                if ( instance == null ) {
                    instance =  new Rtagd();
                }
                return instance;
            }
        }
        /// <summary>
        /// Returns null on any failure and leaves LatestLanraVio at the last successful scan.
        /// </summary>
        public LanraVioDetailInfo ScanLanraVio() {
            try {
                ComPERTagDetailInfo lanravioInfo = Program.Service.GetCurLanraVioDetailInfo();
                this.storedLanraVio = new LanraVioDetailInfo( lanravioInfo );
                // Released as soon as LanraVioDetailInfo has been built from it; lanravioInfo is not used
                // after this line.
                Marshal.ReleaseComObject( lanravioInfo );
                return storedLanraVio;
            }
            catch( Exception ) {
                return null;
            }
        }
        public LanraVioDetailInfo LatestLanraVio {
            get { return storedLanraVio; }
        }
    }
}
