/*
 * Shows a product reorder list in a grid, driven by settings chosen in a modal
 * GenerateReorderDialog. Loading the control sets the end date to today and opens the dialog. When
 * the dialog is confirmed, its values are copied into App.Config and this control's selection
 * fields, saved through Shared.UpdateReorderSettings, and the list is reloaded from the
 * repository. The full result is kept in ReItems while Models holds what the grid shows, so search
 * filters ReItems without a reload and header clicks re-sort Models. Applying stock levels passes
 * the current selection fields to Shared.UpdateAutoReorder.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class GenerateReorder : UserControl
    {
        /// <summary>
        /// The selection fields below hold the last confirmed dialog choices; they are fed back
        /// into the next dialog and passed to both the repository query and UpdateAutoReorder.
        /// </summary>
        ProductSelectMode _selectionMode;
        int _selectedValue;
        readonly Repository.Products _rep = new Repository.Products();
        /// <summary>
        /// Unfiltered result of the last Refresh; it stays null until the first successful load,
        /// and the key handler checks for that.
        /// </summary>
        List<AutoReorderModel> ReItems;
        bool _useUniversal = true;
        bool _descending;
        /// <summary>
        /// _path and _descending are passed by ref to Common.OrderGridView, so the sort column and
        /// direction carry over between header clicks.
        /// </summary>
        string _path = string.Empty;

        public GenerateReorder()
        {
            InitializeComponent();
        }

        protected List<AutoReorderModel> Models
        {
            get { return (List<AutoReorderModel>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the grid rebind even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before Filter so the dialog opens with today's date rather than the last
                // saved one.
                App.Config.ReorderEndDate = Shared.Now.Date;
                Filter();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            Filter();
        }

        private void Filter()
        {
            try
            {
                var dlg = new GenerateReorderDialog
                {
                    Threshold = App.Config.ReorderThreshold,
                    EndDate = App.Config.ReorderEndDate,
                    ReorderPeriod = App.Config.ReorderSaferPeriod,
                    OrderPeriod = App.Config.OrderPeriod,
                    SelectMode = _selectionMode,
                    SelectValue = _selectedValue,
                    UseUniversalData = _useUniversal
                };
                dlg.ShowDialog();

                // A cancel leaves the config, the selection fields and the grid unchanged.
                if (dlg.DialogResult == true)
                {
                    App.Config.ReorderThreshold = dlg.Threshold;
                    App.Config.ReorderEndDate = dlg.EndDate;
                    App.Config.ReorderSaferPeriod = dlg.ReorderPeriod;
                    App.Config.OrderPeriod = dlg.OrderPeriod;
                    _selectionMode = dlg.SelectMode;
                    _selectedValue = dlg.SelectValue;
                    _useUniversal = dlg.UseUniversalData;

                    Shared.UpdateReorderSettings(dlg.Threshold, dlg.ReorderPeriod, dlg.OrderPeriod, dlg.EndDate);
                    // The search box is cleared so Refresh shows the whole new result.
                    txtQ.Text = "";
                    Refresh();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            if (ReItems == null) return;
            // Filters the cached ReItems without another repository call; the Models setter
            // rebinds the grid.
            Models = ReItems
                .Where(x => x.Tags.Search(txtQ.Text))
                .ToList();
        }

        private void ApplyStockLevels(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the selection from the last confirmed dialog, not the rows currently shown.
                Shared.UpdateAutoReorder(_useUniversal, _selectionMode, _selectedValue);
                App.Alert("The stock levels were successfully applied");
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        public void Refresh()
        {
            ReItems = _rep.GetAutoReorder(_useUniversal, _selectionMode, _selectedValue);

            // Reapplies any search text still in the box after the reload.
            Models = txtQ.Text == ""
                ? ReItems
                : ReItems.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtQ.Text = "";
                Refresh();
                lst.Focus();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 110 pixels for the rest of the layout. Math.Max stops a negative Height,
            // which WPF rejects; for example, an ActualHeight of 80 gives 0.
            lst.Height = Math.Max(0, ActualHeight - 110);
        }
    }
}
