/*
 * Loads the application configuration, shows its loyalty switch and three amounts for editing, and
 * saves them back. The constructor fills the controls from the AppConfig held in _model, and the
 * checkbox handler shows or hides the amount panel. Submit checks the amounts only when loyalty is
 * enabled, then writes the edited config through the repository. It then replaces App.Config with
 * a fresh read so the rest of the app sees the saved values.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Button = System.Windows.Controls.Button;
using ValbeVan.Entities;
using ValbeVan.Repository;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    public partial class LoyaltySetupDialog
    {
        private readonly Misc rep = new Misc();
        private AppConfig _model;

        public LoyaltySetupDialog()
        {
            InitializeComponent();

            _model = rep.GetConfig();
            chkEnableLoyalty.IsChecked = _model.EnableLoyalty;
            canv.Visibility = _model.EnableLoyalty ? Visibility.Visible : Visibility.Collapsed;
            // N2 gives two decimals with group separators, so under an en-US culture a threshold
            // of 1500 shows as 1,500.00.
            txtLoyaltyThreshold.Text = _model.LoyaltyThreshold.ToString("N2");
            txtLoyaltyPointValue.Text = _model.LoyaltyPointValue.ToString("N2");
            txtLoyaltyCouponValue.Text = _model.LoyaltyCouponValue.ToString("N2");
            Buttons = new[]
                      {
                          new Button
                          {
                              Content = "Submit",
                              IsDefault = true
                          },
                          CancelButton
                      };
            Buttons.First().Click += Submit_Click;
        }

        private void chkEnableLoyalty_Click(object sender, RoutedEventArgs e)
        {
            canv.Visibility = (bool)chkEnableLoyalty.IsChecked ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When loyalty is turned off, the amount fields are neither checked nor copied, so
                // the amounts saved are the ones originally loaded.
                _model.EnableLoyalty = (bool)chkEnableLoyalty.IsChecked;
                if (_model.EnableLoyalty)
                {
                    var errors = new List<string>();
                    if (!App.IsNumeric(txtLoyaltyThreshold.Text))
                    {
                        errors.Add("please a valid loyalty threshold");
                    }
                    if (!App.IsNumeric(txtLoyaltyPointValue.Text))
                    {
                        errors.Add("please a valid loyalty point value");
                    }
                    if (!App.IsNumeric(txtLoyaltyCouponValue.Text))
                    {
                        errors.Add("please a valid loyalty coupon value");
                    }
                    // Every failed field is collected first, so one alert lists all problems on
                    // separate lines.
                    if (errors.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                    _model.LoyaltyPointValue = Convert.ToDecimal(txtLoyaltyPointValue.Text);
                    _model.LoyaltyCouponValue = Convert.ToDecimal(txtLoyaltyCouponValue.Text);
                    _model.LoyaltyThreshold = Convert.ToDecimal(txtLoyaltyThreshold.Text);
                }
                rep.UpdateConfig(_model);
                // App.Config is replaced with a new read from the repository after the update, not
                // with _model itself.
                App.Config = rep.GetConfig();
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
