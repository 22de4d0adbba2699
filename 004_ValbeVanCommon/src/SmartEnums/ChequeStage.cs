using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.SmartEnums
{
    /// <summary>
    /// Cheque stages carry a number from 1 to 5 and a flag marking whether the cheque can still
    /// move on.
    /// </summary>
    public sealed class ChequeStage : SmartEnum<ChequeStage>
    {
        public static readonly ChequeStage Registered = new ChequeStage("Registered", 1, false);
        public static readonly ChequeStage Processing = new ChequeStage("Processing", 2, false);
        /// <summary>
        /// Cleared, Bounced and Cancelled are the terminal stages; Registered and Processing are
        /// not.
        /// </summary>
        public static readonly ChequeStage Cleared = new ChequeStage("Cleared", 3, true);
        public static readonly ChequeStage Bounced = new ChequeStage("Bounced", 4, true);
        public static readonly ChequeStage Cancelled = new ChequeStage("Cancelled", 5, true);

        /// <summary>
        /// indicates if it is the last stage in the life cycle of a cheque
        /// which means no more stage or step can follow after it.
        /// </summary>
        public bool IsTerminal { get; }

        private ChequeStage(string name, int value, bool isTerminal) : base(name, value)
        {
            IsTerminal = isTerminal;
        }
    }
}
