using System.Resources;

namespace OSMMap
{
    public class RessourceReader
    {
        public static string read(string key)
        {
            return new ResourceManager(typeof(RessourceReader)).GetString(key);
        }
    }
}
