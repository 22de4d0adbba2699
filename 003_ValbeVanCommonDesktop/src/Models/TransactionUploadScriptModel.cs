/*
 * Holds upload and verify scripts and builds the SQL that sets Synced on verified journal rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Desktop.Models
{
    public class TransactionUploadScriptModel
    {
        public string UploadScript { get; set; }

        public string VerifyScript { get; set; }

        public string GetLocalUpdateScript(List<string> verifiedIds)
        {
            if (verifiedIds.Count <= 0)
            {
                return string.Empty;
            }
            // Quotes each id and doubles any single quotes inside it, so a and b'c give IN
            // ('a','b''c'). An empty list returns an empty string instead.
            return "UPDATE Journals SET Synced = 1 WHERE UniversalId IN (" + string.Join(",", verifiedIds.Select(x => $"'{x?.Replace("'", "''")}'")) + ");";
        }
    }

    public class TransactionUploadBatchModel
    {
        public int TypeId { get; set; }

        public string Id { get; set; }

        public string UploadScript { get; set; }
    }
}
