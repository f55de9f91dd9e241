namespace MapIntegrator
{
	public class MapFactory
	{
		public static int MK_MAP {get {return 1;}}
	
		public static int OSMPOWM_MAP {get {return 2;}}

		/// <summary>
		/// Returns null for any maptype but MK_MAP and OSMPOWM_MAP, so callers must handle null.
		/// </summary>
		public static IMapCreator getMapCreator(int maptype)
		{
			if (maptype == MK_MAP)
			{
				return new MKMapCreator();
			}
			if (maptype == OSMPOWM_MAP)
			{
				return new OSMPOWMMapCreator();
			}
			return null;
		}
		
	}

	public interface IMapCreator
	{
		void dataToConvert(double minlongi,double minlati,double maxlongi, double maxlati, int zoom);
		void setSavePath(string path);
	}
	
	
}
