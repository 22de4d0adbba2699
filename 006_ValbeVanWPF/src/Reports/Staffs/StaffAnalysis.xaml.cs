/*
 * A user control that shows per-staff activity totals for a date range, lets the user re-sort the
 * columns, and prints or exports the rows. Filter asks for a range, stores it in from and to, and
 * loads rows from Report.GetStaffAnalysisReport through Models. Header clicks pass the rows,
 * together with the _path and _descending fields, to Common.OrderGridView. Print either exports
 * the rows as they are or maps them to ReportData, captioned with the stored range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Staffs
{
	/// <summary>
	/// Interaction logic for StaffAnalysis.xaml
	/// </summary>
	public partial class StaffAnalysis : UserControl
	{
        public StaffAnalysis( )
        {
            InitializeComponent( );
        }

        /// <summary>
        /// The setter clears ItemsSource before assigning, so assigning the same list instance
        /// back, for example a re-sorted one, still makes the list rebind its items.
        /// </summary>
        protected List<StaffAnalysisItem> Models
        {
            get
            {
                return (List<StaffAnalysisItem>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView( lst.ItemsSource ).Refresh( );
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Nothing can be sorted until rows have been loaded.
            if ( this.Models == null ) return;
            // The sort field and direction are passed by reference so that OrderGridView can
            // update them for the next click.
            this.Models = Common.OrderGridView( this.Models, sender as GridViewColumnHeader, ref _path, ref _descending );
        }

        #region Reports

        private void Filter( object sender, RoutedEventArgs e )
        {
            try
            {
                DateRangeFilter window = new DateRangeFilter( "Staff Analysis Filter", null, null );
                window.txtFrom.SelectedDate = from;
                window.txtTo.SelectedDate = to;
                window.ShowDialog( );

                // Only a confirmed dialog changes the stored range and reloads; otherwise the
                // current rows stay.
                if ( window.DialogResult.Value )
                {
                    // If a picker is empty, .Value throws and the catch shows the message; when
                    // only the To picker is empty, from has already been updated.
                    from = window.txtFrom.SelectedDate.Value;
                    to = window.txtTo.SelectedDate.Value;

                    // The wait cursor is reset at the end of the method, outside the try, so it is
                    // restored after both success and a caught failure.
                    this.Cursor = Cursors.Wait;
                    Models = Enumerable.ToList( Report.GetStaffAnalysisReport( from, to ) );
                }
            }
            catch ( Exception ex )
            {
                App.Alert( ex.Message );
            }

            this.Cursor = Cursors.Arrow;
        }

        #endregion

        #region Printing

        private void Print( object sender, System.Windows.RoutedEventArgs e )
        {
            try
            {
                // The menu item's Uid carries the numeric PrintMode value.
                short mode = Convert.ToInt16( ( sender as MenuItem ).Uid );
                // The caption shows both dates as day, abbreviated month name and year.
                string filter = string.Format( "{0:dd MMM yyy} to {1:dd MMM yyy}", from, to );
                if ( mode == (int)PrintMode.ExportToExcel )
                    Common.ExportToExcel( this.Models, filter );
                else
                    Common.Print( "StaffAnalysis"
                                , this.Models.Select( x => new ReportData
                                {
                                    FullName = x.Staff.FullName,
                                    SalesCount = x.SalesCount,
                                    SalesValue = x.SalesValue,
                                    DispenseCount = x.DispenseCount,
                                    DispenseValue = x.DispenseValue,
                                    PickCount = x.PickCount,
                                    PickValue = x.PickValue,
                                    PresaleCount = x.PresaleCount,
                                    PresaleValue = x.PresaleValue,
                                    PostingCount = x.PostingCount,
                                    PostingValue = x.PostingValue,
                                    CheckCount = x.CheckCount,
                                    CheckValue = x.CheckValue,
                                    MealCount = x.MealCount,
                                    MealValue = x.MealValue,
                                    MealServedCount = x.MealServedCount,
                                    MealServedValue = x.MealServedValue,
                                    MealPackedCount = x.MealPackedCount,
                                    MealPackedValue = x.MealPackedValue,
                                    AdjustCount = x.AdjustCount,
                                    AdjustValue = x.AdjustValue,
                                    TotalReceipts = x.TotalCount,
                                    TotalValue = x.TotalValue,
                                    Filter = filter
                                } )
                                , (PrintMode)Convert.ToInt16( ( sender as MenuItem ).Uid )
                                , PrintOrientations.Landscape
                                , PrintSize.Medium
                     );
            }
            catch ( Exception ex )
            {
                App.Alert( ex.Message );
            }
        }

        #endregion

        #region Sizing

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list tracks the control's height less a fixed 105 pixels and is clamped at zero,
            // so a very small control never sets a negative height.
            lst.Height = Math.Max(0, this.ActualHeight - 105);
        }

        #endregion

        /// <summary>
        /// Starts at midnight on the first of the current month: the current date is formatted with
        /// a literal day of 01 and parsed back using the current culture.
        /// </summary>
        DateTime from = Convert.ToDateTime( string.Format( "{0:01/MMM/yyy}", DateTime.Now ) );
        DateTime to = DateTime.Now;

        /// <summary>
        /// The sort state is read and written only through OrderGridView.
        /// </summary>
        string _path = string.Empty; bool _descending = false;
	}
}
