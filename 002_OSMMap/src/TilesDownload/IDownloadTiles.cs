/*
 * Contract for a tile source that is positioned by longitude and latitude or by tile x and y,
 * along with a zoom and a view size. It is then moved in eight compass directions or zoomed in and
 * out. It reports each tile through ExternalUpdateTile.
 */
using System.Drawing;

namespace OSMMap.TilesDownload
{
    public interface IDownloadTiles
    {

        event ExternalUpdateTileDelegate ExternalUpdateTile;
        event FinishedCacheLoadingDelegate FinishedCache;

        /// <summary>
        /// Longitude comes before latitude here, the reverse order of Calculator.getTiles.
        /// </summary>
        void initialize(double longitude, double latitude, int zoom, float w, float h);

        void initialize(int x, int y, int zoom, float w, float h);

        void setDownloadSettings(DownloadSettings settings);

        void setOnline(bool online);

        void setSize(float w, float h);

        Size getTileSize();

        void zoomIn();

        void zoomOut();

        void moveNorth();

        void moveNorthWest();

        void moveNorthEast();

        void moveSouth();

        void moveSouthWest();

        void moveSouthEast();

        void moveWest();

        void moveEast();

        int getX();

        int getY();

        int getZoom();

    }
}
