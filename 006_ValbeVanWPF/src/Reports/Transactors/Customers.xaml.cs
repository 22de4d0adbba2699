/*
 * Lists customers filtered by report type, search text and tags, with column sorting and printing.
 * The tag list is loaded once when the window is built and is passed to every filter dialog
 * together with the current selection. A confirmed filter stores the type, text and tags in fields
 * and reloads Models sorted by full name. Header clicks then re-sort the current Models using the
 * sort state kept in _path and _descending.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for Customers.xaml
    /// </summary>
    public partial class Customers
    {
        public Customers()
        {
            InitializeComponent();
            // Tags are loaded only here, so tags added later do not appear until a new window is
            // built.
            this._tags = Report.GetTags().ToList();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Before the first filter there is nothing to sort.
            if (this.Models == null) return;
            // The path and direction are passed by reference, so whatever the helper writes to
            // them is kept for the next header click.
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref this._path, ref this._descending);
        }
        private readonly List<CustomTag> _tags;
        /// <summary>
        /// A combo index that is cast straight to CustomerReportType, so the order of the combo's
        /// items must match the enum's numbering.
        /// </summary>
        private int type;
        private string filter = "";
        private List<int> _selectedTags = new List<int>();
        protected List<CustomerView> Models
        {
            get { return (List<CustomerView>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private string _path = string.Empty;
        private bool _descending;

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected tags go in as a fresh array, so the dialog opens with the previous
                // choice.
                var param = new CustomersFilter(this._tags, this._selectedTags.ToArray());
                param.cmbType.SelectedIndex = this.type;
                
                param.txtSearch.Text = filter;
                param.ShowDialog();
                if (param.DialogResult.Value)
                {
                    this.type = param.cmbType.SelectedIndex;
                    this.filter = param.txtSearch.Text;
                    this._selectedTags = param.SelectedTags;
                    // The list is sorted by full name here; a later header click replaces that
                    // order.
                    this.Models = Report.GetCustomersReport((CustomerReportType)this.type, this.filter, this._selectedTags.ToArray()).OrderBy(x => x.FullName).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The print mode comes from the clicked menu item's Uid, and the filter line is
                // left empty. Before any filter Models is null and Select throws into the alert.
                Common.Print("Customers", Models.Select(x => new ReportData()
                {
                    FullName = x.FullName,
                    MobileNo = x.MobileNo,
                    EmailAddress = x.EmailAddress,
                    Address = x.Address,
                    Filter = ""
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.Continous);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list height is the window height minus 108, never below 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

    }
}
