// Stand-in for WMI (System.Management), which Linux lacks and Mono does not implement: the members OptiRAM calls.
// It answers "SELECT * FROM <class>" for four memory classes from /proc/meminfo, or from the file that the
// environment variable MEMINFO names, in WMI's units.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
	public class ConnectionOptions
	{
	}

	public class ManagementScope
	{
		public ManagementScope(string path, ConnectionOptions options)
		{
		}
	}

	public class ObjectQuery
	{
		internal string ClassName;

		public ObjectQuery(string queryString)
		{
			// Any query text is accepted and only its last word is kept, so a trailing WHERE
			// condition would be taken as the class name; WMI parses the whole query.
			this.ClassName = queryString.Substring(queryString.LastIndexOf(' ') + 1);
		}
	}

	public class ManagementObject
	{
		internal Dictionary<string, ulong> Properties = new Dictionary<string, ulong>();

		public object this[string propertyName]
		{
			get { return this.Properties[propertyName]; }
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		internal List<ManagementObject> Objects = new List<ManagementObject>();

		public IEnumerator GetEnumerator()
		{
			return this.Objects.GetEnumerator();
		}
	}

	public class ManagementObjectSearcher
	{
		private ObjectQuery query;

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			this.query = query;
		}

		public ManagementObjectCollection Get()
		{
			Dictionary<string, ulong> kb = new Dictionary<string, ulong>();
			foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("MEMINFO") ?? "/proc/meminfo"))
			{
				string[] parts = line.Split(new char[] {':', ' '}, StringSplitOptions.RemoveEmptyEntries);
				kb[parts[0]] = ulong.Parse(parts[1]);
			}
			ManagementObject obj = new ManagementObject();
			Dictionary<string, ulong> p = obj.Properties;
			// A class not listed here still yields one object with no properties, whereas WMI
			// rejects an unknown class.
			switch (this.query.ClassName)
			{
				case "Win32_OperatingSystem":
					p["FreePhysicalMemory"] = kb["MemFree"];
					break;
				case "Win32_LogicalMemoryConfiguration":
					p["TotalPhysicalMemory"] = kb["MemTotal"];
					p["TotalPageFileSpace"] = kb["SwapTotal"];
					p["TotalVirtualMemory"] = kb["MemTotal"] + kb["SwapTotal"];
					p["AvailableVirtualMemory"] = kb["MemAvailable"] + kb["SwapFree"];
					break;
				case "Win32_PhysicalMemoryArray":
					p["MaxCapacity"] = kb["MemTotal"];
					p["MemoryDevices"] = 1;
					p["MemoryErrorCorrection"] = 2;
					break;
				case "Win32_PerfFormattedData_PerfOS_Memory":
					p["AvailableKBytes"] = kb["MemAvailable"];
					p["CommitLimit"] = kb["CommitLimit"] * 1024;
					p["CommittedBytes"] = kb["Committed_AS"] * 1024;
					break;
			}
			ManagementObjectCollection collection = new ManagementObjectCollection();
			collection.Objects.Add(obj);
			return collection;
		}
	}
}
