/*
 * Shows a summary of credit customers for a date range. Filter opens a DateRangeFilter filled with
 * the stored dates. When the dialog is confirmed, it saves the new dates and reloads Models from
 * Report.GetCreditCustomersSummary. Clicking a column header re-sorts the loaded rows through
 * Common.OrderGridView, which keeps the sort column and direction in _path and _descending between
 * clicks. Print turns each row into ReportData with the date range as filter text, and any error
 * from filtering or printing is shown through App.Alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Transactors
{
    public partial class Creditors : UserControl
    {
        /// <summary>
        /// The range starts as the month up to the moment the control is created. Both ends also
        /// seed the dialog and appear in the printed filter text.
        /// </summary>
        private DateTime from = DateTime.Now.AddMonths(-1), to = DateTime.Now;
        /// <summary>
        /// Sort state is passed by ref to Common.OrderGridView, so each header click can be
        /// compared with the column and direction used last time.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        #region PROPERTIES  

        protected List<CreditorSummary> Models
        {
            get => (List<CreditorSummary>)(lst.ItemsSource);
            set
            {
                // Clearing ItemsSource first makes the ListView rebind even when the list instance
                // assigned is the one already bound; the view refresh then redraws it.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        #endregion PROPERTIES 


        #region Constructors 

        public Creditors()
        {
            InitializeComponent();
        }

        #endregion Constructors 


        #region EVENT HANDLERS  

        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var f = new DateRangeFilter("Creditors Filter");
                f.txtFrom.SelectedDate = from;
                f.txtTo.SelectedDate = to;
                f.ShowDialog();

                // Only a confirmed dialog changes the stored range and reloads; cancelling keeps
                // the previous dates and rows.
                if (f.DialogResult.Value)
                {
                    from = f.txtFrom.SelectedDate.Value;
                    to = f.txtTo.SelectedDate.Value;

                    Models = Report.GetCreditCustomersSummary(from, to).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Before the first confirmed Filter nothing is bound, so there is nothing to sort.
            if (Models == null) return;
            Models = Common.OrderGridView<CreditorSummary>(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked menu item's Uid holds the PrintMode as a number, so a Uid of "1"
                // becomes (PrintMode)1. The yyy format writes the year with at least three digits.
                Common.Print("Creditors", Models.Select(x => new ReportData { FullName = x.FullName, EmailAddress = x.EmailAddress, MobileNo = x.MobileNo, CreditLimit = x.CreditLimit, DaysLimit = x.DaysLimit, Credit = x.TotalCredit, Debit = x.TotalDebit, Date = x.CreatedOn, Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to) }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion EVENT HANDLERS 


        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Leaves 100 pixels for the rest of the layout. A negative height makes the setter
                // throw, and the empty catch then keeps the old height.
                lst.Height = ActualHeight - 100;
            }
            catch (Exception)
            {
            }
        }
    }
}
