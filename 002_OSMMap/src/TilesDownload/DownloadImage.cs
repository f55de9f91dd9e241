/*
 * Immutable report for one view cell: column I, row J, and its image, which is null when the tile
 * is missing.
 */
using System.Drawing;

namespace OSMMap.TilesDownload
{
    public class DownloadImage
    {
        public DownloadImage(int i, int j, Image image)
        {
            I = i;
            J = j;
            Image = image;
        }

        public int I { get; }

        public int J { get; }

        public Image Image { get; }
    }
}
