/*
 * Edits the sales configuration loaded once from the Misc repository into _model. The constructor
 * copies the stored values into the controls. Submit validates the text fields, copies them back,
 * saves through the repository and reloads App.Config from it. It then starts InsertProfilePrices
 * on a background task.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for SalesSettingsDialog.xaml
    /// </summary>
    public partial class SalesSettingsDialog :
         FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        readonly Misc rep; readonly AppConfig _model;

        public SalesSettingsDialog() : base()
        {
            rep = new Misc();
            InitializeComponent();
            // The loaded config is kept in _model and updated in place on submit, so fields this
            // dialog does not edit are saved back unchanged.
            _model = rep.GetConfig();

            var payModes = Shared.GetPaymentModes();
            cmbRefundPaymentModes.ItemsSource = payModes;

            PaymentMode[] refPaymtModes = _model.GetRefundPaymentTypes();
            // Each stored refund mode is selected by matching its numeric value to a ListItem Id.
            // First throws if a stored mode has no entry in the list.
            foreach (var mode in refPaymtModes)
            {
                cmbRefundPaymentModes.SelectedItems.Add(
                    payModes.First(x => x.Id == (int)mode));
            }

            // The transfer section is only made visible here, for admins, so for everyone else it
            // keeps whatever visibility the markup gives it.
            if (App.CurrentUser.IsAdmin) wrpTransfer.Visibility = Visibility.Visible;

            this.chkEnableInterest.IsChecked = _model.ChargeCreditInterest;
            this.canvInterest.Visibility = _model.ChargeCreditInterest ? Visibility.Visible : Visibility.Collapsed;

            this.txtProfileRounding.Text = _model.ProfilePriceRounding.ToString("0");
            this.txtTransferMarkup.Text = _model.TransferMarkup.ToString("0");
            // The tax modes are listed in TaxCalculationModes order, so the index is the stored mode.
            this.cmbTaxMode.SelectedIndex = _model.TaxCalculationMode;
            this.txtTaxRate.Text = _model.TaxRate.ToString("N2");
            this.txtInterestRate.Text = _model.InterestRate.ToString("N2");

            // The default Buttons are replaced by Submit and the existing Cancel button, so Enter
            // triggers Submit_Click.
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void chkEnableInterest_Click(object sender, RoutedEventArgs e)
        {
            this.canvInterest.Visibility = chkEnableInterest.IsChecked.Value ?
                Visibility.Visible : Visibility.Collapsed;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errs = new List<string>();
                if (!App.IsNumeric(this.txtProfileRounding.Text)) errs.Add("please enter a valid rounding value");
                if (!App.IsNumeric(this.txtTransferMarkup.Text)) errs.Add("please enter a transfer markup value");
                if (this.cmbTaxMode.SelectedIndex < 0) errs.Add("please select a valid tax calculation mode");
                if (!App.IsNumeric(this.txtTaxRate.Text)) errs.Add("please enter a valid tax rate");
                if (chkEnableInterest.IsChecked.GetValueOrDefault() && !App.IsNumeric(this.txtInterestRate.Text)) errs.Add("please enter a valid interest rate");

                // All validation messages are gathered first and raised as one exception, so the
                // catch below shows them together in a single alert.
                if (errs.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errs));

                _model.ChargeCreditInterest = chkEnableInterest.IsChecked.Value;
                _model.ProfilePriceRounding = Convert.ToInt32(txtProfileRounding.Text);
                _model.TransferMarkup = Convert.ToInt32(txtTransferMarkup.Text);
                _model.TaxCalculationMode = this.cmbTaxMode.SelectedIndex;
                _model.TaxRate = Convert.ToDecimal(txtTaxRate.Text);
                _model.ChargeCreditInterest = chkEnableInterest.IsChecked.Value;
                _model.InterestRate = Convert.ToDecimal(txtInterestRate.Text);

                // Refund modes are stored as comma-separated ids, e.g. "1,3". With nothing
                // selected, Cash and Credit are stored.
                _model.RefundPaymentTypes = cmbRefundPaymentModes.SelectedItems.Count > 0 ?
                    string.Join(",", cmbRefundPaymentModes.SelectedItems.Cast<ListItem>().Select(x => x.Id)) :
                    string.Format("{0},{1}", (int)PaymentMode.Cash, (int)PaymentMode.Credit);

                rep.UpdateConfig(_model);
                // The config is reloaded after the update so that App.Config reflects what the
                // repository now holds.
                App.Config = rep.GetConfig();

                // Profile prices are rebuilt without waiting, so the dialog closes while that work
                // may still be running.
                Task.Run(() => { Shared.InsertProfilePrices(); });
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
       
    }
}
