/*
 * Checks Account.DeleteAsset by reading its body from Account.cs and taking each interpolated
 * sb.AppendLine string. Its placeholders are filled from fixed ids, and each statement is applied
 * to two in-memory tables: journal payment ids, and deposits mapped to their JournalId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class AccountTests
    {
        [Fact]
        public void DeleteAsset_UnlinksOnlyTheDepositOfItsSupplierPayment()
        {
            // Account.DeleteAsset runs its raw statements (sb) on the server; they are read from the source and run
            // here on the two tables they name. Asset 7 (its journal 7) was paid by payment journal 9 from deposit 3;
            // deposit 7 paid sale journal 12.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ValbeVan.sln"))) dir = dir.Parent;
            var source = File.ReadAllText(Path.Combine(dir.FullName, "008_ValbeVan", "src", "Repository", "Account.cs"));
            // The lazy match stops at the first #endregion after the signature.
            var method = Regex.Match(source, @"public void DeleteAsset\(int id\)[\s\S]*?#endregion").Value;
            var values = new Dictionary<string, int> { ["asset.Id"] = 7, ["journalPayment.JournalId"] = 9 };
            var journalPayments = new List<int> { 7, 9, 12 };
            var deposits = new Dictionary<int, int?> { [3] = 9, [7] = 12 };

            foreach (Match line in Regex.Matches(method, @"sb\.AppendLine\(\$""(.*)""\);"))
            {
                // A placeholder missing from values throws KeyNotFoundException.
                var sql = Regex.Replace(line.Groups[1].Value, @"\{([\w.]+)\}", x => values[x.Groups[1].Value].ToString());
                // Any statement that is not one of these two forms fails at the next assert, with
                // the SQL as the message.
                var m = Regex.Match(sql, @"^(?:DELETE FROM JournalPayments|UPDATE BankDeposits SET JournalId = NULL) WHERE \((Id|JournalId) = (\d+)\)$");
                Assert.True(m.Success, sql);
                var value = int.Parse(m.Groups[2].Value);
                // For the deposit update, an Id filter matches a deposit's key and a JournalId
                // filter matches its value.
                if (sql.StartsWith("DELETE")) journalPayments.Remove(value);
                else foreach (var deposit in deposits.Where(x => (m.Groups[1].Value == "Id" ? x.Key : x.Value) == value).ToList()) deposits[deposit.Key] = null;
            }

            // Deleting ids 7 and 9 leaves 12, and only deposit 3, whose JournalId was 9, is
            // cleared.
            Assert.Equal(new[] { 12 }, journalPayments);
            Assert.Equal(new int?[] { null, 12 }, new[] { deposits[3], deposits[7] });
        }
    }
}
