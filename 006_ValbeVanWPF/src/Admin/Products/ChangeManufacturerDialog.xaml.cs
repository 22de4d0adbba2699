/*
 * Moves the products with the given ids to one chosen manufacturer, after showing their count. The
 * dialog closes with success only once the repository call returns.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ChangeManufacturerDialog : ModernDialog
    {
        public ChangeManufacturerDialog(Repository.Products rep, List<int> ids)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _ids = ids;
            // The count is formatted with N0, so 1500 ids are shown with a group separator.
            txInfo.Text = string.Format("{0:N0} product(s) selected", ids.Count);
            cmbManufacturers.ItemsSource = rep.GetManufacturersAsListItems();
        }

        private readonly Repository.Products _rep;
        private readonly List<int> _ids;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is sent until a manufacturer is chosen.
                if (cmbManufacturers.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a manufacturer");
                // One MoveToManufacturer call carries every id and the current username. An
                // exception is shown as an alert and keeps the dialog open.
                _rep.MoveToManufacturer(((ListItem)cmbManufacturers.SelectedItem).Id, App.CurrentUser.Username, _ids.ToArray());
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
