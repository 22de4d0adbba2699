/*
 * Lists staff log categories sorted by description and lets the user add, edit or delete them.
 * Each action opens a LogTypeDialog or a confirmation, writes through the shared repository, and
 * then calls Init to reload the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class LogTypes: UserControl
    {
        protected List<StaffLogCategory> Models
        {
            set
            {
                // Clearing ItemsSource first forces a rebind; the OrderBy is lazy and is only
                // enumerated when the list view reads it.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description);
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        private readonly Repository.Staffs rep = new Repository.Staffs();

        public LogTypes()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Refresh the content rendered by this control
        /// </summary>
        public void Init()
        {
            Models = rep.GetLogCategories();
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new LogTypeDialog();
            dialog.ShowDialog();

            // DialogResult is nullable; only an explicit true saves, so cancelling or closing
            // leaves the list unchanged.
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                rep.Save(dialog.Model);

                Init();
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no row is selected, where SelectedIndex is -1.
            if (lst.SelectedIndex >= 0)
            {
                var model = (StaffLogCategory)lst.SelectedItem;
                var dialog = new LogTypeDialog()
                {
                    Title = "Update Staff Log Category",
                    TypeId = model.CategoryId
                };
                dialog.txtDescription.Text = model.Description;

                dialog.ShowDialog();

                if (dialog.DialogResult != null && dialog.DialogResult.Value)
                {
                    rep.Save(dialog.Model);
                    Init();
                }
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;

                var model = (StaffLogCategory)lst.SelectedItem;

                // Only a Yes answer continues; the result is compared as lower-case text.
                if (App.Alert("Are you sure you want to delete " + model.Description,
                    MessageBoxButton.YesNo).ToString().ToLower() != "yes") return;

                rep.Delete(model);
                Init();
            }
            catch (Exception ex)
            {
                // A failed delete shows the exception text and the list is not reloaded.
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Leaves 165 units for the rest of the layout; when ActualHeight is under 165 the
                // negative height throws and the exception is swallowed.
                lst.Height = (ActualHeight - 165);
            }
            catch (Exception)
            {
            }
        }
    }


}
