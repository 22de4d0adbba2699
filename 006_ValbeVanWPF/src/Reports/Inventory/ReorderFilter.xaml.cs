/*
 * Filter dialog whose department, category and manufacturer lists are set through its properties.
 * Choosing a department narrows the category combo to that department's categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class ReorderFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public ReorderFilter()
        {
            InitializeComponent();
            Buttons = new Button[]
            {
                new Button {Content = "Submit",IsDefault = true}, CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        public IEnumerable<Entities.ListItem> Departments { get; set; }
        public IEnumerable<Entities.ListItem> Categories { get; set; }
        public IEnumerable<Entities.ListItem> Manufacturers { get; set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // No checks are made here, and Submit just closes the dialog with a true result.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void cmbDepartments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The first Categories entry always stays at the top. If a department past index 0
                // is selected, the categories whose GroupId equals its Id follow. For example,
                // department Id 4 keeps the first entry plus every category with GroupId 4, while
                // index 0 leaves only the first entry. If Categories is empty or null, First
                // throws into the alert.
                var list = new List<ValbeVan.Entities.ListItem> { Categories.First() };

                if (cmbDepartments.SelectedIndex > 0)
                {
                    list.AddRange(Categories.Where(x => x.GroupId == ((Entities.ListItem)cmbDepartments.SelectedItem).Id));

                }

                cmbCategory.ItemsSource = list;

                // The category choice goes back to the first entry after every department change.
                cmbCategory.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
