/*
 * Lists presale transactions for a chosen date range and staff member, with a gross total and a
 * record count, and lets the user sort and print them. Filter runs a dialog, keeps the chosen
 * range and staff index in fields, and loads rows through Models, whose setter rebinds the list
 * and recomputes the totals. Header clicks re-sort the current rows through the same setter, and
 * Print sends them on with the stored range as filter text.
 */
namespace ValbeVan.WPF.Reports.Transactions
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using ValbeVan.Common.Enums;
    using ValbeVan.Entities;
    using ValbeVan.Repository;

    /// <summary>
    /// Interaction logic for PresaleDetails.xaml
    /// </summary>
    public partial class PresaleDetails
    {
        #region Public

        public PresaleDetails()
        {
            this.InitializeComponent();
        }

        #endregion
        #region Protected

        /// <summary>
        /// Exposes the list's ItemsSource as the data set, so sorting and printing work on exactly
        /// what is on screen.
        /// </summary>
        protected System.Collections.Generic.List<PresaleTransaction> Models
        {
            get
            {
                return (System.Collections.Generic.List<PresaleTransaction>)this.lst.ItemsSource;
            }

            set
            {
                // Clearing first makes the list rebind even if the same list instance is assigned
                // again.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource)
                    .Refresh();
                // Totals are computed from the new rows, so the value must not be null; an empty
                // list shows 0.00 and 0.
                this.txtGross.Text = $"Gross: {value.Sum(x => x.Amount):N2}";
                this.txtCount.Text = $"No of Records: {value.Count():N0}";
            }
        }

        #endregion

        #region Events

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is seeded with the last accepted range and staff index, so the filter
                // persists between openings.
                DateSelectFilter dateSelectFilter = new DateSelectFilter("Presale Filter", Report.GetStaffs(false));
                dateSelectFilter.txtFrom.SelectedDate = this.from;
                dateSelectFilter.txtTo.SelectedDate = this.to;
                dateSelectFilter.cmb.SelectedIndex = this.staff;
                dateSelectFilter.ShowDialog();
                if (dateSelectFilter.DialogResult.Value)
                {
                    this.from = dateSelectFilter.txtFrom.SelectedDate.Value;
                    this.to = dateSelectFilter.txtTo.SelectedDate.Value;
                    // The combo index is stored only to restore the selection; the query uses the
                    // selected item's Id.
                    this.staff = dateSelectFilter.cmb.SelectedIndex;
                    this.Models = Report.GetPresaleTransactions(this.from, this.to, dateSelectFilter.SelectedItem.Id).ToList();
                }
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Both bounds start at the current moment until the first filter is accepted.
        /// </summary>
        private System.DateTime from = DateTime.Now;

        private System.DateTime  to = DateTime.Now;

        private int staff;

        /// <summary>
        /// Descending and Path hold the last sort, so a repeat click on the same column can reverse
        /// it.
        /// </summary>
        private bool Descending;

        private string Path = string.Empty;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                // The sort key is the property path bound to the clicked column, read by
                // reflection on each row.
                var path = ((Binding)header.Column.DisplayMemberBinding).Path.Path;
                // Example: clicking Amount sorts ascending, clicking Amount again sorts
                // descending, and clicking Date then starts ascending again.
                if (this.Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;
                this.Models = (Descending ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)) : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null))).ToList();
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
                // The print mode comes from the clicked menu item's Uid, parsed as a number and
                // cast to PrintMode.
                Common.Print("PresaleDetails", this.Models.Select(x => new ReportData
                                                                             {
                                                                                 Date = x.EnteredOn,
                                                                                 ReceiptNo = x.ReceiptNo,
                                                                                 Amount = x.Amount,
                                                                                 Transactor = x.Transactor,
                                                                                 Discounter = x.Preseller,
                                                                                 Staff = x.Staff,
                                                                                 Filter = $"{this.from:dd MMM yyy} to {this.to:dd MMM yyy}"
                                                                             }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 108 pixels for the rest of the window; the Math.Max call keeps the height
            // from going below zero.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
