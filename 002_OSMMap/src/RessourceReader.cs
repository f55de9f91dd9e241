/*
 * Looks up a localized string by key in the embedded OSMMap.src.RessourceReader resources.
 */
using System.Resources;

namespace OSMMap
{
    public class RessourceReader
    {
        public static string read(string key)
        {
            return new ResourceManager("OSMMap.src.RessourceReader", typeof(RessourceReader).Assembly).GetString(key);
        }
    }
}
