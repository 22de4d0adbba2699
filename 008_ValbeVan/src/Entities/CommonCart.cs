/*
 * Holds the state that all carts share: an identifier, the customer, payment options and the
 * payment list. Payments can be read but not changed from outside. AddPayment is the only way to
 * add to the list and it validates each new payment; ClearPayments empties it. GetPayments maps
 * the current list to Payment entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public abstract class CommonCart
    {
        protected CommonCart()
        {
            _payments = new List<PaymentModel>();
            // Starting with a customer means Customer is not null before any SetCustomer call, and
            // BaseCart reads Customer.NoTax.
            Customer = new SimpleCustomer();
            // The file-time prefix orders ids by creation time, and the GUID keeps ids from the
            // same tick apart.
            CartId = $"{DateTime.Now.ToFileTime()}:{Guid.NewGuid()}";

        }

        public string CartId { get; }
        public bool IsSubmitting { get; set; }
        private List<PaymentModel> _payments;
        /// <summary>
        /// This exposes the live list. AddPayment and ClearPayments may swap in a new list, so a
        /// reference taken earlier can go stale.
        /// </summary>
        public IReadOnlyList<PaymentModel> Payments => _payments;
        public SimpleCustomer Customer { get; private set; }
        public bool IncludePaymentSchedule { get; set; }
        public PaymentSchedule PaymentSchedule { get; set; }
        public bool ChargeInterest { get; set; }
        public CreditInterest CreditInterest { get; set; }
        public string FileName { get; set; }
        public PrintSize PrintSize { get; set; }

        public void SetCustomer(CustomerModel customer)
        {
            SetCustomer(customer.ToSimple());
        }

        public void SetCustomer(SimpleCustomer customer)
        {
            // A null argument leaves the current customer in place rather than clearing it.
            if (customer != null)
            {
                Customer = customer;
            }
        }

        public void SetCustomer(string customerName = null)
        {
            // Builds a walk-in customer with id 0, named "Cash Customer" unless a name is given.
            Customer = new SimpleCustomer(0, customerName ?? "Cash Customer");
        }

        public void AddPayment(PaymentModel payment)
        {
            if (payment == null)
            {
                throw new InvalidOperationException("Payment to be added cannot be empty");
            }

            if (payment.Amount == 0)
            {
                throw new InvalidOperationException("Payment amount cannot be zero or empty");
            }

            // A cash payment must record the cash handed over, which is kept apart from Amount.
            if (payment.Type == PaymentMode.Cash && payment.Cash == 0)
            {
                throw new InvalidOperationException("Cash received cannot be zero or empty");
            }

            // The duplicate check runs only for deposit payments. It rejects a payment whose Ref
            // matches any existing Ref, ignoring case, or whose DepositId is already present. A
            // null Ref on the new payment never matches.
            if (payment.DepositId > 0)
            {
                if (_payments.Any(x => x.Ref != null && x.Ref.ToLower() == payment.Ref?.ToLower()) || _payments.Any(x => x.DepositId == payment.DepositId))
                {
                    throw new InvalidOperationException("Duplicate payment reference or deposit");
                }
            }

            // A cart holds at most one cash and one points payment. Adding cash 20 and then cash
            // 30 leaves a single cash payment of 30. The filter builds a new list.
            if (payment.Type == PaymentMode.Cash)
            {
                _payments = _payments.Where(x => x.Type != PaymentMode.Cash).ToList();
            }

            if (payment.Type == PaymentMode.Points)
            {
                _payments = _payments.Where(x => x.Type != PaymentMode.Points).ToList();
            }
            _payments.Add(payment);
        }

        public void ClearPayments()
        {
            _payments = new List<PaymentModel>();
        }

        public List<Payment> GetPayments()
        {
            // Each payment is mapped through CreatePayment, keeping the list order.
            return Payments.Select(x => CreatePayment(x)).ToList();
        }

        private static Payment CreatePayment(PaymentModel model)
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
                CustomerId = model.CustomerId,
                PaymentExtra = model.PaymentExtra
            };
        }
    }

}
