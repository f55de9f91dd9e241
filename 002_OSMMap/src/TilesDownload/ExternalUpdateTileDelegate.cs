/*
 * Callback type carrying a DownloadImage, raised through ExternalUpdateTile of IDownloadTiles.
 */
namespace OSMMap.TilesDownload
{
    public delegate void ExternalUpdateTileDelegate(DownloadImage di);

}
