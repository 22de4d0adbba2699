namespace ValbeVan.Entities
{
    /// <summary>
    /// One row of Report.GetRPSummary (a query result, not a table).
    /// </summary>
    public class RPSummary
    {
        public decimal Balance { get; set; }

        public decimal Credit { get; set; }

        public decimal Debit { get; set; }

        public string Description { get; set; }

        public decimal Payable { get; set; }

        public decimal Receivable { get; set; }
    }
}
