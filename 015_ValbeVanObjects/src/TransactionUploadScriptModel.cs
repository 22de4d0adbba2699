/*
 * Holds the upload and verify scripts for transactions and builds the SQL that marks verified
 * journals as synced in the local database.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Objects
{
    public class TransactionUploadScriptModel
    {
        public string UploadScript { get; set; }

        public string VerifyScript { get; set; }

        public string GetLocalUpdateScript(List<string> verifiedIds)
        {
            // An empty list returns an empty string rather than the invalid statement "IN ()";
            // callers should treat an empty result as nothing to run.
            if (verifiedIds.Count <= 0) return string.Empty;
            // Each Id is quoted and its apostrophes are doubled, and a null Id becomes ''. For
            // example, ["a", "b'c"] gives "... IN ('a','b''c');".
            return "UPDATE Journals SET Synced = 1 WHERE UniversalId IN (" + string.Join(",", verifiedIds.Select(x => "'" + (x ?? string.Empty).Replace("'", "''") + "'")) + ");";
        }
    }
}
