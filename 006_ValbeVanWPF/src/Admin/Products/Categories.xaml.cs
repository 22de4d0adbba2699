/*
 * Lists product categories in a sortable, searchable grid and runs their add, edit, delete and
 * merge through one Products repository. RefreshList loads every category into _models, ordered by
 * description, and pushes that list into the grid through the Models property. The search box,
 * column headers and menu actions change what Models shows without touching _models, and every
 * successful change calls RefreshList again. Add and edit open CategoryDialog with the same
 * repository and reload only when it closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Entities;
using ValbeVan.Repository;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.WPF.Customs;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class Categories : UserControl
    {
        private readonly ValbeVan.Repository.Products _rep = new ValbeVan.Repository.Products();
        private string _path = string.Empty;
        private bool _descending = false;
        /// <summary>
        /// Full list from the last load; searching always filters this list, not the one currently
        /// shown.
        /// </summary>
        protected List<Category> _models;
        #region Event Handlers
        private void GridViewColumnHeader_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // OrderGridView gets the clicked header plus the last sort path and direction by
            // reference, so it can carry them over between header clicks.
            Models = Common.OrderGridView(Models, 
                (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        #endregion
        protected List<Category> Models
        {
            get { return (List<Category>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the grid rebind even when the same List
                // instance is assigned again; the default view is then refreshed.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        public Categories()
        {
            InitializeComponent();
            RefreshList();
        }
        private void RefreshList()
        {
            try
            {
                _models = _rep.GetCategories()
                              .OrderBy(x => x.Description)
                              .ToList();
                Models = _models;
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Matching ignores case and checks both the category and its department description;
            // empty text matches every item. Because the filter starts from _models, it drops any
            // column sort and goes back to description order.
            Models = _models
                .Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                            x.Department.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var dialog = new CategoryDialog(_rep);
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Category)lst.SelectedItem;
                    var dialog = new CategoryDialog(_rep)
                    {
                        Title = "Update Product Category",
                        CategoryId = model.CategoryId
                    };
                    // The dialog's controls are filled in directly. If no loaded department has
                    // the category's DepartmentId, First throws and the catch shows an alert
                    // instead of opening the dialog.
                    dialog.txtDescription.Text = model.Description;
                    dialog.slider.Value = (double)model.Margin;
                    dialog.cmbDepartments.SelectedItem = ((List<Department>)dialog.cmbDepartments.ItemsSource)
                        .First(x => x.DepartmentId == model.DepartmentId);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Category)lst.SelectedItem;
                    // The Yes/No result is compared as lower-case text, so only a Yes answer
                    // deletes.
                    if (App.Alert(string.Format("Are you sure you want to delete {0}",
                        model.Description), System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(model);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmMerge_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var models = lst.SelectedItems.Cast<Category>().ToList();
                    // Merging needs at least two selected categories; with one selected, nothing
                    // happens. The prompt puts each description on its own line, e.g. two items
                    // give the question followed by "- A" and "- B".
                    if(models.Count() > 1)
                    {
                        var msg = string.Format("Are you sure you want to merge these items\n\n- {0}",
                                string.Join("\n- ", models.Select(x => x.Description)));
                        if (App.Alert(msg, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                        {
                            _rep.Merge(models);
                            RefreshList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Leaves 108 units for the rest of the control and clamps at zero, because WPF rejects
            // a negative Height; an ActualHeight of 500 gives 392, and one of 80 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
