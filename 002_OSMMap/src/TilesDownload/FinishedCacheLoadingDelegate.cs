/*
 * Parameterless void callback type that IDownloadTiles uses for its FinishedCache event.
 */
namespace OSMMap.TilesDownload
{
    public delegate void FinishedCacheLoadingDelegate();

}
