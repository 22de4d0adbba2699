/*
 * Shows a cash-flow statement for a date range chosen in a filter dialog, lists it in lst and
 * prints it. The range is kept in the from and to fields, so each filter dialog reopens with the
 * last range chosen and printing reuses it for the report caption. Filter loads the rows through
 * the Models property, and Print reads them back from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for CashFlow.xaml
    /// </summary>
    public partial class CashFlow : UserControl
    {
        /// <summary>
        /// The getter returns null until Filter first assigns a list; the setter clears ItemsSource
        /// before assigning so the list rebinds even when the same list instance is passed again.
        /// </summary>
        protected List<CashFlowSummary> Models
        {
            get { return (List<CashFlowSummary>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Defaults the start to the first of January of the current year.
        /// </summary>
        System.DateTime from = new System.DateTime(System.DateTime.Now.Year, 1, 1);
        System.DateTime to = System.DateTime.Now;

        public CashFlow()
        {
            InitializeComponent();
        }


        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                const string title = "Cash-flow Filter";
                var dialog = new DateRangeFilter(title);
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    // Rows are sorted by Id, and rows that share an Id are sorted by Description.
                    Models = Report.GetCashFlow(from, to).OrderBy(x => x.Id).ThenBy(x => x.Description).ToList();
                    txTitle.Text = ("Cash-flow Statement " + Shared.GetDateRangeDescription(from, to)).ToUpper();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked menu item's Uid holds the print mode as a number, which is parsed to
                // Int16 and cast to PrintMode; every row carries the same upper-cased range
                // caption.
                Common.Print("CashFlowStatement", Models.Select(x =>
                    new ReportData() { Description = x.Description, Credit = x.TotalCredit, Debit = x.TotalDebit, Balance = x.Balance, Filter = Shared.GetDateRangeDescription(from, to).ToUpper() }),
                    (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps 108 pixels of the control's height for the content above the list; an
            // ActualHeight of 500 gives the list 392, and Math.Max holds it at zero when the
            // control is shorter than 108.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
