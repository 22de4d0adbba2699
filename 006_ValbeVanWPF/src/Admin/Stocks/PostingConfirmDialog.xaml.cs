/*
 * Shows a confirmation message after a stock posting and lets the user export printouts for it:
 * the posting journal for one invoice number, the related store movements, and the related outlet
 * transfers. The constructor keeps the invoice number and id lists, and hides the movement and
 * transfer buttons when their id lists are empty. Each export handler first asks for a print size
 * and continues only when that dialog is confirmed with a size other than Receipt. It then loads
 * records through Report, maps them to ReportData rows and sends them to Common.Print. Cost-type
 * figures pass through Shared.MaskCost with the user's role flag and the ShowCostOnPrint setting,
 * and exceptions are shown with App.Alert.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for PurchaseConfirmDialog.xaml
    /// </summary>
    public partial class PostingConfirmDialog : ModernDialog
    {
        private readonly
            Dictionary<int, decimal>
            _oldcosts;
        private readonly string _invoiceNo;
        private readonly List<int> _moveIds;
        private readonly List<int> _transferIds;
        /// <summary>
        /// Computed once in the constructor from the current user's role and passed to every
        /// Shared.MaskCost call, so a role change while the dialog is open is not reflected.
        /// </summary>
        private readonly bool _canViewCostPrice;
        public PostingConfirmDialog(string message, Dictionary<int, decimal> oldcosts, string invoiceNo, List<int> moveIds, List<int> transferIds)
        {
            InitializeComponent();
            // The role is read here before any export can run, so all three handlers see the same
            // value.
            _canViewCostPrice = App.CurrentUser.HasRole(
                    Roles.ADMINUTILMANAGECTRCSTKADJACCOUNTDEPTSALES
                );
            txMessage.Text = message;
            _oldcosts =
                oldcosts;
            _invoiceNo = invoiceNo;
            _moveIds = moveIds;
            _transferIds = transferIds;
            // The posting export is always visible, since every posting has a journal for the
            // invoice number.
            Button btnPrint = GetButton("Export Posting", true);
            btnPrint.Click += PrintPosting;
            // Any() is called directly on the lists, so moveIds and transferIds must not be null;
            // an empty list gives a collapsed button that takes no space.
            Button btnPrintMovement = GetButton("Export Store", moveIds.Any());
            btnPrintMovement.Click += PrintMovement;
            Button btnPrintTransfer = GetButton("Export Outlet", transferIds.Any());
            btnPrintTransfer.Click += PrintTransfer;
            // The dialog's own cancel button is relabelled and placed last, so the buttons appear
            // as the three exports followed by Close.
            Button btnClose = CancelButton;
            btnClose.Content = "Close";
            Buttons = new[] { btnPrint, btnPrintMovement, btnPrintTransfer, btnClose };
        }
        /// <summary>
        /// The whole handler is inside one try, so an error in the size dialog, the journal lookup
        /// or printing is reported once through App.Alert.
        /// </summary>
        private void PrintPosting(object sender, RoutedEventArgs e)
        {
            try
            {
                var sizeDlg = new PrintSizeDialog(
                        "Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer"
                        , PrintSize.A4
                        , false
                    );
                sizeDlg.ShowDialog();
                // DialogResult is nullable; GetValueOrDefault treats a dialog closed without a
                // choice as false. Picking Receipt also skips printing, so only A4-type sizes
                // produce output.
                if (sizeDlg.DialogResult.GetValueOrDefault() && sizeDlg.PrintSize != PrintSize.Receipt)
                {
                    // Both LastCost and Cost come from the stock's OldCost record, falling back to
                    // 0 when there is none; for example, a line with no OldCost prints a cost of
                    // 0, or the masked form of it. Price, Net and the selling price are not
                    // masked.
                    var list =
                        Report
                        .GetJournal(_invoiceNo).Stocks
                        .Select(
                            x => new ReportData
                            {
                                Code = x.Product.Code,
                                Product = x.Product.Description,
                                Quantity = x.StockValue,
                                Price = x.Price,
                                LastCost = Shared.MaskCost(x.OldCost == null ? 0 : x.OldCost.Cost
                                    , _canViewCostPrice, App.Config.ShowCostOnPrint),
                                Cost = Shared.MaskCost(x.OldCost == null ? 0 : x.OldCost.Cost
                                    , _canViewCostPrice, App.Config.ShowCostOnPrint),
                                Gross = Shared.MaskCost(x.Gross, _canViewCostPrice
                                    , App.Config.ShowCostOnPrint),
                                Discount = Shared.MaskCost(x.Discount, _canViewCostPrice
                                    , App.Config.ShowCostOnPrint),
                                Net = x.Net,
                                SellingPrice = x.Product.Price,
                                Credit = x.Product.Price,
                                Title = "STOCK POSTING - #" + _invoiceNo,
                                Filter = string.Format(
                                    "Products supply from {0} on {1:dd MMM yyy} by {2}",
                                    x.Journal.Transactor.FullName,
                                    x.Journal.EnteredOn,
                                    x.Journal.Staff.FullName)
                            }
                        );
                    // The Select above is deferred, so the rows are built only when Common.Print
                    // enumerates them, still inside this try.
                    Common.Print("InvoiceDetails", list, PrintMode.Print
                        , PrintOrientations.Portrait
                        , sizeDlg.PrintSize);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Unlike PrintPosting, the try sits inside the loop. A failing movement raises its own
        /// alert and the loop moves on to the next one, but errors from the size dialog or
        /// GetMovements are not caught here.
        /// </summary>
        private void PrintMovement(object sender, RoutedEventArgs e)
        {
            var sizeDlg = new PrintSizeDialog(
                        "Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer"
                        , PrintSize.A4
                        , false
                    );
            sizeDlg.ShowDialog();
            if (sizeDlg.DialogResult.GetValueOrDefault() && sizeDlg.PrintSize != PrintSize.Receipt)
            {
                var movements = Report.GetMovements(_moveIds);
                foreach (Movement move in movements)
                {
                    try
                    {
                        // Keeps only item lines whose stock belongs to the movement's source
                        // store, sorted by product description. Quantity is taken from StockOut.
                        var list = move.MovementItems
                         .Where(x => x.Stock.StoreId == move.FromStore.StoreId)
                         .OrderBy(x => x.Stock.Product.Description)
                         .Select(x => new ReportData
                         {
                             ReceiptNo = x.Movement.MovementNo,
                             Code = x.Stock.Product.Code,
                             Product = x.Stock.Product.Description,
                             Quantity = x.Stock.StockOut,
                             FromStore = move.FromStore.Name,
                             ToStore = move.ToStore.Name,
                             Cost = Shared.MaskCost(x.Stock.Price, _canViewCostPrice, App.Config.ShowCostOnPrint),
                             SellingPrice = x.Stock.Product.Price,
                             Gross = x.Stock.Gross,
                             Date = x.Movement.EnteredOn,
                             Staff = x.Stock.Staff.FullName,
                             Title = "STORE TRANSFER - #" + move.MovementNo,
                             Filter = string.Format(
                                    "From {0} to {1} at {2:dd-MMM-yyy HH:mm} by {3}",
                                    move.FromStore.Name, move.ToStore.Name, Shared.Now,
                                    App.CurrentUser.Staff.FullName)
                         });
                        // One print job per movement, so three movement ids give three separate
                        // printouts.
                        Common.Print("MovementDetails", list, PrintMode.Print
                        , PrintOrientations.Portrait
                        , sizeDlg.PrintSize);
                    }
                    catch (Exception ex)
                    {
                        App.Alert(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as PrintMovement: each transfer prints separately, and a failure on one
        /// transfer alerts and continues with the rest.
        /// </summary>
        private void PrintTransfer(object sender, RoutedEventArgs e)
        {
            var sizeDlg = new PrintSizeDialog(
                        "Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer"
                        , PrintSize.A4
                        , false
                    );
            sizeDlg.ShowDialog();
            if (sizeDlg.DialogResult.GetValueOrDefault() && sizeDlg.PrintSize != PrintSize.Receipt)
            {
                var transfers = Report.GetTransfers(_transferIds);
                foreach (Entities.OutletTransfer tran in transfers)
                {
                    try
                    {
                        // The outlet list is fetched again for every transfer inside the loop; it
                        // is only used to resolve the destination name in the header.
                        var outlets = Shared.GetOutlets().ToList();
                        var items = tran.OutletTransferItems.Select(x =>
                                  new ReportData
                                  {
                                      ReceiptNo = tran.TransferNo,
                                      Code = x.Stock.Product.Code,
                                      Product = x.Stock.Product.Description,
                                      Quantity = x.Stock.StockOut,
                                      Cost = Shared.MaskCost(x.Stock.Price, _canViewCostPrice, App.Config.ShowCostOnPrint),
                                      Price = x.Stock.Product.Price,
                                      Gross = x.Stock.Gross,
                                      Discount = x.Stock.Discount,
                                      Net = x.Stock.Net,
                                      Staff = x.Stock.Staff.FullName,
                                      Title = "OUTLET TRANSFER - #" + tran.TransferNo,
                                      Filter = string.Format("Transfer to {0} at {1:dd MMM yyy HH:mm}", GetOutletDesc(tran.DestinationId, outlets), tran.Date)
                                  }
                              );
                        // Outlet transfers reuse the MovementDetails layout, filling Price,
                        // Discount and Net rather than the store names.
                        Common.Print("MovementDetails", items, PrintMode.Print
                                  , PrintOrientations.Portrait, sizeDlg.PrintSize);
                    }
                    catch (Exception ex)
                    {
                        App.Alert(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the description of the first outlet whose id matches, or an empty description
        /// when none matches. With duplicate ids, the first one in list order wins.
        /// </summary>
        private string GetOutletDesc(int outletId, List<Outlet> outlets) =>
            outlets.Count(x => x.OutletId == outletId) > 0 ? outlets.First(x => x.OutletId == outletId).Description : "";
        /// <summary>
        /// Builds an export button with a two-unit left margin; Collapsed rather than Hidden means
        /// an invisible button leaves no gap in the button row.
        /// </summary>
        private Button GetButton(string text, bool isVisible)
        {
            return new Button
            {
                Content = text,
                Margin = new Thickness(2, 0, 0, 0),
                Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed,
            };
        }
    }
}
