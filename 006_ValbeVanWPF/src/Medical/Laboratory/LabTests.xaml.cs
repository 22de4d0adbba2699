/*
 * Lists lab tests sorted by service description, with a search box and actions to create, edit and
 * remove tests or to add existing services as tests. Loading the page or refreshing it reloads
 * _tests from the medical repository. The search filters that cached copy without querying again.
 * Each dialog action reloads the list only when the dialog returns true, and the list height
 * follows the page height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.WPF.Admin.Products;

namespace ValbeVan.WPF.Medical.Laboratory
{
    /// <summary>
    /// Interaction logic for LabTests.xaml
    /// </summary>
    public partial class LabTests
    {
        /// <summary>
        /// The unfiltered list from the last successful load. It is null until the first load
        /// succeeds.
        /// </summary>
        protected List<Entities.LabTest> _tests;
        /// <summary>
        /// Created once per page; the product repository is handed to every LabTestDialog opened
        /// here.
        /// </summary>
        private readonly Repository.Medical _medicalRep = new Repository.Medical();
        private readonly Repository.Products _productRep = new Repository.Products();

        public LabTests()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A write-only property. Each assignment binds a new copy sorted by description, so search
        /// results keep the same order as the full list.
        /// </summary>
        protected List<Entities.LabTest> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Service.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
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
                // Exceptions are swallowed. On failure, _tests and the shown list stay as they
                // were.
                _tests = _medicalRep.GetLabTests().ToList();
                Models = _tests;
                lst.Focus();
            }
            catch
            {
                // ignored
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Matches on description only, case-insensitive, against the cached list. If the first
            // load failed, _tests is null and there is nothing to filter.
            if (_tests == null) return;
            Models = _tests.Where(x => x.Service.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no Service assigned, the dialog builds a new test with service id 0.
                Window dialog = new LabTestDialog(_productRep);
                dialog.ShowDialog();
                if (dialog.DialogResult.Value) RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAddExService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new Dialogs.AddItemsDialog(_medicalRep.GetServices());
                dialog.ShowDialog();
                if (!dialog.DialogResult.Value) return;
                // The ids of every chosen service are passed to AddExistingService together, and
                // the list is then reloaded.
                _medicalRep.AddExistingService(dialog.SelectedItems.Select(x => x.Id).ToList());
                RefreshList();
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
                if (lst.SelectedIndex < 0) return;
                // The initializer runs after the constructor, so the department list is already
                // loaded when the Service setter looks up the department.
                Window dialog = new LabTestDialog(_productRep) { Service = ((Entities.LabTest)lst.SelectedItem).Service };
                dialog.ShowDialog();
                if (dialog.DialogResult.Value) RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;
                // Only an explicit No cancels. Every selected row is removed, not just the first.
                if (App.Alert("Are you sure you want to remove the selected tests from the list?\nYou can add them back by clicking Add Existing Service button above.", MessageBoxButton.YesNo) == MessageBoxResult.No) return;
                _medicalRep.Remove(lst.SelectedItems.Cast<Entities.LabTest>());
                RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Math.Max keeps the height at zero when the page is shorter than the fixed offset.
            lst.Height = Math.Max(0, ActualHeight - 155);
        }
    }
}
