/*
 * A report control that binds journals to a list through the write-only Models property. Filter
 * does nothing, and Print only shows an "Export function not available" alert.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for Tracking.xaml
    /// </summary>
    public partial class Tracking : UserControl
    {
        /// <summary>
        /// Both ends default to the current moment.
        /// </summary>
        DateTime from = DateTime.Now, to = DateTime.Now;

        public Tracking()
        {
            InitializeComponent();
        }

        protected IEnumerable<Journal> Models
        {
            set
            {
                try
                {
                    // Clearing ItemsSource first forces a rebind. Any exception while rebinding is
                    // swallowed, which leaves the list in whatever state it reached.
                    lst.ItemsSource = null; lst.ItemsSource = value;
                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch (Exception) { }
            }
        }
        void Filter(object sender, RoutedEventArgs e)
        {
        }
        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The throw lands in the catch right below, so the user only sees the message
                // through App.Alert.
                throw new InvalidOperationException("Export function not available");
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 100 units shorter than the control, ignoring any error.
            try { lst.Height = (this.ActualHeight - 100); }
            catch (Exception) { }
        }
    }
}
