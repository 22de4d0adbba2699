/*
 * Holds the application settings that are serialized to JSON: the selected store, default ids,
 * printers, and a list of database connections with the index of the active one. It also builds
 * display names for connections from their connection strings.
 */
using Newtonsoft.Json;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Linq;

namespace ValbeVan
{
	public class AppSettings
	{
		public SalesStore Store { get; set; }
		public int ConnectionIndex { get; set; }
		public List<Connection> Connections { get; set; }

		public int DefaultPriceProfileId { get; set; }
		public int DefaultSupplyStoreId { get; set; }
		public int DefaultDepartmentId { get; set; }
		public ProformaSource ProformaSource { get; set; }

		public PrintSettings ReceiptPrinter { get; set; }
		public PrintSettings BarcodePrinter { get; set; }

		public Printer LoginPrinter { get; set; }

		/// <summary>
		/// Not persisted: it is worked out from Connections and ConnectionIndex each time, and
		/// gives null when the list is empty.
		/// </summary>
		[JsonIgnore]
		public Connection Connection
		{
			get
			{
				if ( !Connections.Any() )
				{
					return null;
				}
				else
				{
					return GetConnection( ConnectionIndex );
				}
			}
		}

		private Connection GetConnection( int index )
		{
			try
			{
				// An index outside the list, such as 5 with two connections or -1, throws here and
				// falls back to the first connection.
				return Connections.ToArray()[index];
			}
			catch
			{
				return Connections.FirstOrDefault();
			}
		}
	}

	public class Connection
	{
		public Connection()
		{

		}

		public Connection( string connectionString )
		{
			ConnectionString = connectionString;
			Name = GetConnectionName( connectionString );
		}

		public string Name { get; set; }
		public string ConnectionString { get; set; }

		public override string ToString()
		{
			return Name;
		}

		public static string GetConnectionName( string connectionString )
		{
			var builder = new SqlConnectionStringBuilder( connectionString );
			// For example, catalog "sales" with data source "." gives "SALES ON THIS SERVER",
			// while data source "srv01" gives "SALES ON SRV01".
			return builder.InitialCatalog.ToUpper() + " ON " + ( builder.DataSource == "." ? "THIS SERVER" : builder.DataSource.ToUpper() );
		}
	}
}
