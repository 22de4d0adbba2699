/*
 * Admin list of wholesale items that are offered online, with add, remove, refresh, tag search and
 * column sorting. _items keeps the full set fetched from the repository, while Models, bound to
 * lst, holds a sorted and possibly filtered copy of it. Adding and removing both call
 * SwitchOnlineWholeSaleItem with true or false and the items' UniversalId values. Both then reload
 * everything through RefreshList.
 */
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for OnlineWSItems.xaml
    /// </summary>
    public partial class OnlineWSItems : UserControl
    {
        readonly Repository.Products _rep = new Repository.Products();

        public OnlineWSItems()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unfiltered result of the last load. Search always filters from here, so clearing the
        /// query brings back every item.
        /// </summary>
        public List<OnlineWholesaleItem> _items;

        #region Methos
        protected List<OnlineWholesaleItem> Models
        {
            // The cast holds only while ItemsSource is always assigned a List.
            get => (List<OnlineWholesaleItem>)lst.ItemsSource;
            set
            {
                // The setter sorts a copy by Description, so the list passed in, such as _items,
                // keeps its own order.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        void RefreshList()
        {
            // Any failure while loading is swallowed, leaving the previous list on screen.
            try
            {
                _items = _rep.GetOnlineWSLists().ToList();
                Models = _items.ToList();
                lst.Focus();
            }
            catch { }
        }

        void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Lower-casing both sides makes the tag match case-insensitive, and an empty query
                // matches every item. If _items is still null, the exception is swallowed and the
                // list stays as it is.
                Models = _items.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog receives every wholesale item not yet online, with Items starting as
                // the same list as oItems.
                var d = new AddWSDialog { oItems = _rep.GetNoneOnlineWS().ToList() };
                d.Items = d.oItems;
                d.ShowDialog();
                if ((bool)d.DialogResult)
                {
                    _rep.SwitchOnlineWholeSaleItem(App.CurrentUser.Username, true, d.Model.Select(x => x.UniversalId).ToArray());
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless at least one row is selected.
                if (lst.SelectedIndex >= 0)
                {
                    var items = lst.SelectedItems.Cast<OnlineWholesaleItem>();
                    if (App.Alert("Are you sure you want to remove the selected wholesale item(s) from online list", MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.SwitchOnlineWholeSaleItem(App.CurrentUser.Username, false, items.Select(x => x.UniversalId).ToArray());
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be removed, " + ex.Message);
            }
        }

        void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private string _path = string.Empty;
        private bool _descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending are passed by ref so the helper can keep the last sort column
            // and direction between header clicks.
            lst.ItemsSource = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        #endregion

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The height is clamped at zero so a small control never produces a negative value.
            // For example, an ActualHeight of 500 gives 392.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
