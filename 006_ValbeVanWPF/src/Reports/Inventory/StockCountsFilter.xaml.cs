/*
 * Dialog for choosing one stock count session from a list shown newest first and narrowed as the
 * search text changes. Submit closes it only when a row is selected, and the caller reads the
 * choice afterwards through Session.
 */
namespace ValbeVan.WPF.Reports.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq;
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Data;

    public partial class StockCountsFilter : ModernDialog
    {
        private readonly List<StockCountSessionView> _sessions;
        public StockCountSessionView Session
        {
            get { return (StockCountSessionView)lst.SelectedItem; }
        }

        public StockCountsFilter(List<StockCountSessionView> sessions)
        {
            InitializeComponent();
            _sessions = sessions;
            lst.ItemsSource = _sessions.OrderByDescending(x => x.StartDate);
            Buttons = new[]
            {
                new Button {Content = "Submit", IsDefault = true},
                CancelButton
            };
            // Buttons.First() is the Submit button created just above, so Submit_Click is wired to
            // it alone.
            Buttons.First().Click += Submit_Click;
        }

        public void Search()
        {
            // Filters the full original list each time, so clearing the text brings back every
            // session. Only the query is lower-cased before the Contains test on Tags.
            lst.ItemsSource = _sessions.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).OrderByDescending(x => x.StartDate);
        }

        private void txtQ_OnTextChanged(object sender, string e)
        {
            Search();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selection an alert is shown and DialogResult stays unset, so the
                // dialog remains open.
                if (lst.SelectedItem == null)
                    throw new InvalidOperationException("Please select a count session from the list");

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
