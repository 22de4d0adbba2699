/*
 * Dialog that collects a date range, transfer type and outlet for the transfer summary. The type
 * and outlet combos are filled from the repository and preselected from the caller's indexes, and
 * both dates are prefilled. Submit closes the dialog with true only when both date boxes have
 * text. Type and Outlet return the selected ListItem, or null when there is none.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.WPF.Customs;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for TransferSummaryFilter.xaml
    /// </summary>
    public partial class TransferSummaryFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public TransferSummaryFilter(DateTime from, DateTime to, int typeIndex, int outletIndex)
        {
            InitializeComponent();
            cmbType.ItemsSource = Report.GetTransferSummaryKeys();
            cmbOutlet.ItemsSource = Report.GetOutlets();
            txtFrom.SelectedDate = from;
            txtTo.SelectedDate = to;
            // The indexes are set after the item sources so they refer to the loaded lists.
            cmbType.SelectedIndex = typeIndex;
            cmbOutlet.SelectedIndex = outletIndex;

            // Submit comes first so the handler attached through First() lands on it, while
            // CancelButton keeps its built-in behaviour.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        
        public ListItem Type { get { return cmbType.SelectedItem as ListItem; } }
        public ListItem Outlet { get { return cmbOutlet.SelectedItem as ListItem; } }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // These checks only look at the pickers' text for emptiness; the two dates are not
                // compared with each other.
                if (string.IsNullOrEmpty(txtFrom.Text)) throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text)) throw new InvalidOperationException("Please enter an end date");
                // Setting DialogResult closes the dialog; when a check fails it is never reached,
                // so the dialog stays open after the alert.
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
