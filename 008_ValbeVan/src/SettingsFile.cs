/*
 * Persists AppSettings through the PersistFile base with a FileProvider, and supplies defaults
 * with price profile -1, a local proforma source and an empty, non-null connection list.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Desktop.Common;
using System.Collections.Generic;
using ValbeVan.Common.Desktop.Storage;

namespace ValbeVan
{
	public class SettingsFile : PersistFile<AppSettings>
	{
		public SettingsFile( string path, string filename )
			: base( path, filename, new FileProvider() )
		{

		}

		public override AppSettings GetDefault()
		{
			return new AppSettings
			{
				DefaultPriceProfileId = -1,
				ProformaSource = ProformaSource.Local,
				Connections = new List<Connection>()
			};
		}
	}
}
