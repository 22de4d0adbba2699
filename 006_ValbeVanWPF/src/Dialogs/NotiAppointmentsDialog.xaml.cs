/*
 * Shows a list of health records supplied by the caller and re-sorts it when a column header is
 * clicked. Sorting is done by Common.OrderGridView, which receives the current list and the
 * clicked header.
 */
using ValbeVan.Common;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class NotiAppointmentsDialog : ModernDialog
    {
        /// <summary>
        /// Both fields are passed by reference to the sort helper, so whatever it stores in them
        /// carries over to the next header click.
        /// </summary>
        string _path = string.Empty;
        bool _descending;

        public NotiAppointmentsDialog(List<HealthRecord> appointments)
        {
            InitializeComponent();
            this.Models = appointments;
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        protected List<HealthRecord> Models
        {
            get { return (List<HealthRecord>)lst.ItemsSource; }
            set
            {
                try
                {
                    // Nulling ItemsSource first makes the list rebind to the new instance; any
                    // exception while binding is ignored.
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;

                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch { }
            }
        }
    }
}
