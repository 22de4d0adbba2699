/*
 * Per-staff totals for one period, with two derived amounts. NetSales is TotalSales minus
 * TotalRefund, and Balance is TotalCashPayment minus TotalEvacuated. Their setters do nothing, so
 * assigned values, for example from a deserializer, are dropped and the derived value is always
 * read back.
 */
using System;
namespace ValbeVan.Objects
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

        public decimal NetSales { get { return (TotalSales - TotalRefund); } set { } }

        public decimal Balance 
        { 
            // For example, 500 in cash payments with 320 evacuated gives a Balance of 180.
            get { return (TotalCashPayment - TotalEvacuated); }
            set { } 
        }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
