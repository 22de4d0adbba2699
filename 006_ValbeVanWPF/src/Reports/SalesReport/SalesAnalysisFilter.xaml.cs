/*
 * Collects two date ranges and a department and category choice in a modal dialog for a sales
 * analysis. The constructor stores the full category list and blocks older start dates for users
 * who are not super admins when a report limit is set. Submit closes the dialog with a true result
 * only when all four date boxes hold text. Changing the department rebuilds the category choices
 * from the stored list.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.SalesReport
{
    public partial class SalesAnalysisFilter : ModernDialog
    {
        #region Members

        public List<ListItem> _categories;

        #endregion Members

        #region Constructors

        public SalesAnalysisFilter(List<ListItem> categories)
        {
            InitializeComponent();

            _categories = categories;

            if (!App.CurrentUser.HasRole(Roles.SUPER_ADMIN) && App.Config.ReportLimit > 0)
            {
                // With a ReportLimit of 30, start dates from 100 years before that cutoff up to 30
                // days ago are blacked out. End dates stay open.
                DateTime date = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                CalendarDateRange range = new CalendarDateRange(date.AddYears(-100), date);
                txtFromA.BlackoutDates.Add(range);
                txtFromB.BlackoutDates.Add(range);
            }
            // The first button must be Submit, because the next line attaches the click handler to
            // it.
            Buttons = new Button[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        #endregion Constructors

        #region Methods

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFromA.Text) || string.IsNullOrEmpty(txtFromB.Text))
                    throw new InvalidOperationException("Please enter a start date");

                if (string.IsNullOrEmpty(txtToA.Text) || string.IsNullOrEmpty(txtToB.Text))
                    throw new InvalidOperationException("Please enter an end date");

                // Setting DialogResult closes the dialog. A thrown validation error only shows an
                // alert and keeps it open.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void cmbDepartment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The first stored item stays at the top for every department.
                List<ListItem> categories = _categories.Take(1).ToList();

                // Index 0 offers only that first item. Higher indexes add the categories whose
                // GroupId matches the selected department's Id.
                if (cmbDepartment.SelectedIndex > 0)
                {
                    categories.AddRange(_categories.Where(x => x.GroupId == ((ListItem)cmbDepartment.SelectedItem).Id));
                }

                cmbCategory.ItemsSource = categories;
                cmbCategory.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion Methods
    }
}
