// Stand-in for Microsoft.VisualBasic.DateAndTime, which Debian's Mono and NuGet's Microsoft.VisualBasic lack: the one member OptiRAM calls.
using System;

namespace Microsoft.VisualBasic
{
	public sealed class DateAndTime
	{
		public static DateTime Now
		{
			get { return DateTime.Now; }
		}
	}
}
