/*
 * Modal dialog listing the stock movement rows passed in by its caller, with a summary line and
 * sortable columns. The constructor reloads the current user, and only for users with the
 * ViewPurchasePrice role it widens the price and gross columns and prepends the total gross value.
 * Print first asks for a print size, then sends the rows mapped to ReportData. Cost, gross and net
 * are zeroed unless App.Config.ShowCostOnPrint is set. The public No property is printed as the
 * receipt number.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using System.Collections.Generic;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StockDetailsDiag.xaml
    /// </summary>
    public partial class StockDetailsDialog : ModernDialog
    {
        /// <summary>
        /// The setter clears ItemsSource before assigning so a new list is rebound, then refreshes
        /// the default view.
        /// </summary>
        private List<StockDetailsItem> Models {
            get {
                return lst.ItemsSource as List<StockDetailsItem>;
            }
            set {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        public string No { get; set; }
        public string ReportTilte { get; internal set; }
        /// <summary>
        /// Holds the constructor's reportTitle, which heads each printed row's Filter text.
        /// </summary>
        private readonly string _reportTilte;
        private bool Descending;
        private string Path = string.Empty;

        public StockDetailsDialog(IEnumerable<StockDetailsItem> items, string reportTitle, string title)
        {
            InitializeComponent();
            // Starts empty so the record count below is the whole text when the price role is
            // absent.
            txtTotal.Text = "";
            // The user is reloaded by id before the role check, so the check uses data fetched now
            // rather than the copy held in App.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            if (App.CurrentUser.HasRole(Roles.ViewPurchasePrice)) {
                colPrice.Width = 105;
                colGross.Width = 135;
                // The description column gives up the combined 240 pixels. For example, a width of
                // 400 becomes 160.
                colDescription.Width -= colPrice.Width + colGross.Width;

                txtTotal.Text = $"Total Value: {items.Sum(x => x.Gross):N2}  ";
            }            

            // Appends the record count after the total, or alone. For example, three rows with
            // gross 10 each give "Total Value: 30.00  Records: 3".
            txtTotal.Text+= $"Records: {items.Count():N0}";
            Title = title;
            _reportTilte = reportTitle;
            Models = items.ToList();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try {
                GridViewColumnHeader column = (sender as GridViewColumnHeader);
                var path = ((System.Windows.Data.Binding)column.Column.DisplayMemberBinding).Path.Path;

                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) {
                    Descending = !Descending;
                }
                else {
                    Descending = false;
                }

                Path = path;
                // The same header toggle as the other report views: same column flips direction,
                // while a new column sorts ascending by the reflected property.
                Models = Descending ?
                    Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                    : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try {
                // The size chosen here is passed to Common.Print with portrait orientation.
                var sizeDialog = new PrintSizeDialog("Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer");
                sizeDialog.ShowDialog();
                Common.Print("MovementDetails", Models.Select(x => ToReportData(x)), (PrintMode)System.Convert.ToInt16((sender as MenuItem).Uid), PrintOrientations.Portrait, sizeDialog.PrintSize);
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Filter combines the report title with a new line and the row's store, so the store text
        /// can differ per row.
        /// </summary>
        private ReportData ToReportData(StockDetailsItem x)
        {
            return new ReportData {
                ReceiptNo = No,
                Code = x.Code,
                Product = x.Description,
                Quantity = x.Quantity,
                Cost = App.Config.ShowCostOnPrint ? x.Price : 0m,
                Price = x.SellingPrice,
                Gross = App.Config.ShowCostOnPrint ? x.Gross : 0m,
                Discount = x.Discount,
                Net = App.Config.ShowCostOnPrint ? x.Net : 0m,
                Staff = x.Staff,
                Store = x.Store,
                Title = Title,
                Filter = _reportTilte + "\nStore: " + x.Store
            };
        }
    }
}
