/*
 * Exports a map as a tile cache. setSavePath points a private DownloadTiles at the chosen folder.
 * dataToConvert then fetches every tile covering the box at the given zoom into that folder. Call
 * setSavePath first, or the tiles land in the default cache.
 */
using OSMMap.TilesDownload;

namespace MapIntegrator
{
	public class OSMPOWMMapCreator : IMapCreator
	{
		private DownloadTiles tiles = new DownloadTiles();

		public void setSavePath(string path)
		{
			DownloadSettings settings = new DownloadSettings();
			settings.CachePath = path;
			tiles.setDownloadSettings(settings);
		}

		public void dataToConvert(double minlongi, double minlati, double maxlongi, double maxlati, int zoom)
		{
			int minx = 0, miny = 0, maxx = 0, maxy = 0;
			// The north-west corner gives the smallest tile x and y, and the south-east corner the
			// largest, because tile y grows southward.
			Calculator.getTiles(maxlati, minlongi, zoom, ref minx, ref miny);
			Calculator.getTiles(minlati, maxlongi, zoom, ref maxx, ref maxy);
			tiles.setOnline(true);
			for (int x = minx; x <= maxx; x++)
			{
				for (int y = miny; y <= maxy; y++)
				{
					tiles.getTile(x, y, zoom);
				}
			}
		}
	}
}
