/*
 * Kitchen page that lists recent meals and opens a `MealDialog` for the selected one. `Init` loads
 * the list through the `Models` property on page load, on the refresh menu item and after a dialog
 * reports changes. All three paths share one repository instance, which is also passed to each
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Data;
using ValbeVan.Common.Enums;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    /// <summary>
    /// Interaction logic for Kitchen.xaml
    /// </summary>
    public partial class Kitchen
    {
        private readonly ValbeVan.Repository.Hotel _rep = new ValbeVan.Repository.Hotel();

        public Kitchen()
        {
            InitializeComponent();
        }

        #region CONTROL-EVENTS

        /// <summary>
        /// For main ListView
        /// </summary>
        protected List<MealView> Models
        {
            get { return (List<MealView>)(lst.ItemsSource); }
            // Setting null first makes the ListView rebind even if the same list instance is
            // assigned again.
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        private void Init()
        {
            try
            {
                // The argument 30 goes straight to the repository query. Failures show the full
                // exception text, not just the message.
                Models = _rep.GetRecentMeals(30);
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }
        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var dialog = new MealDialog((MealView)lst.SelectedItem, _rep);
                    dialog.ShowDialog();
                    // `IsDirty` is checked as well as the result, because the dialog can change a
                    // meal's status without closing with a true result.
                    if (dialog.DialogResult == true || dialog.IsDirty) RefresList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Refresh List
        /// </summary>
        private void RefresList()
        {
            Init();
        }


        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            Init();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the page height less 105 units, clamped at zero: a 600-high page
            // gives 495, and an 80-high page gives 0.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
        #endregion
    }
}
