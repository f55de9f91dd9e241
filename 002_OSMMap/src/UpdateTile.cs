/*
 * Declares a void callback type taking two integers and a bool named invalidate.
 */
using log4net;
namespace OSMMap
{
    public delegate void UpdateTileDelegate(int i, int j, bool invalidate);

}
