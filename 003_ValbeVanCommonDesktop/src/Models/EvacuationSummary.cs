/*
 * Holds one staff member's totals for a date range: sales, refunds, deposits, tax, coupons and an
 * amount per payment method, plus derived net sales and balance.
 */
using System;

namespace ValbeVan.Common.Desktop.Models
{
    public class EvacuationSummary
    {
        public DateTime Date { get; set; }


        public int StaffId { get; set; }

        public string StaffUId { get; set; }
        public string FullName { get; set; }


        public decimal TotalAmount { get; set; }

        public decimal TotalSales { get; set; }

        public decimal TotalRefund { get; set; }

        public decimal TotalDeposit { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalCoupon { get; set; }

        public decimal CashAccount { get; set; }

        public decimal TotalCashPayment { get; set; }

        public decimal TotalCardPayment { get; set; }

        public decimal TotalChequePayment { get; set; }

        public decimal TotalCreditPayment { get; set; }

        public decimal TotalBankPayment { get; set; }

        public decimal TotalWebPayment { get; set; }

        public decimal TotalEvacuated { get; set; }



        public decimal NetSales
        {
            // TotalSales 500 with TotalRefund 50 gives 450. The empty setter lets code assign the
            // property without changing anything.
            get { return TotalSales - TotalRefund; }
            set { }
        }

        public decimal Balance
        {
            // Cash payments minus TotalEvacuated, so 300 and 200 give 100. This setter also
            // discards any value assigned to it.
            get { return TotalCashPayment - TotalEvacuated; }
            set { }
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
