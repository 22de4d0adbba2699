/*
 * Dialog that collects a date range, a threshold and a customer count, and closes with a true
 * result only when all four inputs pass its checks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for RankingFilter.xaml
    /// </summary>
    public partial class RankingFilter
    {
        public RankingFilter()
        {
            InitializeComponent();
            // Submit is first in the array, so First() below finds it. IsDefault lets the Enter
            // key press it.
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checks run in order and only the first failure is alerted. The dates are
                // checked only for empty text.
                if (string.IsNullOrEmpty(this.txtFrom.Text))
                {
                    throw new InvalidOperationException("Please enter a start date");
                }
                if (string.IsNullOrEmpty(this.txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }
                // The threshold and the count must both pass App.IsNumeric before the dialog can
                // close.
                if (!App.IsNumeric(txtTarget.Text))
                {
                    throw new InvalidOperationException("Please enter a valid value for threshold");
                }
                if (!App.IsNumeric(txtLimit.Text))
                {
                    throw new InvalidOperationException("Please enter a valid value for no of customers");
                }
                // Setting DialogResult on a window shown as a dialog closes it and makes
                // ShowDialog return true.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
