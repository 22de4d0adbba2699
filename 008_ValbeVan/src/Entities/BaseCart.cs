/*
 * Derives a cart's money totals from three amounts that subclasses supply (gross, discount and
 * tax) and from the payment list inherited from CommonCart. Net subtracts the discount,
 * TotalWithTax adds tax only in one mode, and Outstanding and Paid compare that total with the sum
 * of payments. PaymentModel is the editable form of a payment and converts implicitly to and from
 * the Payment entity.
 */
using System;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public abstract class BaseCart : CommonCart, ICart
    {
        protected BaseCart(int storeId, TaxCalculationModes taxMode, decimal taxRate)
        {
            StoreId = storeId;
            TaxMode = taxMode;
            TaxRate = taxRate;
        }

        public int StoreId { get; }
        public TaxCalculationModes TaxMode { get; set; }
        public decimal TaxRate { get; set; }

        public abstract decimal Gross { get; }
        /// <summary>
        /// With a gross of 100 and a discount of 15, Net is 85.
        /// </summary>
        public decimal Net => Gross - Discount;

        public decimal TotalWithTax
        {
            get
            {
                // Tax is added only when the customer is not tax-exempt and the mode is
                // AfterDiscount; in every other case the total equals Net. With a net of 85 and
                // tax of 5 this returns 90 when tax applies and 85 otherwise.
                if (Customer.NoTax || TaxMode != TaxCalculationModes.AfterDiscount)
                {
                    return Net;
                }

                return Net + TotalTax;
            }
        }

        public abstract decimal Discount { get; }
        public abstract decimal TotalTax { get; }
        public decimal AmountPaid => Payments.Sum(x => x.Amount);
        /// <summary>
        /// Overpayment makes this negative; for example, 90 due with 100 paid gives -10.
        /// </summary>
        public decimal Outstanding => TotalWithTax - AmountPaid;
        /// <summary>
        /// Rounding to two places counts sub-cent leftovers as settled, so 0.004 outstanding is
        /// paid. Math.Round rounds midpoints to even by default, so 0.005 also becomes 0.00. Any
        /// negative balance of a cent or more is not paid.
        /// </summary>
        public bool Paid => Math.Round(Outstanding, 2) == 0;
    }

    public class PaymentModel
    {
        public PaymentMode Type { get; set; }
        public int AccountId { get; set; }
        public decimal Amount { get; set; }
        public decimal Cash { get; set; }
        public string Ref { get; set; }
        public string GatewayRef { get; set; }
        public string Description { get; set; }
        public int DepositId { get; set; }
        public int CustomerId { get; set; }
        public DateTime Date { get; set; }
        public PaymentExtra PaymentExtra { get; set; }
        public bool IsAuto { get; set; }

        /// <summary>
        /// Copies every field but Type, which becomes the integer TypeId. IsAuto has no counterpart
        /// on Payment.
        /// </summary>
        public static implicit operator Payment(PaymentModel model)
        {
            return new Payment
            {
                TypeId = (int)model.Type,
                Amount = model.Amount,
                Cash = model.Cash,
                Description = model.Description,
                Date = model.Date,
                AccountId = model.AccountId,
                DepositId = model.DepositId,
                Ref = model.Ref,
                GatewayRef = model.GatewayRef,
                CustomerId = model.CustomerId,
                PaymentExtra = model.PaymentExtra
            };
        }

        /// <summary>
        /// TypeId is cast straight back to PaymentMode. IsAuto keeps its default of false.
        /// </summary>
        public static implicit operator PaymentModel(Payment payment)
        {
            return new PaymentModel
            {
                Type = (PaymentMode)payment.TypeId,
                Amount = payment.Amount,
                Cash = payment.Cash,
                Description = payment.Description,
                Date = payment.Date,
                AccountId = payment.AccountId,
                DepositId = payment.DepositId,
                Ref = payment.Ref,
                GatewayRef = payment.GatewayRef,
                CustomerId = payment.CustomerId,
                PaymentExtra = payment.PaymentExtra
            };
        }
    }
}
