/*
 * Shows a customer ranking for a date range in a list view, with the range, target amount and row
 * limit chosen in a modal filter dialog. The accepted values stay in fields and prefill the dialog
 * the next time it opens. Results are ordered by date before display, header clicks re-sort them
 * through Common.OrderGridView, and each row can be printed or opened to list its journals.
 */
namespace ValbeVan.WPF.Reports.Transactors
{
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for Ranking.xaml
    /// </summary>
    public partial class Ranking : UserControl
    {
        /// <summary>
        /// Sort direction and path (_path below) persist between header clicks and are updated by
        /// ref.
        /// </summary>
        bool _descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        
        /// <summary>
        /// Both ends of the range start at the moment the control is created.
        /// </summary>
        DateTime from = DateTime.Now;
        DateTime to = DateTime.Now;
        /// <summary>
        /// These are the default target amount and row count passed to the ranking query.
        /// </summary>
        decimal target = 10000;
        int limit = 10;
        string _path = string.Empty;

        public Ranking()
        {
            InitializeComponent();
        }

        protected List<CustomerRank> Models
        {
            get { return (List<CustomerRank>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces a rebind even when the same list instance is
                // reassigned.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var wnd = new RankingFilter();
                wnd.txtFrom.SelectedDate = from;
                wnd.txtTo.SelectedDate = to;
                wnd.txtTarget.Text = target.ToString();
                wnd.txtLimit.Text = limit.ToString();
                wnd.ShowDialog();
                if (wnd.DialogResult.Value)
                {
                    // The wait cursor is set only after the dialog is accepted, while the query
                    // runs.
                    lst.Cursor = Cursors.Wait;
                    from = wnd.txtFrom.SelectedDate.Value;
                    to = wnd.txtTo.SelectedDate.Value;
                    // The text is parsed as a whole number. An entry such as "2500.50" throws a
                    // FormatException, which the catch reports.
                    target = Convert.ToInt32(wnd.txtTarget.Text);
                    limit = Convert.ToInt32(wnd.txtLimit.Text);
                    Models = Report.GetCustomerRanking(from, to, target, limit).OrderBy(x => x.Date).ToList();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            // This sits outside the try, so the cursor is reset whether the query succeeds or
            // fails.
            lst.Cursor = Cursors.Arrow;
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.Print("CustomerRanking", Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    FullName = x.FullName,
                    MobileNo = x.MobileNo,
                    EmailAddress = x.EmailAddress,
                    Cumulative = x.TotalAmount,
                    Count = x.TransactionCount,
                    Average = x.AverageAmount,
                    Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to),
                }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }
            catch (Exception ex) { App.Alert(ex.Message); }

        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var selected = (CustomerRank)lst.SelectedItem;
                    var wnd = new RankingDetails();
                    wnd.Title = "Ranking Details - " + selected.FullName;
                    // The details window lists the Journal of each entry in the selected
                    // customer's Journals.
                    wnd.Models = selected.Journals.Select(x => x.Journal).ToList();
                    wnd.ShowDialog();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }


        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This reserves 110 pixels. Below that height the result is negative, WPF rejects it
            // with an exception, and the empty catch keeps the previous height.
            try{ lst.Height = this.ActualHeight - 110;
            }
            catch (Exception){ }

        }

    }
}
