/*
 * Lets the user choose reorder settings and a category, then lists the auto-reorder rows for that
 * category with a live text filter. On load the end date is reset to today and AutoReorderDialog
 * opens. Confirming it copies the values into App.Config, saves them through
 * Shared.UpdateReorderSettings and refetches. ReItems keeps the unfiltered fetch and Models is the
 * bound list. Typing in txtQ rebuilds Models from ReItems, column headers re-sort the bound list,
 * and ApplyStockLevels applies stock levels for the last confirmed category.
 */
namespace ValbeVan.WPF.Admin.Products
{
    using FirstFloor.ModernUI.Windows.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using ValbeVan.Common;
    using ValbeVan.Entities;

    using Button = System.Windows.Controls.Button;
    using MessageBox = System.Windows.MessageBox;
    using Orientation = System.Windows.Controls.Orientation;
    using TextBox = System.Windows.Controls.TextBox;

    public partial class AutoReorder
    {
        /// <summary>
        /// The setter clears ItemsSource before assigning a fresh list sorted by Description, so
        /// the list always rebinds and refreshes.
        /// </summary>
        protected List<Entities.AutoReorderModel> Models
        {
            get { return (List<Entities.AutoReorderModel>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                var view = CollectionViewSource.GetDefaultView(lst.ItemsSource);
                view.Refresh();
            }
        }

        #region Sorting Variables
        /// <summary>
        /// Passed by ref to OrderGridView, so the last sorted column and its direction persist
        /// between header clicks.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;
        #endregion

        readonly Repository.Products _rep = new Repository.Products();
        /// <summary>
        /// Null until a dialog is first confirmed, so a key press before that makes txtQ_KeyUp
        /// throw, and its empty catch swallows the error.
        /// </summary>
        List<Entities.AutoReorderModel> ReItems;
        /// <summary>
        /// Stays -1 until a dialog is confirmed, and is passed to the dialog's CategoryId setter
        /// and to both repository calls.
        /// </summary>
        int _catId = -1;
        #region Constructors

        public AutoReorder()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each load starts the dialog from today's date rather than the last saved end
                // date.
                App.Config.ReorderEndDate = Shared.Now.Date;
                Filter();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            Filter();
        }

        private void Filter()
        {
            try
            {
                var cats = Repository.Report.GetCategories("All Categories");
                var dlg = new AutoReorderDialog(cats.ToList())
                {
                    Threshold = App.Config.ReorderThreshold,
                    EndDate = App.Config.ReorderEndDate,
                    ReorderPeriod = App.Config.ReorderSaferPeriod,
                    OrderPeriod = App.Config.OrderPeriod,
                    CategoryId = _catId
                };

                dlg.ShowDialog();

                // DialogResult is true only after Submit_Click validates, so Cancel leaves the
                // config, the category and the list unchanged.
                if (dlg.DialogResult != null && dlg.DialogResult.Value)
                {
                    App.Config.ReorderThreshold = dlg.Threshold;
                    App.Config.ReorderEndDate = dlg.EndDate;
                    App.Config.ReorderSaferPeriod = dlg.ReorderPeriod;
                    App.Config.OrderPeriod = dlg.OrderPeriod;
                    _catId = dlg.CategoryId;
                    Shared.UpdateReorderSettings(dlg.Threshold, dlg.ReorderPeriod, dlg.OrderPeriod, dlg.EndDate);
                    // Clearing the search first means Refresh shows every row of the new fetch.
                    txtQ.Text = "";
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Filters ReItems rather than Models, so deleting characters widens the match
                // again. For example, going from "bo" back to "b" restores rows dropped by "bo".
                Models = ReItems.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        private void ApplyStockLevels(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses _catId, the last confirmed category, and does not refetch the displayed
                // list.
                Shared.UpdateAutoReorder(false, ValbeVan.Common.Enums.ProductSelectMode.Category, _catId);
                App.Alert("The stock levels were successfully applied");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        #region Methods

        public void Refresh()
        {
            ReItems = _rep.GetAutoReorder(false, ValbeVan.Common.Enums.ProductSelectMode.Category, _catId).ToList();
            // An empty search shows all rows, and any other text applies the same case-insensitive
            // substring match as txtQ_KeyUp.
            Models = (txtQ.Text == "" ? ReItems : ReItems.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower()))).ToList();
        }

        #endregion

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Assigns ItemsSource directly instead of going through Models, whose setter would
            // reorder by Description and undo the header sort.
            var sorted = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
            lst.ItemsSource = null;
            lst.ItemsSource = sorted;
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtQ.Text = "";
                Refresh();
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list sized to the window, leaving 150 units for the surrounding controls.
            lst.Height = (ActualHeight - 150);
        }
    }
}
