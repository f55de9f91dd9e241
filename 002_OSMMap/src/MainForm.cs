/*
 * Shows a window of map tiles at a given position and zoom. All tile loading and navigation goes
 * through one DownloadTiles. Its ExternalUpdateTile events fill a dictionary of images keyed by
 * view cell, and the panel's paint handler draws that dictionary. Arrow, Home/End, PageUp/PageDown
 * and plus/minus keys move or zoom the view. The menus save and jump to bookmarks, toggle
 * downloading, and export the visible area through a MapFactory creator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using log4net.Config;
using MapIntegrator;
using OSMMap.TilesDownload;

namespace OSMMap
{
    public class MainForm : Form
    {
        private DownloadTiles tiles = new DownloadTiles();
        /// <summary>
        /// Keyed by cell position in the view (column, row), not by tile number. It is written from
        /// the download thread and read while painting, so every access takes the lock.
        /// </summary>
        private Dictionary<Point, Image> images = new Dictionary<Point, Image>();
        private Panel map = new Panel {Dock = DockStyle.Fill};
        private ToolStripMenuItem bookmarks = new ToolStripMenuItem("Bookmarks");
        private ToolStripTextBox name = new ToolStripTextBox();
        private Size tile;

        public MainForm(double longitude, double latitude, int zoom)
        {
            tile = tiles.getTileSize();
            Text = "OSMMap";
            ClientSize = new Size(768, 536);
            MenuStrip menu = new MenuStrip();
            Controls.Add(map);
            Controls.Add(menu);
            ToolStripMenuItem online = new ToolStripMenuItem("Online") {Checked = true, CheckOnClick = true};
            online.Click += (s, e) => tiles.setOnline(online.Checked);
            ToolStripMenuItem export = new ToolStripMenuItem("Export");
            export.DropDownItems.Add("MK map...", null, (s, e) => exportMap(MapFactory.MK_MAP));
            export.DropDownItems.Add("OSMPOWM map...", null, (s, e) => exportMap(MapFactory.OSMPOWM_MAP));
            menu.Items.AddRange(new ToolStripItem[] {bookmarks, online, export});
            bookmarks.DropDownOpening += (s, e) => listBookmarks();
            listBookmarks();
            map.Paint += paintMap;
            tiles.ExternalUpdateTile += di =>
            {
                lock (images)
                {
                    images[new Point(di.I, di.J)] = di.Image;
                }
                // The event may come from the background download thread, so the redraw is
                // marshalled to the UI thread. Only the cell's square is invalidated: cell (1, 2)
                // is the 256×256 rectangle at (256, 512).
                BeginInvoke(new UpdateTileDelegate((i, j, invalidate) => map.Invalidate(new Rectangle(new Point(i * tile.Width, j * tile.Height), tile))),
                    di.I, di.J, true);
            };
            tiles.FinishedCache += () => map.Invalidate();
            // Initialisation waits for Load, when the window handle exists for BeginInvoke and the
            // panel has its laid-out size. The resize handler is attached only after the view is
            // initialised.
            Load += (s, e) =>
            {
                tiles.setOnline(true);
                tiles.initialize(longitude, latitude, zoom, map.Width, map.Height);
                map.Resize += (s2, e2) => tiles.setSize(map.Width, map.Height);
            };
        }

        [STAThread]
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            // Arguments are longitude, latitude and zoom. Any count other than exactly three falls
            // back to 0, 0, 0. The coordinates are parsed with the invariant culture, so a dot is
            // the decimal separator.
            string[] place = args.Length == 3 ? args : new[] {"0", "0", "0"};
            Application.Run(new MainForm(double.Parse(place[0], CultureInfo.InvariantCulture),
                double.Parse(place[1], CultureInfo.InvariantCulture), int.Parse(place[2])));
        }

        private void paintMap(object sender, PaintEventArgs e)
        {
            lock (images)
            {
                foreach (KeyValuePair<Point, Image> cell in images)
                {
                    if (cell.Value != null)
                    {
                        e.Graphics.DrawImage(cell.Value, cell.Key.X * tile.Width, cell.Key.Y * tile.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the focused control sees the key. Returning true marks navigation keys as
        /// handled, and other keys go on to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up: tiles.moveNorth(); break;
                case Keys.Down: tiles.moveSouth(); break;
                case Keys.Left: tiles.moveWest(); break;
                case Keys.Right: tiles.moveEast(); break;
                case Keys.Home: tiles.moveNorthWest(); break;
                case Keys.PageUp: tiles.moveNorthEast(); break;
                case Keys.End: tiles.moveSouthWest(); break;
                case Keys.PageDown: tiles.moveSouthEast(); break;
                // Shift with the Oemplus key is the plus on the main keyboard; Add is the keypad
                // plus.
                case Keys.Add: case Keys.Oemplus | Keys.Shift: tiles.zoomIn(); break;
                case Keys.Subtract: case Keys.OemMinus: tiles.zoomOut(); break;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
            return true;
        }

        private void listBookmarks()
        {
            // Rebuilt every time the menu opens, so bookmarks added since then appear. The name
            // box comes first, then Add, then one item per stored bookmark.
            bookmarks.DropDownItems.Clear();
            bookmarks.DropDownItems.Add(name);
            bookmarks.DropDownItems.Add("Add", null, (s, e) =>
                BookmarkReader.addBookmark(new Bookmark(tiles.getX(), tiles.getY(), tiles.getZoom(), name.Text)));
            foreach (Bookmark b in BookmarkReader.getAllBookmarks())
            {
                // Each bookmark restores its stored tile position and zoom at the panel's current
                // size.
                bookmarks.DropDownItems.Add(b.Name, null, (s, e) => tiles.initialize(b.X, b.Y, b.Zoom, map.Width, map.Height));
            }
        }

        private void exportMap(int type)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            double minlati = 0, minlongi = 0, maxlati = 0, maxlongi = 0;
            // The view's top-left tile corner is the north-west point of the export box.
            Calculator.getLatLon(tiles.getX(), tiles.getY(), tiles.getZoom(), ref maxlati, ref minlongi);
            // Rounds the panel size up to whole tiles to find the south-east corner. For example,
            // a 768-pixel width gives (768+255)/256 = 3, so x+3 is the right edge of the third
            // tile column.
            Calculator.getLatLon(tiles.getX() + (map.Width + tile.Width - 1) / tile.Width,
                tiles.getY() + (map.Height + tile.Height - 1) / tile.Height, tiles.getZoom(), ref minlati, ref maxlongi);
            IMapCreator creator = MapFactory.getMapCreator(type);
            creator.setSavePath(dialog.FileName);
            creator.dataToConvert(minlongi, minlati, maxlongi, maxlati, tiles.getZoom());
        }
    }
}
