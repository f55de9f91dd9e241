/*
 * The server template is formatted with zoom, x, y in that order. The cache defaults to "tiles"
 * beside the assembly.
 */
using System.IO;

namespace OSMMap.TilesDownload
{
    public class DownloadSettings
    {
        public string TileServer { get; set; } = "http://tile.openstreetmap.org/{0}/{1}/{2}.png";

        public string CachePath { get; set; } = Path.Combine(Utils.getOSMMapPath(), "tiles");
    }
}
