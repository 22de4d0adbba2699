/*
 * Shows the ledger for one customer picked in a filter dialog over a date range. It can print that
 * ledger and open the journal lines behind a row. Filter saves the chosen dates and the list
 * position in fields, so the dialog reopens with them, and then replaces Models. Print and
 * ViewDetails read Models and the selected row, so they act on whatever the last confirmed filter
 * loaded.
 */
using ValbeVan.Common.Enums;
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
    /// Interaction logic for CreditorLedger.xaml
    /// </summary>
    public partial class CreditorLedger
    {
        /// <summary>
        /// Position in the dialog's customer list, not an Id, so the next Filter restores the
        /// choice by index; it starts at 0, the first entry left after the removal below.
        /// </summary>
        private int customer;

        public CreditorLedger()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default range is the past month up to the moment the window is built; only a
        /// confirmed filter overwrites either date.
        /// </summary>
        private DateTime from = DateTime.Now.AddMonths(-1);
        private DateTime to = DateTime.Now;

        protected List<LedgerItem> Models
        {
            get { return (List<LedgerItem>)lst.ItemsSource; }
            set
            {
                // Clearing the source first makes the list rebind even when the same list instance
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var param = new CreditorLedgerFilter();
                var customers = Report.GetCustomers().ToList();
                // The first entry returned is dropped before the list is offered; if the sequence
                // is empty this throws, and the catch shows it as an alert.
                customers.RemoveAt(0);
                param.Customers = customers;
                param.lst.ItemsSource = param.Customers;
                param.txtFrom.SelectedDate = this.from;
                param.txtTo.SelectedDate = this.to;
                param.lst.SelectedIndex = this.customer;
                param.ShowDialog();
                // Value is true only when the dialog set DialogResult to true; cancelling leaves
                // it false and the stored filter and list stay unchanged.
                if (param.DialogResult.Value)
                {
                    this.from = param.txtFrom.SelectedDate.Value;
                    this.to = param.txtTo.SelectedDate.Value;
                    this.customer = param.lst.SelectedIndex;
                    // If no customer is selected the cast yields null and reading Id throws, which
                    // the catch turns into an alert.
                    this.Models = Report.GetTransactorLedger(this.from, this.to, ((ListItem)param.lst.SelectedItem).Id, param.Summarize).ToList();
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
                // The print mode is the clicked menu item's Uid parsed as a number. Before any
                // filter Models is null, so Select throws and the catch shows an alert. The date
                // range in the filter text is that of the last confirmed filter.
                Common.Print("Ledger", Models.Select(x => new ReportData()
                {
                    Date = x.Date,
                    Description = x.Description,
                    Credit = x.Credit,
                    Debit = x.Debit,
                    Balance = x.Balance,
                    ReceiptNo = x.Receipt,
                    Filter = $"{x.Account}, {from:MMM dd, yyy} to {to:MMM dd, yyy}"
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.Continous);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, a window 500 high gives a list 392 high; any window under 108 high sets
            // the list to 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var selectedItem = (LedgerItem)this.lst.SelectedItem;
                    // Rows without an Id open no details window.
                    if (selectedItem.Id.HasValue)
                    {
                        var param = new CreditorLedgerDetails();
                        param.Title = selectedItem.Description;
                        param.ReportTitle = $"{selectedItem.Date:dd MMM yyy}";
                        param.lst.ItemsSource = Report.GetJournalDetails(selectedItem.Id.Value).ToList();
                        param.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
