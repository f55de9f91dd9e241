/*
 * Keeps a view of 256-pixel tiles whose top-left tile is x, y at a zoom, sized w by h pixels.
 * Every move, zoom, resize or online toggle calls load. load first reports each cell from the disk
 * cache synchronously, with null where the cache has none, and then raises FinishedCache. When
 * online, a background thread downloads the missing tiles and reports them one by one. A counter
 * lets a newer load silence an older thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using log4net;

namespace OSMMap.TilesDownload
{
    public class DownloadTiles : IDownloadTiles
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DownloadTiles));

        public event ExternalUpdateTileDelegate ExternalUpdateTile;
        public event FinishedCacheLoadingDelegate FinishedCache;

        private DownloadSettings settings = new DownloadSettings();
        private bool online;
        private int x, y, zoom;
        private float w, h;
        /// <summary>
        /// Incremented by each load. A download thread stops reporting once this no longer equals
        /// the value it started with.
        /// </summary>
        private volatile int view;

        public void initialize(double longitude, double latitude, int zoom, float w, float h)
        {
            int x = 0, y = 0;
            Calculator.getTiles(latitude, longitude, zoom, ref x, ref y);
            initialize(x, y, zoom, w, h);
        }

        public void initialize(int x, int y, int zoom, float w, float h)
        {
            this.w = w;
            this.h = h;
            moveTo(x, y, zoom);
        }

        public void setDownloadSettings(DownloadSettings settings)
        {
            this.settings = settings;
        }

        public void setOnline(bool online)
        {
            this.online = online;
            load();
        }

        public void setSize(float w, float h)
        {
            this.w = w;
            this.h = h;
            load();
        }

        public Size getTileSize() {return new Size(256, 256);}

        /// <summary>
        /// Doubling keeps the view's north-west corner in place: tile (3, 5) at zoom 4 becomes (6,
        /// 10) at zoom 5.
        /// </summary>
        public void zoomIn() {moveTo(x * 2, y * 2, zoom + 1);}

        /// <summary>
        /// Integer halving rounds toward zero, so (3, 6) at zoom 4 becomes (1, 3) at zoom 3.
        /// </summary>
        public void zoomOut() {moveTo(x / 2, y / 2, zoom - 1);}

        public void moveNorth() {moveTo(x, y - 1, zoom);}

        public void moveNorthWest() {moveTo(x - 1, y - 1, zoom);}

        public void moveNorthEast() {moveTo(x + 1, y - 1, zoom);}

        public void moveSouth() {moveTo(x, y + 1, zoom);}

        public void moveSouthWest() {moveTo(x - 1, y + 1, zoom);}

        public void moveSouthEast() {moveTo(x + 1, y + 1, zoom);}

        public void moveWest() {moveTo(x - 1, y, zoom);}

        public void moveEast() {moveTo(x + 1, y, zoom);}

        public int getX() {return x;}

        public int getY() {return y;}

        public int getZoom() {return zoom;}

        // From the cache, or when online downloaded into it; null when neither.
        public Image getTile(int x, int y, int zoom)
        {
            return getTile(x, y, zoom, online);
        }

        private Image getTile(int x, int y, int zoom, bool download)
        {
            // Cache layout is CachePath/zoom/x/y.png. The online and offline paths read the same
            // files, so anything downloaded is reused offline.
            string path = Path.Combine(settings.CachePath, zoom.ToString(), x.ToString(), y + ".png");
            try
            {
                if (!File.Exists(path))
                {
                    if (!download)
                    {
                        return null;
                    }
                    // A downloaded tile is written to the cache and then read back through the
                    // same path as a cached one.
                    byte[] data = new WebClient().DownloadData(string.Format(settings.TileServer, zoom, x, y));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, data);
                }
                // The bytes are read into memory before decoding, so the image keeps no handle on
                // the cache file.
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
            }
            catch (Exception e)
            {
                log.Error("Tile " + path, e);
                return null;
            }
        }

        private void moveTo(int x, int y, int zoom)
        {
            this.x = x;
            this.y = y;
            this.zoom = zoom;
            load();
        }

        private void load()
        {
            // Position and zoom are copied to locals so the download thread works on this view
            // even if a later move changes the fields.
            int loading = ++view, x = this.x, y = this.y, zoom = this.zoom;
            List<DownloadImage> missing = new List<DownloadImage>();
            Size tile = getTileSize();
            // The grid is rounded up to whole tiles: w=300 and h=256 give 2 columns and 1 row.
            for (int i = 0; i < Math.Ceiling(w / tile.Width); i++)
            {
                for (int j = 0; j < Math.Ceiling(h / tile.Height); j++)
                {
                    DownloadImage di = new DownloadImage(i, j, getTile(x + i, y + j, zoom, false));
                    if (di.Image == null)
                    {
                        missing.Add(di);
                    }
                    ExternalUpdateTile?.Invoke(di);
                }
            }
            FinishedCache?.Invoke();
            // Offline, or with every cell found in the cache, there is nothing more to fetch.
            if (!online || missing.Count == 0)
            {
                return;
            }
            new Thread(() =>
            {
                foreach (DownloadImage di in missing)
                {
                    Image image = getTile(x + di.I, y + di.J, zoom, true);
                    // Checked after the download, so a stale tile is still cached but not reported
                    // over the newer view.
                    if (loading != view)
                    {
                        return;
                    }
                    if (image != null)
                    {
                        ExternalUpdateTile?.Invoke(new DownloadImage(di.I, di.J, image));
                    }
                }
            }) {IsBackground = true}.Start();
        }
    }
}
