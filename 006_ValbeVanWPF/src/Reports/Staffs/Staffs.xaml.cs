/*
 * A user control that lists staff records matching a from/to date range, a birthday range, a
 * qualification and a designation, with column sorting and printing. Filter opens StaffsFilter,
 * fills its combo boxes from Report, and restores the previous choices. On confirmation it saves
 * those choices and reloads the rows through Report.GetStaffList, passing the Id of each selected
 * ListItem. Sorting is done here, by reflection on the clicked column's binding path, with the
 * Path and Descending fields toggling the direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Staffs
{
    using StaffView = ValbeVan.Entities.StaffView;
	/// <summary>
	/// Interaction logic for Staffs.xaml
	/// </summary>
	public partial class Staffs : UserControl
	{
		public Staffs()
		{
            InitializeComponent( );
        }

        /// <summary>
        /// Clearing ItemsSource before assigning forces a rebind even when the same list instance
        /// is assigned back.
        /// </summary>
        protected List<StaffView> Models
        {
            get
            {
                return (List<StaffView>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView( lst.ItemsSource ).Refresh( );
            }
        }

        #region Sorting

        private void GridViewColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                var element = ( sender as GridViewColumnHeader );
                // The sort key is the property path of the column's DisplayMemberBinding; a column
                // without a Binding makes this throw, and the catch below reports it.
                string prop = ( ( element.Column.DisplayMemberBinding as Binding ).Path.Path );

                // Clicking the same column again (compared case-insensitively) flips the
                // direction; a different column always starts ascending.
                if ( Path.Equals( prop, StringComparison.CurrentCultureIgnoreCase ) )
                    this.Descending = !Descending;
                else
                    this.Descending = false;

                this.Path = prop; //cache the property

                // Each row's value is read through reflection on its runtime type, so the path
                // must name a public property; null Models also ends in the catch.
                this.Models = ( Descending ? this.Models.OrderByDescending( o => o.GetType( ).GetProperty( prop ).GetValue( o, null ) )
                                : this.Models.OrderBy( o => o.GetType( ).GetProperty( prop ).GetValue( o, null ) ) ).ToList( );
            }
            catch ( Exception ex )
            {
                App.Alert( ex.Message );
            }
        }
        #endregion

        #region Reports

        private void Filter( object sender, RoutedEventArgs e )
        {
            try
            {
                StaffsFilter window = new StaffsFilter( );
                // The item sources are set before SelectedIndex so that the saved indexes select
                // entries in the freshly loaded lists.
                window.cmbQualification.ItemsSource = Report.GetQualifications( );
                window.cmbDesignation.ItemsSource = Report.GetDesignations( );
                window.txtFrom.SelectedDate = from;
                window.txtTo.SelectedDate = to;
                window.txtBDayFrom.SelectedDate = bdayfrom;
                window.txtBDayTo.SelectedDate = bdayto;
                window.cmbQualification.SelectedIndex = qualification;
                window.cmbDesignation.SelectedIndex = designation;
                window.ShowDialog( );

                if( window.DialogResult.Value ) 
                {
                    // The dates stay nullable, so a cleared picker is passed to the query as null.
                    from = window.txtFrom.SelectedDate;
                    to = window.txtTo.SelectedDate;

                    bdayfrom = window.txtBDayFrom.SelectedDate;
                    bdayto = window.txtBDayTo.SelectedDate;

                    qualification = window.cmbQualification.SelectedIndex;
                    designation = window.cmbDesignation.SelectedIndex;
                    // If a combo box has no selection, the cast yields null, .Id throws, and the
                    // message is shown instead of reloading.
                    this.Models = Enumerable.ToList( Report.GetStaffList(
                                                    from
                                                    , to
                                                    , bdayfrom
                                                    , bdayto
                                                    , ( (ListItem)window.cmbQualification.SelectedItem ).Id
                                                    , ( (ListItem)window.cmbDesignation.SelectedItem ).Id ) );
                }
            }
            catch ( Exception ex )
            {
                App.Alert( ex.Message );
            }
        }
        #endregion

        #region Printing

        private void Print( object sender, RoutedEventArgs e )
        {
            try
            {
                // Birthdays print as month and year only, with an empty string when there is none;
                // the filter caption is left empty.
                Common.Print( "Staffs"
                    , this.Models.Select( x => new ReportData
                    {
                        FullName = x.FullName,
                        EmailAddress = x.EmailAddress,
                        MobileNo = x.MobileNo,
                        Qualification = x.Qualification,
                        Designation = x.Designation,
                        ResumptionDate = x.ResumedOn,
                        DisengagedDescription = x.DisengagedDescription,
                        BirthDay = x.DateOfBirth.HasValue ? x.DateOfBirth.Value.ToString(@"MMM/yyy") : string.Empty,
                        Filter = string.Empty
                    } )
                    , ( PrintMode )Convert.ToInt16( ( sender as MenuItem ).Uid )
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
            // The list fills the control's height less 108 pixels, never going below zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        #endregion

        /// <summary>
        /// All four dates start null, so the pickers open empty the first time.
        /// </summary>
        DateTime? from;
        DateTime? to;
        DateTime? bdayfrom;
        DateTime? bdayto;

        /// <summary>
        /// Both combo box indexes start at 0, so the first entry of each list is preselected on
        /// first open.
        /// </summary>
        int qualification, designation;
        /// <summary>
        /// The last sorted property and its direction, used to toggle on repeated clicks.
        /// </summary>
        string Path = string.Empty; bool Descending = false;
	}
}
