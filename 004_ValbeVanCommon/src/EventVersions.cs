using System.Collections.Generic;

namespace ValbeVan.Common
{
	/// <summary>
	/// List all event versions supported by subsystem. Try to maintain it with semantic versioning.
	/// </summary>
	public static class EventVersions
	{
		/// <summary>
		/// Written into every event's Version; changing it alters what existing event types report.
		/// </summary>
		public const string Version1 = "1.0";
	}
}
