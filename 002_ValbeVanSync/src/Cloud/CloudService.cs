/*
 * Declares CloudService, built from an IDataContext; it has no other members.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Sync.Core;
using ValbeVan.Sync.Factories;
using Newtonsoft.Json;

namespace ValbeVan.Sync.Cloud
{
	public class CloudService
	{
		public CloudService(IDataContext db)
		{
		}
	}
}
