/*
 * Holds one saved map view as three integers X, Y and Zoom, a name and a long key. All of them are
 * read-write properties, so XmlSerializer can write and restore them; KeyString has only a getter,
 * so it is not stored but rebuilt from the key.
 */
using System;

namespace OSMMap
{
    [Serializable]
    public class Bookmark
    {

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create bookmarks when
        /// reading the file back.
        /// </summary>
        public Bookmark() { 
        
        }

        public Bookmark(int x, int y, int z, string name)
        {
            this.x = x;
            this.y = y;
            this.zoom = z;
            this.name = name;
            // The key is the current clock tick count, so two bookmarks made within the same tick
            // share a key.
            this.key = DateTime.Now.Ticks;
        }

        public long Key {

            get {
                return this.key;
            }

            set
            {
                key = value;
            }
        }

        /// <summary>
        /// Only needed for easy storage/retrieval of all bookmarks in config list
        /// </summary>
        public string KeyString {

            get {
                return key.ToString();
            }
        }

        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public int Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                zoom = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private int x, y, zoom;
        private string name;     
        private long key;    
    }
}
