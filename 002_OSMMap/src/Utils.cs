/*
 * Returns the folder of the loaded assembly, the base for tile cache and bookmarks.
 */
using System.IO;

namespace OSMMap
{
    public class Utils
    {
        public static string getOSMMapPath()
        {
            return Path.GetDirectoryName(typeof(Utils).Assembly.Location);
        }
    }
}
