/*
 * Map creator that keeps a save path and passes it, with the box corners, to OSMHelper.saveData.
 */
namespace MapIntegrator
{
	public class MKMapCreator : IMapCreator
	{
		private string path;

		public void setSavePath(string path)
		{
			this.path = path;
		}

		public void dataToConvert(double minlongi, double minlati, double maxlongi, double maxlati, int zoom)
		{
			new OSMHelper().saveData(maxlongi, maxlati, minlongi, minlati, path);
		}
	}
}
