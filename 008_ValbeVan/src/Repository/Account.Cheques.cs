using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System.Linq;

namespace ValbeVan.Repository
{
    public partial class Account
    {
        /// <summary>
        /// Logs the cheque's new status, sets it on the cheque payment and, for a replaced cheque,
        /// adds the payment that replaces it.
        /// </summary>
        public void UpdateChequeLog(int paymentId, ChequeLog model, Payment newPayment = null)
        {
            var db = Shared.DataContext;
            model.ChequeId = paymentId;
            db.ChequeLogs.InsertOnSubmit(model);
            db.Payments.First(x => x.PaymentId == paymentId).ChequeStatus = (ChequeStatus)model.StatusId;
            if (newPayment != null)
                db.Payments.InsertOnSubmit(newPayment);
            db.SubmitChanges();
        }
    }
}
