// Stand-in for the Softwrap licence library (PMDRX.SWRX), which can't be had here. It always refuses:
// 3 (key file missing) when the data file does not exist, else 0 (not registered). It never answers 1.
using System.IO;

namespace PMDRX
{
	public class SWRX
	{
		public int check_purchase_status(string dll, string data)
		{
			return File.Exists(data) ? 0 : 3;
		}
	}
}
