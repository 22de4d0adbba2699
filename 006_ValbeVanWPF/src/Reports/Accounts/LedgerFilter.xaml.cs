/*
 * Dialog that picks a date range, one account and a summarize option. The full account list is
 * kept in _accounts. Each keystroke in the search box rebinds the list to the matching subset, so
 * indexes in lst refer to the filtered list. Submit closes the dialog with a true result only once
 * both dates and an account are present. Callers then read the controls and SelectedAccount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for LedgerFilter.xaml
    /// </summary>
    public partial class LedgerFilter
    {
        private readonly List<ListItem> _accounts;
        public LedgerFilter(IEnumerable<ListItem> accounts)
        {
            this.InitializeComponent();
            _accounts = accounts.ToList();
            this.Models = _accounts;

            // Submit is the default button, so Enter triggers it. Its handler is attached through
            // First() because it is the first array entry.
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        public ListItem SelectedAccount
        {
            get { return (ListItem)lst.SelectedItem; }
        }

        public bool Summarize
        {
            // Any choice after the first entry of the combo box turns summarizing on.
            get { return cmbSummarize.SelectedIndex > 0; }
        }

        protected List<ListItem> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Search();
        }

        public void Search()
        {
            try
            {
                // Matches Key as a case-insensitive substring, so an empty query keeps every
                // account. If matching throws, the list shown before stays unchanged.
                Models = _accounts
                        .FindAll(x => x.Key.ToLower().Contains(txtQ.Text.ToLower()));
            }
            catch (Exception)
            {

            }
        }


        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");

                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");

                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a customer from the list");

               
                // Setting DialogResult closes the dialog. A failed check leaves it open after the
                // alert.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
