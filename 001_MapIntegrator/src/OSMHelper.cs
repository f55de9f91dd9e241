/*
 * Fetches OpenStreetMap data for a bounding box over HTTP and parses it into an XmlDocument.
 * saveData calls readData, which builds the request URL with getBBox and hands the request to
 * createDocumentFromUrl, then writes the result to a file.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Net;

namespace MapIntegrator
{
	public class OSMHelper
	{
		/// <summary>
		/// Fixed en-US culture, so decimals format as 46.81 and never as "46,81", which would add
		/// extra commas to the bbox list.
		/// </summary>
		readonly CultureInfo myCultureInfo = new CultureInfo("en-US");
		
		public void saveData(double longitudemax, double latitudemax, double longitudemin, double latitudemin, string filename) {
			 XmlDocument osmData = readData(longitudemax, latitudemax, longitudemin, latitudemin);
	         XmlWriter writer = XmlWriter.Create(filename);
	 
	         osmData.Save (writer);
	 
	         writer.Flush();
	         writer.Close();
		}
		
		public XmlDocument readData(double longitudemax, double latitudemax, double longitudemin, double latitudemin) {

			// getBBox takes min/max longitude before min/max latitude, but writes the URL as
			// minlon,minlat,maxlon,maxlat.
			string bbox = getBBox(longitudemin,longitudemax,latitudemin,latitudemax);
			
			// http://api.openstreetmap.org/api/0.5/map/?bbox=-0.78,46.81,-0.70,46.80
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(bbox);
			request.Method = "GET";
			request.ContentType = "text/html; charset=UTF-8";		
			
			return createDocumentFromUrl(request);	
		}

		protected string getBBox(double minlo, double maxlo, double minla, double maxla) {
			StringBuilder stringBox = new StringBuilder("http://api.openstreetmap.org/api/0.5/map/?bbox=");
			stringBox.Append(minlo.ToString(myCultureInfo));
			stringBox.Append(",");
			stringBox.Append(minla.ToString(myCultureInfo));
			stringBox.Append(",");
			stringBox.Append(maxlo.ToString(myCultureInfo));
			stringBox.Append(",");
			stringBox.Append(maxla.ToString(myCultureInfo));
			
			return stringBox.ToString();
		}
		
		protected XmlDocument createDocumentFromUrl(HttpWebRequest request)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities named in the
			// response.
			document.XmlResolver = null;
			
			StreamReader reader = new StreamReader (request.GetResponse ().GetResponseStream ());
			try
			{
				document.Load (reader);
			}
			finally
			{
				// Runs even if Load throws.
				reader.Close ();
			}
			return document;
		}
		
	}
}
