/*
 * Lists stock orders and lets the user view one in a dialog or switch to order generation. When
 * the control loads, all orders from the repository are bound through the Models setter. The Add
 * handler replaces everything in the parent StackPanel with a new GenerateOrder control. The
 * resize handler keeps the list filling the height left under the top panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class Orders
    {
        private readonly Repository.Stocks _rep = new Repository.Stocks();

        public Orders()
        {
            InitializeComponent();
        }

        protected System.Collections.Generic.List<Order> Models
        {
            set
            {
                // Nulling ItemsSource before the new assignment forces a rebind even for the same
                // list object.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Models = _rep.GetOrders().ToList();
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Orders are made on the Generate Order screen, opened in this screen's place.
                var parent = (StackPanel)Parent;
                // The control is created by reflection from its full type name.
                var child = (UserControl)Activator.CreateInstance(Type.GetType("ValbeVan.WPF.Admin.Stocks.GenerateOrder"));
                // The new control takes the parent's current rendered height. The parent's
                // children are then cleared, so this Orders control is removed from the panel.
                child.Height = parent.ActualHeight;
                parent.Children.Clear();
                parent.Children.Add(child);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var selected = (Order)lst.SelectedItem;
                   
                    // A null Description leaves the heading empty.
                    var d = new OrderDialog
                    {
                        Title = "Order Details - " + selected.OrderNo,
                        Heading = { Text = selected.Description?.ToUpper() }, 
                        lst = {
                            ItemsSource = selected.OrderItems }
                    };

                    d.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // 60 extra pixels are reserved beyond the top panel. For example, a 500-pixel control
            // with a 40-pixel top panel gives the list 400. The result is clamped at 0.
            lst.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 60));
        }
    }
}
