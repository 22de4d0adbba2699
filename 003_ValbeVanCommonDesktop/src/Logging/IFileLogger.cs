using System;

namespace ValbeVan.Common.Desktop.Logging
{
	/// <summary>
	/// Callers may pass null where a logger parameter defaults to null.
	/// </summary>
	public interface IFileLogger
	{
		#region Methods

		void AddSpace();

		void ClearStaleLog();

		/// <summary>
		/// Adds a new log line
		/// </summary>
		/// <param name="ex">The Exception.</param>
		/// <param name="skipConsole">If set to <c>true</c> skip console.</param>
		void LogLine(Exception ex, bool skipConsole = true);
		void LogLine(string log, bool skipConsole = false);

		void SaveLog();

		#endregion Methods
	}
}
