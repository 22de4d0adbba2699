/*
 * Lets a user recount the product lines of a completed stock-count invoice and save the counts. On
 * load a selection dialog picks the invoice, and its product lines become MasterList. Assigning
 * MasterList recomputes the known box ids and the text-filtered Models, and assigning Models
 * rebuilds the list rows with backgrounds colored by count. Counts are entered per selected row
 * through a quantity dialog; a row can be selected by hand or by a scanned barcode. Each change
 * reassigns MasterList so the filter, colors and summary stay current. Submitting validates the
 * counts, may collect checkers, saves through the Stocks repository and swaps in a fresh instance
 * of the control.
 */
using ValbeVan.Common.Desktop;
using ValbeVan.Data;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class Recount : UserControl
    {
        readonly Stocks _rep = new Stocks();
        /// <summary>
        /// Distinct box ids found in the loaded items plus any entered since; they are offered as
        /// choices in the quantity dialog.
        /// </summary>
        List<int> _boxIds = new List<int>();

        /// <summary>
        /// Key characters gathered in quick succession and treated as one scanned code; the timer
        /// clears them after a pause.
        /// </summary>
        private string _barcode;
        private DispatcherTimer _barcodeTimer;
        public Recount()
        {
            InitializeComponent();
        }

        protected Store Store
        {
            get { return new Store(); }
        }

        protected List<InvoiceItemView> MasterList
        {
            get { return _masterList; }
            set
            {
                _masterList = value;
                // Rebuilt from the items on every assignment, so the list always reflects the
                // boxes the items currently carry.
                _boxIds = value.Where(x => x.BoxId.HasValue).Select(x => x.BoxId.Value).Distinct().ToList();
                // An empty search box shows every item; otherwise only items whose Description
                // passes the Search extension are shown.
                Models = txtQ.Text == "" ? value : value.Where(x => x.Description.Search(txtQ.Text)).ToList();
            }
        }

        protected List<InvoiceItemView> Models
        {
            get { return _models; }
            set
            {
                _models = value;
                // Clearing first makes the ListView drop the old rows. Each item is wrapped in a
                // ListViewItem so its background can be set per row, and rows keep the order of
                // Models, which UpdateQuantity and the barcode lookup rely on when they map
                // indexes.
                lst.ItemsSource = null;
                lst.ItemsSource = value.Select(x => new ListViewItem { Background = GetColorBrush(x), Content = x });
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Faint tints with alpha 15: red when the count exceeds the expected quantity, green when
        /// it matches, blue when some count is entered but it is short, and transparent when
        /// nothing has been counted.
        /// </summary>
        private SolidColorBrush GetColorBrush(InvoiceItemView item)
        {
            if (item.Counted > item.Quantity)
            {
                return new SolidColorBrush
                            {
                                Color = Color.FromArgb(15, 255, 0, 0)
                            };
            }

            if (item.Counted == item.Quantity)
            {
                return new SolidColorBrush
                {
                    Color = Color.FromArgb(15, 0, 255, 0)
                };
            }

            if (item.Counted != null)
            {
                return new SolidColorBrush
                {
                    Color = Color.FromArgb(15, 0, 0, 255)
                };
            }
            return Brushes.Transparent;
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Limits the choice to completed stock-count invoices, with removal and clearing
                // disabled; the dialog passes the chosen invoice back through App.InvoiceId.
                var window = new PreSalesDialog(InvoiceTypes.StockCount, SalesStatus.Completed)
                {
                    btnRemove = { IsEnabled = false },
                    btnClear = { IsEnabled = false }
                };
                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    var invoice = _rep.GetInvoice(App.InvoiceId);
                    // Cleared after it is read so a later load does not pick up this id again.
                    App.InvoiceId = 0;
                    // Only product lines are kept, so service lines never appear in the recount.
                    MasterList = _rep.GetInvoiceItems(invoice.InvoiceId, App.AppSettings.Store.Id, 0)
                        .Where(x => x.SalesItemTypeId == SalesItemType.Products)
                        .ToList();

                    SetSummary(MasterList);
                    txCount.Text = MasterList.Count.ToString();
                    _barcodeTimer = new DispatcherTimer();
                    _barcodeTimer.Tick += BarcodeTimer_Tick;
                    // At 100 ms, keys further apart than this reset the barcode buffer through
                    // BarcodeTimer_Tick.
                    _barcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public void SetSummary(List<InvoiceItemView> items)
        {
            // Builds read-only summary rows from the given items. "No of Boxes" counts items that
            // carry a box id, so two items in one box count as two. The total adds each amount
            // after rounding it to 2 places, so 1.005 and 2.004 give 1.00 (or 1.01) plus 2.00.
            lstCart.ItemsSource = new List<DisplaySummaryItem>
            {
                new DisplaySummaryItem
                {
                    Id = 1,
                    Description = "No of Products",
                    Value = items.Count
                },
                new DisplaySummaryItem
                {
                    Id = 2,
                    Description = "No of Products Pending",
                    Value = items.Count(x=>!x.IsCounted)
                },
                new DisplaySummaryItem
                {
                    Id = 3,
                    Description = "No of Products Counted",
                    Value = items.Count(x=>x.IsCounted)
                },
                new DisplaySummaryItem
                {
                    Id = 4,
                    Description = "No of Completed Products",
                    Value = items.Count(x=>x.IsComplete)
                },
                new DisplaySummaryItem
                {
                    Id = 4,
                    Description = "No of Boxes",
                    Value = items.Where(x=>x.BoxId != null).Count()
                },
                new DisplaySummaryItem
                {
                    Id = 5,
                    Description = "Total Amount",
                    Value = items.Sum(x=>Math.Round(x.Amount,2))
                }
            };
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            if (MasterList == null)
                return;
            // Reassigning the same list reruns the setter, which reapplies the current search text
            // to Models.
            MasterList = MasterList;
        }

        private void lst_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var index = lst.SelectedIndex;
                UpdateQuantity();
                lst.Focus();
                // Advances the selection so counts can be entered row after row by pressing Enter.
                lst.SelectedIndex = index + 1;
            }
        }

        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            UpdateQuantity();
        }

        private void UpdateQuantity()
        {
            try
            {
                if (lst.SelectedIndex < 0)
                    return;

                // The index refers to the filtered Models, not MasterList, because the rows are
                // built from Models in the same order.
                InvoiceItemView item = Models[lst.SelectedIndex];

                if (item.SalesItemTypeId == SalesItemType.Services)
                    return;

                // Opens with the current count, or 0 when nothing is counted yet.
                var window = new RecountQuantityDialog(Convert.ToDouble(item.Counted ?? 0), item.AllowFractions);
                window.SetBoxes(_boxIds, item.BoxId);
                window.ShowDialog();

                if (window.DialogResult == true)
                {
                    // Update the entry in MasterList that matches both SalesItemId and
                    // WholeSaleId, so the change survives the next filter.
                    MasterList.First(x => x.SalesItemId == item.SalesItemId && x.WholeSaleId == item.WholeSaleId).Update((decimal)window.Quantity, window.BoxId);
                    MasterList = MasterList;
                    SetSummary(MasterList);;
                    // This runs after the MasterList assignment because that assignment rebuilds
                    // _boxIds and would otherwise discard the addition.
                    if (window.BoxId != null)
                    {
                        if (!_boxIds.Contains(window.BoxId.Value))
                        {
                            _boxIds.Add(window.BoxId.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<InvoiceItemView> items = MasterList;
                // Any over-count blocks the save and lists each affected description in the alert.
                if (items.Exists(x => x.Counted > x.Quantity))
                {
                    throw new InvalidOperationException("The counted quantity for the following Products exceeds the expected quantity:\n\n- " + string.Join("\n- ", items.Where(x => x.Counted > x.Quantity).Select(x => x.Description)));
                }

                // Nothing is saved when no item has been counted at all.
                if (!items.Exists(x => x.IsCounted))
                    return;

                var closeWithException = false;
                // Once every item is counted but some are not complete, the user decides whether
                // the new quantities replace the invoice's quantities.
                if (items.Exists(x => !x.IsCounted) == false)
                {
                    var countNotComplete = items.Count(x => !x.IsComplete);
                    if (countNotComplete > 0)
                    {
                        closeWithException = (App.Alert("You seem to have finished checking but you still have some incomplete items in your list,\nDo you want to adopt the new quantities for this invoice?",
                                                MessageBoxButton.YesNo) == MessageBoxResult.Yes);
                    }
                }

                // A full save with checkers happens when every item is complete or the user
                // accepted the new quantities; the non-short-circuit OR gives the same result as
                // || here.
                if (!items.Exists(x => x.IsComplete == false) | closeWithException)
                {
                    var window = new RecountDialog(Report.GetStaffs(false).ToList());
                    window.ShowDialog();
                    if (window.DialogResult == true)
                    {
                        _rep.Save(items, App.AppSettings.Store.Id, closeWithException, string.Join(",", window.CheckerIds));
                    }
                }
                else
                {
                    // Otherwise the counts so far are saved as a partial recount, with no
                    // checkers.
                    _rep.Save(items, App.AppSettings.Store.Id, false, "");
                }

                App.Alert("The invoice was successfully saved");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public void Refresh()
        {
            // Replaces this control inside its parent StackPanel with a new instance of the same
            // runtime type, sized to the parent, so the screen starts from an empty state; the
            // cast fails if the parent is not a StackPanel.
            var parent = (StackPanel)Parent;
            var pageContent = (UserControl)Activator.CreateInstance(GetType());
            pageContent.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(pageContent);
        }

        protected List<InvoiceItemView> _masterList;
        protected List<InvoiceItemView> _models;

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            // Function keys are ignored so shortcuts do not add characters to the barcode buffer.
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                return;

            _barcodeTimer.Stop();

            // Enter ends a scan: the first item whose Code matches is selected by its index in
            // Models, and IndexOf gives -1 when the search filter hides it. Other keys append
            // their key name with "D" removed, so D4 becomes "4".
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(_barcode))
            {
                var items = MasterList.Where(x => x.Code == _barcode);
                if (items.Any())
                {
                    lst.SelectedIndex = Models.IndexOf(items.First());
                    e.Handled = true;
                    _barcode = string.Empty;
                    lst.Focus();
                }

            }
            else
                _barcode = _barcode + (e.Key.ToString().Replace("D", string.Empty));

            // Restarting the timer on each key keeps the buffer alive only while keys arrive
            // within 100 ms.
            _barcodeTimer.Start();
        }

        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 units shorter than the control, never below 0; for example, a
            // height of 600 gives 492.
            lst.Height = Math.Max(0, ActualHeight - 108);
            // The cart list gets the height left over after the button and total areas plus a
            // 45-unit margin.
            lstCart.Height = Math.Max(0, ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight + 45));
        }
    }
}
