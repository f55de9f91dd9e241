/*
 * Keeps the bookmarks in an XML file named bookmark.dat under the folder from Utils.getOSMMapPath,
 * wrapped in a BookmarkList so XmlSerializer has one root object. getAllBookmarks creates an empty
 * file when none exists and then deserializes it. addBookmark reads the whole list, appends one
 * entry and rewrites the file. Errors are shown in a message box rather than passed to the caller,
 * except when getAllBookmarks is asked to rethrow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace OSMMap
{
    public class BookmarkReader
    {
        /// <summary>
        /// Returns an empty list, never null, when the file cannot be read; errors are shown to the
        /// user instead of thrown, unless rethrow is set.
        /// </summary>
        public static List<Bookmark> getAllBookmarks(bool rethrow = false)
        {
            List<Bookmark> l = new List<Bookmark>();
            string path = getBookmarkPath();
            try
            {
                // Writing an empty list first means a first run reads back zero bookmarks instead
                // of failing on a missing file.
                if (!File.Exists(path))
                {
                    writeBookmarkList(path, new BookmarkList());
                }
                Stream s = new FileStream(path, FileMode.Open);

                XmlSerializer formatter = new XmlSerializer(typeof(BookmarkList));
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are refused and no resolver is set, so parsing loads no external entities
                // or documents.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                // With CloseInput set, disposing the reader at the end of the using block also
                // closes the file stream.
                settings.CloseInput = true;
                BookmarkList blist;
                using (XmlReader reader = XmlReader.Create(s, settings))
                {
                    blist = (BookmarkList)formatter.Deserialize(reader);
                }
                s.Close();
                l = blist.Bookmarks;

            }
            catch (Exception e)
            {
                if (rethrow)
                    throw;
                MessageBox.Show(e.Message);
            }
            // If anything above threw, l is still the empty list made at the start.
            return l;
        }

        public static void addBookmark(Bookmark b)
        {
            try
            {
                string path = getBookmarkPath();
                // Read, append, rewrite: the whole file is replaced on every add; a failed
                // read throws, so the file is left as it is.
                List<Bookmark> l = getAllBookmarks(true);
                l.Add(b);
                BookmarkList bl = new BookmarkList();
                bl.Bookmarks = l;
                writeBookmarkList(path, bl);
                // The confirmation text comes from the resource key bookmark_add and is shown only
                // after the write succeeded.
                MessageBox.Show(RessourceReader.read("bookmark_add"));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

        }

        private static string getBookmarkPath()
        {
            string path = Utils.getOSMMapPath();
            path += Path.DirectorySeparatorChar;
            path += "bookmark.dat";
            return path;
        }

        private static void writeBookmarkList(string path, BookmarkList bl)
        {
            // FileMode.Create truncates an existing file, so afterwards the file holds only the
            // list written here.
            Stream s = new FileStream(path, FileMode.Create);

            XmlSerializer formatter =
                new XmlSerializer(typeof(BookmarkList));
            formatter.Serialize(s, bl);
            s.Flush();
            s.Close();
        }



    }

   [Serializable]
   public class BookmarkList
    {
        public BookmarkList()
        { 
        
        }
        public List<Bookmark> Bookmarks
        {

            get {

                return bookmarks;
            }

            set { 
                bookmarks = value;
            }
        
        }

        /// <summary>
        /// Starts as an empty list, so Bookmarks is never null on a freshly constructed object.
        /// </summary>
        private List<Bookmark> bookmarks = new List<Bookmark>();


    }
}
