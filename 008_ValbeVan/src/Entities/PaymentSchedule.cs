/*
 * Turns a repayment schedule into a PaymentPlan with equal installments whose due dates step from
 * StartDate by the chosen interval. CreditInterest separately works out percentage interest on an
 * amount.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Entities
{
    public class PaymentSchedule
    {
        public Interval Interval { get; set; }
        public decimal Amount { get; set; }
        public int Installments { get; set; }
        public DateTime StartDate { get; set; }

        public PaymentPlan GetPaymentPlan(int customerId, DateTime date, string username)
        {
            var plan = new PaymentPlan { CustomerId = customerId, Date = date, EnteredBy = username, IntervalId = (int)Interval, StartDate = StartDate };

            // A zero or negative Installments count adds no rows, so Amount is never divided by
            // zero here.
            for(int i = 0; i < Installments; i++)
            {
                // Decimal division can leave a remainder, so 100 over 3 installments gives
                // 33.333... each, and the rounded rows may not add back to exactly Amount.
                plan.Installments.Add(new Installment { Amount = Amount / Installments, DueDate = GetNextDate(i) });
            }
            return plan;
        }

        /// <summary>
        /// Index 0 is always StartDate itself. AddMonths keeps to the end of a shorter month, so a
        /// start on the 31st that steps one month lands on that month's last day.
        /// </summary>
        private DateTime GetNextDate(int index)
        {
            switch (Interval)
            {
                case Interval.Daily:
                    return StartDate.AddDays(index);
                case Interval.Weekly:
                    return StartDate.AddDays(7 * index);
                case Interval.Biweekly:
                    return StartDate.AddDays(14 * index);
                case Interval.Monthly:
                    return StartDate.AddMonths(1 * index);
                case Interval.Bimonthly:
                    return StartDate.AddMonths(2 * index);
                case Interval.Quarterly:
                    return StartDate.AddMonths(3 * index);
                case Interval.Semiannual:
                    return StartDate.AddMonths(6 * index);
                case Interval.Annual:
                    return StartDate.AddYears(1 * index);
                // An interval not listed here gives every installment the same due date,
                // StartDate.
                default:
                    return StartDate;
            }
        }
    }

    public class CreditInterest
    {
        public decimal Rate { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Rate is a percentage, so Rate 5 on Amount 200 gives a Value of 10 and a Total of 210.
        /// </summary>
        public decimal Value { get { return (Rate * Amount) / 100; } }
        public decimal Total { get { return Amount + Value; } }
    }
}
