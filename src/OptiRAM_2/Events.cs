/*
 * Wraps one EventLog bound to the Application log and a source, registering the source when it is
 * missing; each entry carries the caller's numeric id, which frmMain takes from Share.EventCode.
 */
using System;
using System.Diagnostics;

namespace Miteno.Windows
{
	/// <summary>
	/// Writes to the Application event log under a source, creating the source when it is missing.
	/// </summary>
	public class Events
	{
		private EventLog log;

		public Events(string source)
		{
			if (!EventLog.SourceExists(source))
				EventLog.CreateEventSource(source, "Application");
			this.log = new EventLog("Application", ".", source);
		}

		public void WriteInformation(string text, int id)
		{
			this.log.WriteEntry(text, EventLogEntryType.Information, id);
		}

		public void WriteError(string text, int id)
		{
			this.log.WriteEntry(text, EventLogEntryType.Error, id);
		}

		public void CloseEventLog()
		{
			this.log.Close();
		}
	}
}
