/*
 * Edits the password-expiry setting of the app config. On open, a stored day count above zero
 * ticks the checkbox and is shown as a value plus a period unit through Period. Zero shows the
 * feature off. On Submit the value and unit are turned back into days, or 0 when expiry is off.
 * The result is saved through Shared.UpdateConfigSetting, and App.Config is reloaded from the
 * repository.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for SecuritySettingsDialog.xaml
    /// </summary>
    public partial class SecuritySettingsDialog : ModernDialog
    {
        private readonly Misc rep;
        private readonly AppConfig _model;
        public SecuritySettingsDialog()
        {
            // The repository is created before InitializeComponent and stays in use to reload the
            // config after saving.
            rep = new Misc();
            InitializeComponent();
            _model = rep.GetConfig();
            List<ListItem> list = Shared.GetPeriodOptions().ToList();
            cmbPeriod.ItemsSource = list;
            // A positive day count means expiry is on. Period splits it into the value and unit
            // shown in the form.
            if (_model.PasswordDaysToExpire > 0)
            {
                this.chkEnablePasswordExpiry.IsChecked = true;
                Period period = new Period(_model.PasswordDaysToExpire);
                this.txtPeriod.Text = period.Value.ToString();
                // First throws if the bound period list has no option with Period's id.
                this.cmbPeriod.SelectedItem = list.First(x => x.Id == (int)period.Option);
            }
            else
            {
                this.txtPeriod.Text = "0";
                this.cmbPeriod.SelectedIndex = 0;
            }
            // Called directly to match the panel's visibility to the checkbox's initial state. The
            // event args are unused, so null is passed.
            chkEnablePasswordExpiry_Click(this, null);

            //  Buttons
            base.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void chkEnablePasswordExpiry_Click(object sender, RoutedEventArgs e)
        {
            // The input panel is shown only while expiry is on.
            canv.Visibility = this.chkEnablePasswordExpiry.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        }

        //  Submit
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //  Validate input
                if (chkEnablePasswordExpiry.IsChecked.Value)
                {
                    List<string> errors = new List<string>();
                    if (!int.TryParse(txtPeriod.Text, out int periodValue) || periodValue <= 0)
                    {
                        errors.Add("Please enter a valid value for period.");
                    }
                    if (cmbPeriod.SelectedIndex < 0)
                    {
                        errors.Add("Please select a valid period option.");
                    }
                    if (errors.Count > 0)
                    {
                        throw new InvalidOperationException(String.Join(Environment.NewLine, errors));
                    }
                    //  Set days to expire
                    Period period = new Period(periodValue, (PeriodOptions)((ListItem)cmbPeriod.SelectedItem).Id);
                    _model.PasswordDaysToExpire = period.Days;
                }
                else
                {
                    // Zero is the stored marker for "expiry off", which the constructor reads
                    // back.
                    _model.PasswordDaysToExpire = 0;
                }
                //  Update config
                Shared.UpdateConfigSetting("PasswordDaysToExpire", _model.PasswordDaysToExpire);
                //  Reload config
                App.Config = rep.GetConfig();
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
    }
}
