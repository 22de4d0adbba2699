/*
 * Collects a category's description, department and margin and saves it through the Products
 * repository passed in by the caller. The constructor fills the department list from the
 * repository. Submit_Click checks the inputs and then saves the Category built by Model. Only a
 * successful save sets DialogResult true; validation and save errors are shown with App.Alert and
 * keep the dialog open.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValbeVan.Repository;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for CategoryDialog.xaml
    /// </summary>
    public partial class CategoryDialog : ModernDialog
    {
        private ValbeVan.Repository.Products _rep;
        /// <summary>
        /// Stays 0 for a new category; the caller sets it when editing, as Categories does.
        /// </summary>
        public int CategoryId { get; set; }
        public CategoryDialog(ValbeVan.Repository.Products rep)
        {
            _rep = rep;
            InitializeComponent();
            cmbDepartments.ItemsSource = _rep.GetDepartments();
            cmbDepartments.DisplayMemberPath = "Description";
            Buttons = new[]
            {
                new System.Windows.Controls.Button
                {
                    Content = "Submit",
                    IsDefault = true
                },
                CancelButton
            };
            Buttons.First()
                .Click += Submit_Click;
        }
        protected Category Model
        {
            get
            {
                // Builds a new Category from the controls on each read. Margin comes from the
                // slider only while cMargin is visible and is 0 otherwise, and the description is
                // trimmed.
                return new Category
                {
                    DepartmentId = ((Department)cmbDepartments.SelectedItem).DepartmentId,
                    Description = txtDescription.Text.Trim(),
                    CategoryId = CategoryId,
                    UniversalId = string.Empty,
                    Margin = cMargin.Visibility == System.Windows.Visibility.Visible ? 
                            (decimal)slider.Value : 0
                };
            }
        }

        private void Slider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Shows the slider value with two decimals, e.g. 12.5 becomes 12.50.
                txtPercent.Text = slider.Value.ToString("N2");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtDescription.Text))
                    errors.Add("you must enter a description");
                if (cmbDepartments.SelectedIndex < 0)
                    errors.Add("Please select a department from the list");
                // All failures are joined one per line into a single exception, so the user sees
                // every problem in one alert.
                if (errors.Count != 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                _rep.Save(Model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
