/*
 * Shows the line items of a stock entry, journal or refund in a sortable list, and prints them.
 * Each source is mapped into StockDetailsItem rows and handed to the first constructor. The
 * Journal constructor also builds a multi-line report heading from the transactor, the staff, the
 * assisting staff by role and the pack location, and shows the matching text blocks. A column
 * header click re-sorts the rows shown. Print sends those rows, in their current order, to
 * Common.Print with the receipt number, title and heading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class InvoicesDetails : ModernDialog
    {
        private readonly string _reportTitle;
        private readonly string _receiptNo;
        /// <summary>
        /// Path is the binding path of the column sorted last, and Descending is its current
        /// direction; together they let a second click on the same header reverse the order.
        /// </summary>
        private string Path = string.Empty;
        private bool Descending;

        /// <summary>
        /// Every other constructor chains here. The items are materialised into a list stored as
        /// lst.ItemsSource, so sorting and printing both work on that one list.
        /// </summary>
        public InvoicesDetails(IEnumerable<StockDetailsItem> items, string reportTitle, string title, string receiptNo)
        {
            InitializeComponent();
            Title = title;
            _reportTitle = reportTitle;
            _receiptNo = receiptNo;
            Models = items.ToList();
        }

        /// <summary>
        /// Each Stock row dereferences its Product and Staff. SellingPrice is the product's list
        /// price, while Price is the price recorded on the stock entry.
        /// </summary>
        public InvoicesDetails(IEnumerable<Stock> items, string reportTitle, string title, string receiptNo)
            : this(items.Select(x => new StockDetailsItem
            {
                ProductId = x.ProductId,
                Description = x.Product.Description,
                Code = x.Product.Code,
                Price = x.Price,
                SellingPrice = x.Product.Price,
                Staff = x.Staff.FullName,
                Date = x.EnteredOn,
                Discount = x.Discount,
                Gross = x.Gross,
                Id = x.StockId,
                Net = x.Net,
                Quantity = x.Quantity,
                Unit = x.Product.Unit
            }), reportTitle, title, receiptNo)
        { }

        /// <summary>
        /// Rows come from AllItemsWithRefund and carry the journal's staff and date, with
        /// SellingPrice equal to the item price. The window title becomes "&lt;journal type
        /// description&gt; - &lt;receipt no&gt;". The empty reportTitle passed on is replaced in
        /// the body.
        /// </summary>
        public InvoicesDetails(Journal journal)
            : this(journal.AllItemsWithRefund.Select(x => new StockDetailsItem
            {
                Code = x.Code,
                Description = x.Description,
                Price = x.Price,
                SellingPrice = x.Price,
                Staff = journal.Staff.FullName,
                Date = journal.Date,
                Discount = x.Discount,
                Gross = x.Gross,
                Id = x.Id,
                Net = x.Net,
                Tax = x.EnteredTax,
                Quantity = x.Quantity,
            }), string.Empty, journal.JournalType.Description + " - " + journal.ReceiptNo,
            journal.ReceiptNo)
        {
            // The heading starts as a sales description; every block below appends to whichever
            // heading is chosen here.
            _reportTitle = $"Items sold to {journal.Transactor.FullName} at {journal.EnteredOn:dd MMM yyy HH:mm} by {journal.Staff.FullName}";

            // A supply journal gets a heading naming the supplier and the date without the time.
            if (journal.Type == JournalTypes.Supply)
                _reportTitle = $"Products supply from {journal.Transactor.FullName} on {journal.EnteredOn:dd MMM yyy}\n" +
                               $"Completed by {journal.Staff.FullName}";

            // Assisting Processor (Business)
            if (journal.JournalAssists != null)
                if (journal.JournalAssists.Any(x => x.Type == StaffScoreType.Business))
                {
                    txtProcessors.Visibility = Visibility.Visible;
                    // Only the first Business assist is named, even if several exist. The name is
                    // appended to the label's existing text, and that whole line is added to the
                    // heading so the printout matches the screen.
                    txtProcessors.Text += journal.JournalAssists.First(x => x.Type == StaffScoreType.Business)
                        .Staff.FullName;
                    _reportTitle += "\n" + txtProcessors.Text;
                }

            // Dispensing Assistant
            if (journal.JournalAssists != null)
                if (journal.JournalAssists.Any(x => x.Type == StaffScoreType.Sales))
                {
                    txtDispensers.Visibility = Visibility.Visible;
                    txtDispensers.Text += journal.JournalAssists.First(x => x.Type == StaffScoreType.Sales).Staff
                        .FullName;
                    _reportTitle += "\n" + txtDispensers.Text;
                }

            // Finalizing Staff
            if (journal.JournalAssists != null)
                if (journal.JournalAssists.Any(x => x.Type == StaffScoreType.Finalization))
                {
                    txtCheckers.Visibility = Visibility.Visible;
                    // Supply journals replace the label text, while other journals append to the
                    // existing text. All finalization staff are joined, e.g. "Checked & Received
                    // by: Ann, Bob".
                    if (journal.TypeId == (int)JournalTypes.Supply)
                        txtCheckers.Text = "Checked & Received by: ";
                    txtCheckers.Text += string.Join(", ",
                        journal.JournalAssists.Where(x => x.Type == StaffScoreType.Finalization)
                            .Select(x => x.Staff.FullName));
                    _reportTitle += "\n" + txtCheckers.Text;
                }

            // Picking Staff
            if (journal.JournalAssists != null)
                if (journal.JournalAssists.Any(x => x.Type == StaffScoreType.Packing))
                {
                    txtPickers.Visibility = Visibility.Visible;
                    // The label is always overwritten here, so any initial text on txtPickers is
                    // discarded.
                    txtPickers.Text = "Picked by: ";
                    txtPickers.Text += string.Join(", ",
                        journal.JournalAssists.Where(x => x.Type == StaffScoreType.Packing)
                            .Select(x => x.Staff.FullName));
                    _reportTitle += "\n" + txtPickers.Text;
                }

            // Location
            if (journal.SalesExtra != null && !string.IsNullOrEmpty(journal.SalesExtra.Location))
            {
                txtLocations.Visibility = Visibility.Visible;
                txtLocations.Text += journal.SalesExtra.Location;
                _reportTitle += $"\nPacked and located at: {journal.SalesExtra.Location}";
            }
        }

        /// <summary>
        /// Refund rows take their date from the refund and their staff from the original stock
        /// entry.
        /// </summary>
        public InvoicesDetails(EntitySet<RefundItem> refundItems, string reportTitle,
            string title, string receiptNo)
            : this(refundItems.Select(x => new StockDetailsItem
            {
                ProductId = x.ProductId,
                Description = x.Product.Description,
                Code = x.Product.Code,
                Price = x.Price,
                SellingPrice = x.Product.Price,
                Staff = x.Stock.Staff.FullName,
                Date = x.Refund.EnteredOn,
                Discount = x.Discount,
                Gross = x.Gross,
                Id = x.StockId,
                Net = x.Net,
                Quantity = x.Quantity,
                Unit = x.Product.Unit
            }), reportTitle, title, receiptNo)
        { }

        /// <summary>
        /// The sort key is the path of the clicked column's DisplayMemberBinding. Clicking the same
        /// path again (case-insensitively) flips the direction; a new path starts ascending. For
        /// example, Net sorts ascending, Net again sorts descending, then Code sorts ascending. Any
        /// cast or lookup failure is caught and shown as an alert.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                var binding = (Binding)header.Column.DisplayMemberBinding;
                var path = binding.Path.Path;
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) Descending = !Descending;
                else
                    Descending = false;

                Path = path;
                // Each row's value is read by reflection using the property named path.
                // GetProperty needs an exact top-level name, so a dotted path yields null and
                // throws. The sorted list goes back through Models so the grid rebinds.
                Models = Descending
                    ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                    : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private List<StockDetailsItem> Models
        {
            // The getter casts ItemsSource back to a list, which relies on the setter below having
            // put one there.
            get => (List<StockDetailsItem>) lst.ItemsSource;
            set
            {
                // Clearing ItemsSource before assigning forces the ListView to rebind even when
                // the same list instance is assigned.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// The clicked MenuItem's Uid is parsed as a PrintMode number, so this handler expects
        /// MenuItem senders with numeric Uids. The chosen print size is used however the size
        /// dialog closed.
        /// </summary>
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                var sizeDialog = new PrintSizeDialog(
                    "Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer",
                    PrintSize.A5);
                sizeDialog.ShowDialog();
                Common.Print("InvoiceDetails", Models.Select(x => new ReportData
                {
                    ReceiptNo = _receiptNo,
                    Code = x.Code,
                    Product = x.Description,
                    Quantity = x.Quantity,
                    LastCost = x.LastCost,
                    Cost = App.Config.ShowCostOnPrint ? x.Price : 0,
                    Price = x.SellingPrice,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    Net = x.Net,
                    Staff = x.Staff,
                    Title = Title,
                    Filter = _reportTitle
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, sizeDialog.PrintSize);
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
