/*
 * Filter dialog for the stock report. The caller sets Departments, Categories and Manufacturers,
 * fills the combo boxes, shows the dialog and reads the selections after a true result. A
 * department change rebuilds the category choices: the first item of Categories, then those whose
 * GroupId equals the selected department's Id. Submit always accepts, since no input is checked
 * here.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StocksFilter.xaml
    /// </summary>
    public partial class StocksFilter : ModernDialog
    {
        #region Properties

        /// <summary>
        /// Gets or sets the departments.
        /// </summary>
        /// <value>The departments.</value>
        public IEnumerable<ListItem> Departments { get; set; }
        public IEnumerable<ListItem> Categories { get; set; }
        public IEnumerable<ListItem> Manufacturers { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StocksFilter" /> class.
        /// </summary>
        public StocksFilter()
        {
            InitializeComponent();

            // add custom dialog buttons
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        #endregion

        #region Methods

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion

        private void cmbDepartments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The first category always stays at index 0; in the stock report it is the "All
                // Categories" entry. First() throws on an empty list, and the catch reports that.
                List<ListItem> items = new [] {Categories.First() }.ToList();

                // Index 0 is the leading department entry, so with it selected only the leading
                // category is offered.
                if (cmbDepartments.SelectedIndex > 0)
                    items.AddRange(Categories.Where(x => x.GroupId == ((ListItem)cmbDepartments.SelectedItem).Id));

                cmbCategory.ItemsSource = items;
                cmbCategory.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
