/*
 * Tests run against the local stub server, which the static constructor starts once on port 8181.
 * Setting the default proxy sends every WebClient request to that server. Each test instance gets
 * a fresh DownloadTiles with its own temporary cache folder and records every cell it reports. The
 * tests cover tile/coordinate conversion, bookmarks, online and offline views, and both map
 * exports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using MapIntegrator;
using OSMMap;
using OSMMap.TilesDownload;
using Xunit;

public class OSMMapTests
{
    static OSMMapTests()
    {
        new Thread(() => MapServer.MapServer.Main(new[] {"8181"})) {IsBackground = true}.Start();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8181");
        // Gives the listener time to start before the first request.
        Thread.Sleep(1000);
    }

    private DownloadTiles tiles = new DownloadTiles();
    private List<DownloadImage> cells = new List<DownloadImage>();
    /// <summary>
    /// A new random folder per test instance, so no test sees tiles cached by another.
    /// </summary>
    private string cache = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public OSMMapTests()
    {
        tiles.setDownloadSettings(new DownloadSettings {CachePath = cache});
        tiles.ExternalUpdateTile += di => {lock (cells) cells.Add(di);};
    }

    [Fact]
    public void tilesAndCornersAgree()
    {
        int x = 0, y = 0;
        double north = 0, west = 0, south = 0, east = 0;
        Calculator.getTiles(48.85, 2.35, 12, ref x, ref y);
        Assert.Equal(new[] {2074, 1409}, new[] {x, y});
        Calculator.getLatLon(x, y, 12, ref north, ref west);
        Calculator.getLatLon(x + 1, y + 1, 12, ref south, ref east);
        Assert.InRange(48.85, south, north);
        Assert.InRange(2.35, west, east);
        Calculator.getLatLon(1, 1, 1, ref north, ref west);
        Assert.Equal(new[] {0.0, 0.0}, new[] {north, west});
    }

    [Fact]
    public void addedBookmarksAreListed()
    {
        string path = Path.Combine(Utils.getOSMMapPath(), "bookmark.dat");
        File.Delete(path);
        // Every 300 ms the timer closes any open forms, so no form opened during the bookmark
        // calls keeps the test waiting.
        var timer = new System.Windows.Forms.Timer {Interval = 300, Enabled = true};
        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
        BookmarkReader.addBookmark(new Bookmark(1, 2, 3, "one"));
        BookmarkReader.addBookmark(new Bookmark(4, 5, 6, "two"));
        Assert.Equal("Bookmark added", RessourceReader.read("bookmark_add"));
        Assert.Equal(new[] {"1 2 3 one", "4 5 6 two"}, BookmarkReader.getAllBookmarks().Select(b => b.X + " " + b.Y + " " + b.Zoom + " " + b.Name));
        // Corrupts the file. The test then asserts that adding a bookmark leaves unreadable
        // content as it is.
        File.WriteAllText(path, "<");
        BookmarkReader.addBookmark(new Bookmark(7, 8, 9, "three"));
        timer.Dispose();
        Assert.Equal("<", File.ReadAllText(path));
    }

    [Fact]
    public void onlineViewDownloadsItsTilesAndFollowsMoves()
    {
        tiles.setOnline(true);
        // A 512×200 view is 2 columns by 1 row. The moves go from (3, 5, 4) to (4, 6, 4), then
        // zoom out to (2, 3, 3), which the final assertion checks.
        foreach (Action move in new Action[] {() => tiles.initialize(3, 5, 4, 512, 200), tiles.moveSouthEast, tiles.zoomOut})
        {
            lock (cells) cells.Clear();
            move();
            // Downloads arrive on a background thread, so the test polls under the lock for up to
            // five seconds.
            Assert.True(SpinWait.SpinUntil(() => {lock (cells) return cells.Count(c => c.Image != null) == 2;}, 5000));
            // Checks that the second column's tile, x+1, was written to the cache.
            Assert.True(File.Exists(Path.Combine(cache, tiles.getZoom() + "", tiles.getX() + 1 + "", tiles.getY() + ".png")));
        }
        Assert.Equal(new[] {2, 3, 3}, new[] {tiles.getX(), tiles.getY(), tiles.getZoom()});
    }

    [Fact]
    public void offlineViewReportsEmptyCellsFromAnEmptyCache()
    {
        bool finished = false;
        tiles.FinishedCache += () => finished = true;
        // The view is offline by default and reports synchronously. A 300×256 view at zoom 1 gives
        // two null cells, which can be asserted at once with no waiting.
        tiles.initialize(0.0, 0.0, 1, 300, 256);
        Assert.Equal(new[] {"0 0 False", "1 0 False"}, cells.Select(c => c.I + " " + c.J + " " + (c.Image != null)));
        Assert.True(finished);
        Assert.False(Directory.Exists(cache));
    }

    [Fact]
    public void mkMapHoldsTheNodesInsideTheBox()
    {
        IMapCreator creator = MapFactory.getMapCreator(MapFactory.MK_MAP);
        creator.setSavePath(cache);
        creator.dataToConvert(2.30, 48.85, 2.35, 48.87, 12);
        Assert.Equal(new[] {"2", "3"}, XDocument.Load(cache).Root.Elements("node").Select(n => (string)n.Attribute("id")));
        Assert.Null(MapFactory.getMapCreator(3));
    }

    [Fact]
    public void osmpowmMapIsTheCacheTheOfflineViewShows()
    {
        IMapCreator creator = MapFactory.getMapCreator(MapFactory.OSMPOWM_MAP);
        creator.setSavePath(cache);
        creator.dataToConvert(2.30, 48.85, 2.35, 48.87, 12);
        // Offline, so the two cells of this 256×512 column can only come from tiles the export
        // wrote to the cache.
        tiles.initialize(2074, 1408, 12, 256, 512);
        Assert.Equal(2, cells.Count(c => c.Image != null));
    }
}
