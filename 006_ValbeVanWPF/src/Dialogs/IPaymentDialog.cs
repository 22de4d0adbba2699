using ValbeVan.Entities;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// A dialog that takes one payment; Payment is set when DialogResult is true.
    /// </summary>
    public interface IPaymentDialog
    {
        PaymentModel Payment { get; }

        bool? DialogResult { get; set; }

        bool? ShowDialog();

        void DisableAmount();
    }
}
