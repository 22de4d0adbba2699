/*
 * Maps a two-character response code from the terminal's reply to a readable description, which
 * the transaction manager puts into ResponseCodeDescription. The lookup is a fixed table built
 * once, when the class is first used. Codes not in the table, and null or empty codes, give an
 * empty string rather than an error. Only the text is returned here; whether a code counts as
 * approval is decided in the transaction manager, where only "00" yields SUCCESS.
 */
using System.Collections.Generic;
/**
 * Represents common statuses and description
 */


namespace CALVONOR.ECRPlugin
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to the assembly; callers outside it
    /// see only the description text carried in TransactionData.
    /// </summary>
    static class TransactionStatusHelper
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparison, so a code must match
        /// exactly: "05" finds "Do not honor", but "5", " 05" or "b0" find nothing. The numeric
        /// codes skip 45–50, 69–74, 76, 79–89, 97 and 99, and those give an empty description.
        /// Several entries read as approvals ("10", "11", "16"), yet the manager still reports them
        /// as FAILED because it checks for "00" alone. A duplicate key added to this initializer
        /// would throw during class initialization, and every later lookup would then fail too.
        /// </summary>
        private static readonly Dictionary<string, string> Status = new Dictionary<string, string>
                                                        {
                                                            { "00", "Approved or completed successfully" },
                                                            { "01", "Refer to card issuer" },
                                                            { "02", "Refer to card issuer; special condition" },
                                                            { "03", "Invalid merchant" },
                                                            { "04", "Pick-up card" },
                                                            { "05", "Do not honor" },
                                                            { "06", "Error" },
                                                            { "07", "Pick-up card; special condition" },
                                                            { "08", "Honor with identification" },
                                                            { "09", "Request in progress" },
                                                            { "10", "Approved; partial" },
                                                            { "11", "Approved; VIP" },
                                                            { "12", "Invalid transaction" },
                                                            { "13", "Invalid amount" },
                                                            { "14", "Invalid card number" },
                                                            { "15", "No such issuer" },
                                                            { "16", "Approved; update track 3" },
                                                            { "17", "Customer cancellation" },
                                                            { "18", "Customer dispute" },
                                                            { "19", "Re-enter transaction" },
                                                            { "20", "Invalid response" },
                                                            { "21", "No action taken" },
                                                            { "22", "Suspected malfunction" },
                                                            { "23", "Unacceptable transaction fee" },
                                                            { "24", "File update not supported" },
                                                            { "25", "Unable to locate record" },
                                                            { "26", "Duplicate record" },
                                                            { "27", "File update edit error" },
                                                            { "28", "File update file locked" },
                                                            { "29", "File update failed" },
                                                            { "30", "Format error" },
                                                            { "31", "Bank not supported" },
                                                            { "32", "Completed partially" },
                                                            { "33", "Expired card; pick-up" },
                                                            { "34", "Suspected fraud; pick-up" },
                                                            { "35", "Contact acquirer; pick-up" },
                                                            { "36", "Restricted card; pick-up" },
                                                            { "37", "Call acquirer security; pick-up" },
                                                            { "38", "PIN tries exceeded; pick-up" },
                                                            { "39", "No credit account" },
                                                            { "40", "Function not supported" },
                                                            { "41", "Lost card" },
                                                            { "42", "No universal account" },
                                                            { "43", "Stolen card" },
                                                            { "44", "No investment account" },
                                                            { "51", "Not sufficient funds" },
                                                            { "52", "No check account" },
                                                            { "53", "No savings account" },
                                                            { "54", "Expired card" },
                                                            { "55", "Incorrect PIN" },
                                                            { "56", "No card record" },
                                                            { "57", "Transaction not permitted to cardholder" },
                                                            { "58", "Transaction not permitted on terminal" },
                                                            { "59", "Suspected fraud" },
                                                            { "60", "Contact acquirer" },
                                                            { "61", "Exceeds withdrawal limit" },
                                                            { "62", "Restricted card" },
                                                            { "63", "Security violation" },
                                                            { "64", "Original amount incorrect" },
                                                            { "65", "Exceeds withdrawal frequency" },
                                                            { "66", "Call acquirer security" },
                                                            { "67", "Hard capture" },
                                                            { "68", "Response received too late" },
                                                            { "75", "PIN tries exceeded" },
                                                            { "77", "Intervene; bank approval required" },
                                                            { "78", "Intervene; bank approval required for partial amount" },
                                                            { "90", "Cut-off in progress" },
                                                            { "91", "Issuer or switch inoperative" },
                                                            { "92", "Routing error" },
                                                            { "93", "Violation of law" },
                                                            { "94", "Duplicate transaction" },
                                                            { "95", "Reconcile error" },
                                                            { "96", "System malfunction" },
                                                            { "98", "Exceeds cash limit" },
                                                            { "B0", "Network Failure" },
                                                            { "B1", "Time out" }
                                                        };

        /// <summary>
        /// Returns the description for a known code and an empty string otherwise, so callers never
        /// handle null or a missing-key exception. Example: "51" yields "Not sufficient funds",
        /// while "47" yields an empty string.
        /// </summary>
        public static string GetStatusDescription(string status)
        {
            // Checked first because a Dictionary lookup throws on a null key.
            if (string.IsNullOrEmpty(status))
            {
                return string.Empty;
            }

            
            // No trimming is done, so a padded code such as "00 " falls through to the empty
            // string.
            return Status.ContainsKey(status) ? Status[status] : string.Empty;
        }
    }
}
