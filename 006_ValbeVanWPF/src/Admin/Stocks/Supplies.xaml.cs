/*
 * Lists recent supply journals, newest first, and opens a details dialog for the selected supply.
 * The add action switches to the stock entry screen by replacing this control inside its parent
 * panel. Every list update goes through the setter-only Models property, which rebinds the grid.
 * Load errors are shown as alerts.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for Supplies.xaml
    /// </summary>
    public partial class Supplies : UserControl
    {
        Repository.Stocks rep = new();

        public Supplies()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is write-only. Setting ItemsSource to null first forces the grid to rebind
        /// to the new list.
        /// </summary>
        protected List<Journal> Models
        {
            set {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Supplies are ordered by EnteredOn with the newest first, and at most 300 are
                // shown.
                Models = rep.GetSupplies().OrderByDescending(x => x.EnteredOn).Take(300).ToList();
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var parent = (StackPanel)Parent;
                // The target control is found by its full type name at run time. Like the
                // replacement in other screens, this needs the parent to be a StackPanel.
                var child = (UserControl)Activator.CreateInstance(Type.GetType("ValbeVan.WPF.Admin.Stocks.AddStocks"));
                child.Height = parent.ActualHeight;
                parent.Children.Clear();
                parent.Children.Add(child);
            }
            catch
            {

            }
        }

        private void lmVoid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Alert("Are you sure you want to void the selected supply", MessageBoxButton.YesNo);
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The list is kept 105 units shorter than the control to leave room for the
                // surrounding layout.
                lst.Height = ActualHeight - 105;
            }
            catch (Exception)
            {
                //Do nothing
            }
        }

        private void lmDetail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens without a selection. The dialog title uses the receipt number,
                // the heading names the posting staff member and the transactor, and the grid
                // lists the supply's stock lines.
                if (lst.SelectedIndex >= 0)
                {
                    var supply = (Journal)lst.SelectedItem;
                    var d = new SupplyDetailsDialog
                    {
                        Title = "Invoice Details - " + supply.ReceiptNo
                    };
                    d.Heading.Text = $"Posted by {supply.Staff.FullName} from {supply.Transactor.FullName}";
                    d.lst.ItemsSource = supply.Stocks;
                    d.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }
    }
}
