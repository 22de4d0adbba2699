/*
 * Reprints a past sale or sale return by receipt number. The constructor offers up to ten recent
 * Sales and SalesReturn receipt numbers as suggestions in the receipt box, which shows placeholder
 * text while empty and unfocused. Searching loads the journal for the entered number into
 * Transaction, lists its items and shows the customer. Print then sends that stored Transaction to
 * a receipt or waybill printout, chosen by the index of the print combo.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    ///     <summary>
    ///     Interaction logic for ReprintDialog.xaml
    ///     </summary>
    public partial class ReprintDialog
    {
        /// <summary>
        /// The placeholder text doubles as a sentinel value, so searching with the
        /// placeholder still showing does nothing.
        /// </summary>
        private readonly Stocks _rep = new Stocks();
        private readonly string _placeholderText;

        public ReprintDialog()
        {
            _placeholderText = "Enter Receipt No...";
            InitializeComponent();

            txtReceipt.Text = _placeholderText;
            txtReceipt.ItemsSource =
                _rep.GetRecentTransactions(10, JournalTypes.Sales, JournalTypes.SalesReturn).Select(x => x.ReceiptNo).ToList();
            Buttons = new[] { new Button { Content = "Print", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private Journal Transaction { get; set; }

        protected List<CartItem> Sales
        {
            // Casts back to the List that the setter assigned.
            get { return (List<CartItem>)lstSales.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same list object
                // is assigned again.
                lstSales.ItemsSource = null;
                lstSales.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstSales.ItemsSource).Refresh();
            }
        }

        private void txtReceipt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the placeholder is cleared, so typed text survives a return of focus.
            if (txtReceipt.Text == _placeholderText)
            {
                txtReceipt.Text = string.Empty;
            }
        }

        private void txtReceipt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtReceipt.Text))
            {
                txtReceipt.Text = _placeholderText;
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // While the placeholder is showing, the search is skipped and the previous
                // Transaction stays in place.
                if (txtReceipt.Text != _placeholderText)
                {
                    Transaction = _rep.GetJournal(txtReceipt.Text);
                    Sales = Transaction.AllItems.ToList();
                    txtCustomer.Text = Transaction.CustomerName;
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup or from the list update shows this same not-found
                // message, whatever its cause.
                App.Alert("No transaction was found with the receipt number entered, please enter a valid one.");
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Indexes above 1 are waybills: index 2 prints at 60mm and any higher index at
                // three inch.
                if (cmbPrint.SelectedIndex > 1)
                {
                    Shared.PrintWaybill(Transaction, App.Config, cmbPrint.SelectedIndex == 2 ? PrintSize.Sixty : PrintSize.ThreeInch);
                }
                else
                {
                    // Index 0 is the 60mm receipt and 1 the three inch one.
                    Shared.RePrint(Transaction, App.AppSettings.ReceiptPrinter, cmbPrint.SelectedIndex == 0 ? PrintSize.Sixty : PrintSize.ThreeInch, App.AppSettings.Store.Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
