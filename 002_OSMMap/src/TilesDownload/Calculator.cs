/*
 * Converts between latitude and longitude in degrees and tile indices in Web Mercator tiling,
 * where each axis has 2^zoom tiles. getTiles floors to the tile that contains the point.
 */
using System;

namespace OSMMap.TilesDownload
{
    public class Calculator
    {
        public static void getTiles(double lat, double lon, int zoom, ref int xtile, ref int ytile)
        {
            // At zoom 1, longitude 0 gives (0 + 180) / 360 * 2 = 1, so x tile 1.
            xtile = (int)Math.Floor((lon + 180.0) / 360 * (1 << zoom));
            ytile = (int)Math.Floor((1 - 
                Math.Log(Math.Tan(lat*Math.PI/180)+1/Math.Cos(lat*Math.PI/180))
                /Math.PI)/2 *(1<< zoom));
        }


        /// <summary>
        /// Gives the north-west corner of tile x, y, the inverse of getTiles.
        /// </summary>
        public static void getLatLon(int x, int y, int zoom, ref double lat, ref double lon) 
        {
            double n = Math.Pow(2, zoom);
            lon = x / n * 360 - 180;
            lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / n))) * 180 / Math.PI;
        }


    }
}
