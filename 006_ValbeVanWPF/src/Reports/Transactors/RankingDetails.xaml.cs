/*
 * Shows a list of journals with amount, cash and count totals, prints them, and opens details for
 * a selected invoice. The caller supplies the list through the public Models setter, which also
 * refreshes the totals. Print and ViewDetails therefore act on the list assigned last.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for RankingDetails.xaml
    /// </summary>
    public partial class RankingDetails
    {
        public RankingDetails()
        {
            InitializeComponent();
        }

        public string ReportTilte { get; set; }

        public List<Journal> Models
        {
            get { return (List<Journal>)lst.ItemsSource; }
            set
            {
                // Clearing first forces a rebind even when the same list is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // The totals are recomputed on every assignment. A null value makes Sum throw, so
                // callers must pass a list; an empty list shows 0.00 and 0.
                this.txtAmount.Text = $"Amount: {value.Sum(x => x.Amount):N2}";
                this.txtCash.Text = $"Cash: {value.Sum(x => x.CashAmount):N2}";
                this.txtCount.Text = $"No of Records: {value.Count():N0}";
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each journal needs its JournalType, Transactor, PointOfSale and Staff set, or
                // reading them throws into the alert. The window Title becomes every row's filter
                // line, and the print mode comes from the menu item's Uid.
                Common.Print("TransactionSummary", Models.Select(x => new ReportData()
                {
                    Amount = x.Amount,
                    Cash = x.CashAmount,
                    JournalType = x.JournalType.Description,
                    Transactor = x.Transactor.FullName,
                    Date = x.EnteredOn,
                    POS = x.PointOfSale.Description,
                    Staff = x.Staff.FullName,
                    ReceiptNo = x.ReceiptNo,
                    PaymentMode = x.PaymentMethodString,
                    Filter = this.Title
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.Continous);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var selectedItem = (Journal)this.lst.SelectedItem;
                    // Only invoices open a details window; a row of any other journal type does
                    // nothing.
                    if (selectedItem.Type == JournalTypes.Invoice)
                    {
                        var param = new InvoicesDetails(selectedItem);
                        param.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
