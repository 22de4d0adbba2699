/*
 * Dialog with a Submit button, which Enter also triggers as the default, and the standard Cancel
 * button; callers check DialogResult after ShowDialog.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    public partial class BalanceSheetFilter : ModernDialog
    {
        public BalanceSheetFilter()
        {
            InitializeComponent();

            this.Buttons = new Button[]
            {
                new Button { Content = "Submit", IsDefault = true }, CancelButton
            };
            this.Buttons.First().Click += Submit_Click;
        }
        public IEnumerable<ListItem> Types { get; set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult to true closes the dialog and reports acceptance to the
                // caller.
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }

        }
    }
}
