/*
 * Holds constants for reaching the server: its port number and base web address.
 */
namespace PlaceEngine
{
    public class PEDef
    {
        /// <summary>
        /// PlaceEngineサーバにアクセスするとき
        /// 接続するポート番号.
        /// </summary>
        public const int PORT = 5448; // default: 5448
        public const string PEURL = "http://www.placeengine.com/";
    }
}
