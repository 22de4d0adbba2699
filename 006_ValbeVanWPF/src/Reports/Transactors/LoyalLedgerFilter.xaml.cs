/*
 * Dialog for picking one customer and a date range. The caller assigns Customers and sets the
 * list, dates and selection before ShowDialog. Typing in the search box rebinds the list to the
 * customers whose Key contains the query, ignoring case. Submit sets DialogResult to true only
 * when both dates have text and a row is selected; otherwise it shows the reason through App.Alert
 * and stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Reports.Transactors
{
    public partial class LoyalLedgerFilter : ModernDialog
    {
        #region PROPERTIES  

        /// <summary>
        /// Full, unfiltered list that each search runs against.
        /// </summary>
        public IEnumerable<ListItem> Customers;
        /// <summary>
        /// Write-only helper that rebinds lst to a search result. It clears ItemsSource first so
        /// the new list is always picked up.
        /// </summary>
        protected List<ListItem> customers
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        #endregion PROPERTIES 


        #region Constructors 

        public LoyalLedgerFilter()
        {
            InitializeComponent();
            // Replaces the dialog's buttons with Submit, marked IsDefault so Enter triggers it,
            // and the built-in CancelButton.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        #endregion Constructors 

        void Search(object sender, KeyEventArgs e)
        {
            try
            {
                // Both sides are lowered, so the query "ab" matches the key "CAB". A null
                // Customers or Key throws, and the empty catch leaves the list as it was.
                customers = Customers.Where(x => x.Key.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception)
            {
            }
        }

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                {
                    throw new InvalidOperationException("Please enter a start date");
                }
                if (string.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }
                // SelectedIndex is -1 when no row is selected, including when a search leaves no
                // rows.
                if (lst.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a customer from the list");
                }
                // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
                // return true.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
