/*
 * Shows a list of Refill records in a ListView and re-sorts it when a column header is clicked.
 * The sort column and direction are kept in two fields between clicks.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Entities;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

#nullable disable
namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for NotiRefillsDialog.xaml
    /// </summary>
    public partial class NotiRefillsDialog : ModernDialog
    {
        /// <summary>
        /// Sort state, passed by ref to Common.OrderGridView so that the helper can update it on
        /// each header click.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;
        protected List<Refill> models;

        public NotiRefillsDialog(List<Refill> models)
        {
            this.InitializeComponent();
            this.Models = models;
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            this.Models = Common.OrderGridView<Refill>(this.Models, (GridViewColumnHeader)sender, ref this._path, ref this._descending);
        }

        public int NewCount { get; private set; }

        protected List<Refill> Models
        {
            get
            {
                return this.models;
            }
            set
            {
                // ItemsSource is cleared before it is set again, so the list rebinds even when the
                // same list instance comes back from sorting. The default view is then refreshed.
                this.models = value;
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }
    }
}
