// Stand-in for the OSM tile server and the OSM API, which are not reachable here: it draws each
// tile it is asked for, and answers a map box with the nodes of map.osm inside it.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace MapServer
{
    public class MapServer
    {
        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    answer(context.Request, context.Response);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        private static void answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            MemoryStream body = new MemoryStream();
            if (request.Url.AbsolutePath == "/api/0.5/map/")
            {
                double[] box = request.QueryString["bbox"].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                XDocument osm = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "map.osm"));
                osm.Root.Elements("node").Where(n => (double)n.Attribute("lon") < box[0] || (double)n.Attribute("lat") < box[1]
                    || (double)n.Attribute("lon") > box[2] || (double)n.Attribute("lat") > box[3]).Remove();
                osm.Save(body);
            }
            else
            {
                int[] tile = request.Url.AbsolutePath.Split('/', '.').Skip(1).Take(3).Select(int.Parse).ToArray();
                int z = tile[0], x = tile[1], y = tile[2];
                if ((x | y) < 0 || Math.Max(x, y) >= 1 << z)
                {
                    throw new ArgumentOutOfRangeException();
                }
                using (Bitmap image = new Bitmap(256, 256))
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    // Unlike the OpenStreetMap tile server, which serves rendered map imagery,
                    // this stub paints each in-range tile one flat colour computed from x and y
                    // and labels it z/x/y.
                    graphics.Clear(Color.FromArgb(x * 40 % 256, y * 40 % 256, 160));
                    graphics.DrawString(z + "/" + x + "/" + y, new Font(FontFamily.GenericSansSerif, 20), Brushes.Black, 20, 110);
                    image.Save(body, ImageFormat.Png);
                }
            }
            body.WriteTo(response.OutputStream);
        }
    }
}
