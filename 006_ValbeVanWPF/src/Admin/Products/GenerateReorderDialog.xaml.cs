/*
 * A modal dialog that collects reorder settings: threshold, end date, two periods, a product
 * selection mode with its value, and a universal-data flag. The owner sets the properties before
 * ShowDialog and reads them back when DialogResult is true. Each property reads or writes its
 * control directly. Changing the mode combo reloads the value combo from the repository. Submit
 * closes the dialog only when all three numeric fields parse and are at least 1; otherwise every
 * error is shown in one alert.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class GenerateReorderDialog : ModernDialog
    {
        readonly Repository.Products _rep;

        public GenerateReorderDialog()
        {
            _rep = new Repository.Products();

            InitializeComponent();

            // SelectMode maps SelectedIndex straight to the enum, so the order of this filtered
            // list has to line up with the enum's numeric values.
            var modes = Shared.GetProductSelectModes().Where(x => x.Id != (int)ProductSelectMode.SelectedProducts).ToList();
            cmbSelectModes.ItemsSource = modes;
            cmbSelectModes.SelectedIndex = 0;

            Buttons = new[]
            {
                new Button { Content = "Submit", IsDefault = true },
                CancelButton
            };

            // Only Submit gets a handler; CancelButton is the dialog's own cancel.
            Buttons.First().Click += Submit_Click;
        }

        public int Threshold
        {
            // Convert.ToInt32 throws on non-numeric text, which is why Submit_Click checks
            // IsNumeric before reading these properties.
            get { return Convert.ToInt32(txtThreshold.Text); }
            set { txtThreshold.Text = value.ToString(); }
        }
        public DateTime EndDate
        {
            // With no date picked, the current time is returned, not just the date as the reset
            // button sets.
            get { return txtReorderDate.SelectedDate ?? Shared.Now; }
            set { txtReorderDate.SelectedDate = value; }
        }
        public int ReorderPeriod
        {
            get { return Convert.ToInt32(txtReorderPeriod.Text); }
            set { txtReorderPeriod.Text = value.ToString(); }
        }
        public int OrderPeriod
        {
            get { return Convert.ToInt32(txtOrderPeriod.Text); }
            set { txtOrderPeriod.Text = value.ToString(); }
        }
        public ProductSelectMode SelectMode
        {
            get{return (ProductSelectMode)cmbSelectModes.SelectedIndex;}
            set {cmbSelectModes.SelectedIndex = (int)value;}
        }
        public int SelectValue
        {
            get{return (cmbSelection.SelectedItem as ListItem).Id;}
            // This needs cmbSelection already filled for the current mode, so SelectMode must be
            // set first, as the owner's initializer does. First throws if no entry has the Id, for
            // example a department that no longer exists; the owner's catch then shows the
            // message. In All mode the only entry has Id 0, which matches the owner's initial
            // value.
            set{cmbSelection.SelectedItem = (cmbSelection.ItemsSource as List<ListItem>).First(x => x.Id == value);}
        }
        public bool UseUniversalData
        {
            get{return chkUseUniversalData.IsChecked.GetValueOrDefault();}
            set{chkUseUniversalData.IsChecked = value;}
        }

        private void cmbSelectModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var list = new List<ListItem>();

                // Switches on the selected item's Id, whereas the SelectMode getter uses the
                // index.
                switch ((ProductSelectMode)((ListItem)cmbSelectModes.SelectedItem).Id)
                {
                    case ProductSelectMode.All:
                        list = new List<ListItem>
                        {
                            new ListItem {Id = 0, Description = "All Products"}
                        };
                        break;
                    case ProductSelectMode.Department:
                        list = _rep.GetDepartments()
                            .Select(x => new ListItem { Id = x.DepartmentId, Description = x.Description })
                            .OrderBy(x => x.Description)
                            .ToList();
                        break;
                    case ProductSelectMode.Category:
                        list = _rep.GetCategories()
                            .Select(x => new ListItem { Id = x.CategoryId, Description = x.Description })
                            .OrderBy(x => x.Description)
                            .ToList();
                        break;
                    case ProductSelectMode.Supplier:
                        list = _rep.GetManufacturers()
                            .Select(x => new ListItem { Id = x.ManufacturerId, Description = x.Name })
                            .OrderBy(x => x.Description)
                            .ToList();
                        break;
                }
                cmbSelection.ItemsSource = list;
                // Each list is sorted by description, so after every mode change the
                // alphabetically first entry is selected.
                cmbSelection.SelectedIndex = 0;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void btnResetDate_Click(object sender, RoutedEventArgs e)
        {
            txtReorderDate.SelectedDate = Shared.Now.Date;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var err = new List<string>();
                // The else-if reads the property only once the text is known to be numeric. For
                // example, threshold "abc" and order period "0" give two error lines.
                if (!App.IsNumeric(txtThreshold.Text))
                    err.Add("Re-order threshold must be numeric");
                else if (Threshold <= 0)
                    err.Add("Re-order threshold cannot be less than 1");

                if (!App.IsNumeric(txtReorderPeriod.Text))
                    err.Add("Re-order period must be numeric");
                else if (ReorderPeriod <= 0)
                    err.Add("Re-order period cannot be less than 1");
                
                if (!App.IsNumeric(txtOrderPeriod.Text))
                    err.Add("Order period must be numeric");
                else if (OrderPeriod <= 0)
                    err.Add("Order period cannot be less than 1");

                // The joined errors are thrown into the catch below to be shown. DialogResult
                // stays unset, so the dialog remains open.
                if (err.Count != 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, err)); 

                // Setting DialogResult closes the modal window and lets the owner's `== true`
                // check pass.
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
