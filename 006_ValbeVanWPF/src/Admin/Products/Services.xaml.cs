/*
 * Admin page that lists services. On load it fetches every service from the repository into
 * _models and shows them in lst sorted by description. Typing in txtQ filters from _models, and
 * clicking a column header reorders whatever is currently shown. New and Edit open ServiceDialog
 * with this page's repository and reload the list when the dialog returns true. Merge lets the
 * user choose a target among the selected services, asks for confirmation, then merges them
 * through the repository and reloads.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Resources;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Common;
using System.Collections.Generic;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class Services
    {
        /// <summary>
        /// _models holds the unfiltered result of the last refresh, while Models is the possibly
        /// filtered list bound to lst.
        /// </summary>
        protected List<Service> _models = new List<Service>();
        private readonly ValbeVan.Repository.Products _rep = new ValbeVan.Repository.Products();

        public Services()
        {
            InitializeComponent();
        }

        private string _path=string.Empty;
        /// <summary>
        /// The sort column and direction live in these fields and are passed by ref, so
        /// Common.OrderGridView can update them from one header click to the next.
        /// </summary>
        private bool _descending;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The current Models, possibly filtered, is ordered, and the result is bound directly
            // without going through the Models setter, so the description sort is not reapplied.
            var ordered = Common.OrderGridView(Models, (System.Windows.Controls.GridViewColumnHeader)sender, ref _path, ref _descending);
            lst.ItemsSource = null;
            lst.ItemsSource = ordered;
        }


        protected List<Service> Models
        {
            get
            {
                return (List<Service>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _models = _rep.GetServices().ToList();
                Models = _models;

                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each keystroke reapplies the Search extension to the full _models, so deleting
            // characters widens the results again.
            Models = _models.Where(x => x.Description.Search(txtQ.Text)).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new ServiceDialog(_rep);
                diag.ShowDialog();

                if (diag.DialogResult.Value)
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The Service setter copies the selected item's fields into the dialog, and
                    // the dialog's Submit builds a new Service from them.
                    var diag = new ServiceDialog(_rep)
                    {
                        Title = "Update Service Details",
                        Service = (Service)lst.SelectedItem
                    };
                    diag.ShowDialog();

                    if (diag.DialogResult.Value)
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

        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            if (lst.SelectedIndex >= 0)
            {
                // Every selected row becomes a candidate target, shown as its description,
                // department and code.
                var selected = lst.SelectedItems.Cast<Service>().ToList();
                var list = selected.Select(x => new ListItem { Id = x.ServiceId, Description = string.Format("{0} {1} {2}", x.Description, x.Department, x.Code), Key = x.UniversalId }).ToList();
                var diag = new SelectDialog(list,"") { Title = "MERGER SERVICES" };
                diag.ShowDialog();

                if (diag.DialogResult.GetValueOrDefault())
                {
                    if (
                        App.Alert(
                            "Are you sure you want to merge these services into\n" +
                            diag.Item.Description +
                            " because this action cannot be reversed\n\n- " + string.Join("\n- ", selected.Select(x => x.Description)),
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The target is found by matching SelectDialog's Item.Id against the
                        // selection the list was built from. The whole selection, including the
                        // target, is passed to Merge.
                        _rep.Merge(selected, selected.First(x => x.ServiceId == diag.Item.Id));
                        RefreshList();
                    }
                }
            }
            }
            catch (Exception ex)
            {
                App.Alert("Services could not be merged, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list height follows the window, reserving 108 units, and Math.Max stops it going
            // negative when the window is very small.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }

}
