/*
 * Dialog for choosing one product, a date range and, depending on the report, a staff member and a
 * price type. Products are fetched once in the constructor and searched in memory. Callers restore
 * earlier choices through one SetFor method, then read ProductId, StaffId, Username or TypeId once
 * DialogResult is true.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for ProductLogFilter.xaml
    /// </summary>
    public partial class ProductLogFilter : ModernDialog
    {
        /// <summary>
        /// Materialized once so each search filters the same snapshot without querying Report
        /// again.
        /// </summary>
        IEnumerable<ListItem> _products;
        public ProductLogFilter(string title)
        {
            InitializeComponent();
            this.Title = title;
            _products = Report.GetProducts().ToList();
            lst.ItemsSource = _products;
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        public void Search()
        {
            // Keeps the products whose Key matches txtQ.Text through Search, in a new list, so
            // list indexes now refer to the filtered products.
            this.lst.ItemsSource = _products.Where(x => x.Key.Search(txtQ.Text)).ToList();
        }

        public void Search(object sender, KeyEventArgs e)
        {
            Search();
        }

        public void SetForBasic(DateTime from, DateTime to, string searchedText, int pindex)
        {
            this.txtFrom.SelectedDate = from;
            this.txtTo.SelectedDate = to;
            // The search runs before the index is set, so pindex points into the filtered list. If
            // the text leaves three products, an index of 2 selects the third.
            if (!string.IsNullOrEmpty(searchedText))
            {
                this.txtQ.Text = searchedText;
                this.Search();
            }
            this.lst.SelectedIndex = pindex;
        }

        public void SetForProductLog(DateTime from, DateTime to, int pindex, int staffIndex, string searchedText)
        {
            SetForBasic(from, to, searchedText, pindex);
            // The staff combo is shown and filled only here and in SetForPriceLog, so StaffId and
            // Username are usable only after one of these calls.
            this.wrpStaff.Visibility = System.Windows.Visibility.Visible;
            this.cmbStaff.ItemsSource = Report.GetStaffs();
            this.cmbStaff.SelectedIndex = staffIndex;
            this.wrpStaff.Width = 405;
            this.cmbStaff.Width = 405;
        }

        public void SetForPriceLog(DateTime from, DateTime to, int pindex, int staffIndex, int typeIndex, string searchedText)
        {
            SetForBasic(from, to, searchedText, pindex);
            this.wrpStaff.Visibility = System.Windows.Visibility.Visible;
            this.cmbStaff.ItemsSource = Report.GetUsers();
            this.cmbStaff.SelectedIndex = staffIndex;
            // The type combo is filled only here, so reading TypeId needs this call first.
            this.wrpType.Visibility = System.Windows.Visibility.Visible;
            this.cmbType.ItemsSource = Report.GetPriceTypes();
            this.cmbType.SelectedIndex = typeIndex;
        }

        /// <summary>
        /// These properties cast the current selection and read it directly, so with nothing
        /// selected they throw NullReferenceException.
        /// </summary>
        public int ProductId
        {
            get { return (lst.SelectedItem as ListItem).Id; }
        }

        public int StaffId
        {
            get { return (cmbStaff.SelectedItem as ListItem).Id; }
        }

        public string Username
        {
            get { return (cmbStaff.SelectedItem as ListItem).Key; }
        }

        public int TypeId
        {
            get { return (cmbType.SelectedItem as ListItem).Id; }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");
                // A product is required here, on top of the two dates that AdjustmentsFilter also
                // checks.
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a product from the list");

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
