/*
 * Shows the global product list, loaded on the Loaded event and filtered by code or description as
 * the user types. The update button runs Shared.UpdateGlobalProducts and then fetches the list
 * again. _products holds the unfiltered list, and Filter always rebuilds the view from it with the
 * current search text.
 */
using ValbeVan.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class UniversalProductsList : UserControl
    {
        /// <summary>
        /// Starts empty so Filter has a list to work on before the first load finishes.
        /// </summary>
        private List<ValbeVanGlobalProductView> _products = new List<ValbeVanGlobalProductView>();

        public UniversalProductsList()
        {
            InitializeComponent();
        }

        private void Refresh()
        {
            _products = Shared.GetGlobalProducts();
            Filter();
        }

        private void Filter()
        {
            var q = txtQ.Text.ToLower();
            // Null descriptions or codes count as empty; e.g. "ab" matches a code "AB12" even when
            // the description is null.
            lst.ItemsSource = _products.Where(x => (x.Description ?? "").ToLower().Contains(q) || (x.Code ?? "").ToLower().Contains(q)).ToList();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Filter();
        }

        /// <summary>
        /// The button stays disabled while the update is awaited so it cannot start twice, and
        /// finally enables it again after both success and failure.
        /// </summary>
        private async void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnUpdate.IsEnabled = false;
                await Shared.UpdateGlobalProducts();
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            finally
            {
                btnUpdate.IsEnabled = true;
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Math.Max keeps the list height from going negative when the control is shorter than
            // 40.
            lst.Height = Math.Max(0, ActualHeight - 40);
        }
    }
}
