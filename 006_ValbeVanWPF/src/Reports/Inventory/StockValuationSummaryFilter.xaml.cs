/*
 * Dialog that collects a valuation date, type and store for the stock valuation summary. Both
 * combos are filled from the repository and preselected from the indexes the caller passes in. Its
 * only confirm path is a Submit button, which closes the dialog with true once a date has been
 * selected. Type and Store expose the selected items.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StockValuationSummaryFilter.xaml
    /// </summary>
    public partial class StockValuationSummaryFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public StockValuationSummaryFilter(DateTime date, int typeIndex, int storeIndex)
        {
            InitializeComponent();
            cmbType.ItemsSource = Report.GetStockValuationSummaryKeys();
            cmbStores.ItemsSource = Report.GetStores();
            txtDate.SelectedDate = date;
            // Item sources are assigned before the indexes, so the indexes select among the loaded
            // items.
            cmbType.SelectedIndex = typeIndex;
            cmbStores.SelectedIndex = storeIndex;

            // Submit is placed first so that First() attaches the handler to it and not to
            // CancelButton.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// These return null when nothing is selected, and callers that read Store.Id need a store
        /// to be selected.
        /// </summary>
        public ListItem Type { get { return cmbType.SelectedItem as ListItem; } }
        public ListItem Store { get { return cmbStores.SelectedItem as ListItem; } }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When validation fails, an alert is shown and DialogResult stays unset, so the
                // dialog stays open.
                if (!txtDate.SelectedDate.HasValue) throw new InvalidOperationException("Please select a date");
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
