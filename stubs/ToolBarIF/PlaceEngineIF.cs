// Stand-in for the toolbar's interface to the location engine. It asks the location service's
// stand-in (stubs/PlaceEngineServiceLib: the Wi-Fi scan and the location server's table), and keeps
// the places found, for the ranking, in a small file of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PlaceEngineServiceLib;

namespace ToolBarIF
{
    public enum ResultCode
    {
        OK = 0,
        NoWifi = -1,
        NoAccessPoint = -2,
        NoConnection = -3,
        NotFound = -100,
    }

    public class Status
    {
        public enum Result
        {
            ST_RED,
            ST_YELLOW,
            ST_GREEN,
        }
    }

    public class Location
    {
        public string Addr;
        public double Lat;
        public double Lon;
    }

    public class Recommend
    {
        public string Addr;
        public double Lat;
        public double Lon;
    }

    public static class PlaceEngineIF
    {
        /// <summary>The places found so far, one a line: latitude, longitude, address.</summary>
        public static string HistoryPath
        {
            get {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "ToolBarIF", "history.tsv");
            }
        }

        /// <summary>Red with no Wi-Fi, green when the place is found, yellow when it isn't.</summary>
        public static Status.Result GetStatus()
        {
            string tag;
            if (ServiceStandIn.Scan(out tag) == ServiceStandIn.NoWifi) return Status.Result.ST_RED;
            ServiceStandIn.Place place = ServiceStandIn.Locate(tag);
            return place != null && place.Range >= 0 ? Status.Result.ST_GREEN : Status.Result.ST_YELLOW;
        }

        /// <summary>Works out the place from the scan and the table; a place found joins the history.</summary>
        public static ResultCode GetLocation(out Location location)
        {
            location = null;
            string tag;
            int scan = ServiceStandIn.Scan(out tag);
            if (scan != ServiceStandIn.Allow) return (ResultCode)scan;
            ServiceStandIn.Place place = ServiceStandIn.Locate(tag);
            if (place == null) return ResultCode.NoConnection;
            if (place.Range < 0) return ResultCode.NotFound;
            location = new Location();
            location.Addr = place.Info["addr"] + place.Info["name"] + place.Info["floor"];
            location.Lat = place.Lat;
            location.Lon = place.Lng;
            Directory.CreateDirectory(Path.GetDirectoryName(HistoryPath));
            File.AppendAllText(HistoryPath, string.Format(CultureInfo.InvariantCulture, "{0:R}\t{1:R}\t{2}\n",
                location.Lat, location.Lon, location.Addr));
            return ResultCode.OK;
        }

        /// <summary>The places found before, most often first.</summary>
        public static ResultCode GetRecommendedList(out List<Recommend> list)
        {
            list = new List<Recommend>();
            if (!File.Exists(HistoryPath)) return ResultCode.OK;
            var places = File.ReadAllLines(HistoryPath)
                .Select(line => line.Split('\t')).Where(f => f.Length == 3)
                .GroupBy(f => f[0] + "\t" + f[1] + "\t" + f[2])
                .OrderByDescending(g => g.Count());
            foreach (var place in places) {
                string[] f = place.First();
                Recommend recommend = new Recommend();
                recommend.Lat = double.Parse(f[0], CultureInfo.InvariantCulture);
                recommend.Lon = double.Parse(f[1], CultureInfo.InvariantCulture);
                recommend.Addr = f[2];
                list.Add(recommend);
            }
            return ResultCode.OK;
        }

        /// <summary>The stand-in's version.</summary>
        public static string GetPEVersion()
        {
            return "ToolBarIF " + typeof(PlaceEngineIF).Assembly.GetName().Version;
        }
    }
}
