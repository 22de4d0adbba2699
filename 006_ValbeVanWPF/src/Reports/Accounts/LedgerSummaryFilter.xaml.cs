/*
 * Dialog that gathers ledger summary filter choices: the caller fills and reads its type combo and
 * search box, and Submit only sets DialogResult to true, which closes the window and tells the
 * caller to apply them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for LedgerSummaryFilter.xaml
    /// </summary>
    public partial class LedgerSummaryFilter : ModernDialog
    {
        public LedgerSummaryFilter()
        {
            InitializeComponent();
            // define the dialog buttons
            Buttons = new Button[] {
                new Button { Content = "Submit", IsDefault = true },
                CancelButton
            };
            // Buttons.First() is the Submit button built above, not CancelButton.
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
