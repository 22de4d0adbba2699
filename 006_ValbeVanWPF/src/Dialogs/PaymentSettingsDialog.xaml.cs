/*
 * Lets the user turn three payment options on or off and save them. The constructor loads the
 * stored configuration once and copies its flags into the checkboxes. Submit writes the checkbox
 * states back into that same config object and saves them through the repository. It then reloads
 * the configuration into App.Config and closes the dialog with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for PaymentSettingsDialog.xaml
    /// </summary>
    public partial class PaymentSettingsDialog : ModernDialog
    {
        private readonly Misc rep = new Misc();
        private readonly AppConfig _model;
        public PaymentSettingsDialog()
        {
            InitializeComponent();
            // This instance is kept for the dialog's lifetime, and Submit_Click modifies and saves
            // it instead of building a new config.
            _model = rep.GetConfig();
            chkEnableAutoPayments.IsChecked = _model.EnableAutoPayments;
            chkAutomateBankTransactions.IsChecked = _model.AutomateBankTransactions;
            chkBankControl.IsChecked = _model.EnableBankPaymentControl;

            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _model.EnableBankPaymentControl = chkBankControl.IsChecked.Value;
                _model.EnableAutoPayments = chkEnableAutoPayments.IsChecked.Value;
                _model.AutomateBankTransactions = chkAutomateBankTransactions.IsChecked.Value;
                rep.UpdatePaymentSettings(_model);

                // Reloading after the update means App.Config holds the saved values, not the
                // locally edited object.
                App.Config = rep.GetConfig();
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // On any failure DialogResult is not set, so the dialog stays open and the user
                // can retry or cancel.
                App.Alert(ex.Message);
            }
        }
    }
}
