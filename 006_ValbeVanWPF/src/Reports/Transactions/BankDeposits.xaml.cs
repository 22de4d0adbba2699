/*
 * Shows a report of bank deposits in a list, lets the user set filters through a modal dialog, and
 * prints or exports the loaded rows. The private fields keep the last filter choices, so each time
 * the dialog opens it shows the previous selections. A confirmed dialog reloads the list from the
 * report query. Sorting, printing and export all work on the list currently bound to the view.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.Reports.Transactions
{
    public partial class BankDeposits
    {
        /// <summary>
        /// Filter state, kept as combo-box indices rather than items because the dialog's lists are
        /// rebuilt on every open; all start at 0, so the first item of each list is selected on the
        /// first open.
        /// </summary>
        int staff;
        int account;
        int status;
        int mode;
        decimal amt;
        DateTime from = DateTime.Now, to = DateTime.Now;

        private bool _descending = false;
        private string _path = string.Empty;

        /// <summary>
        /// The sort column and direction are passed by ref, so the chosen ordering carries over
        /// from one header click to the next.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (this.Models == null) return;
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public BankDeposits()
        {
            InitializeComponent();
        }

        protected List<BankDepositView> Models
        {
            get { return (List<BankDepositView>)this.lst.ItemsSource; }
            // Clearing ItemsSource before assigning makes the list rebind even when the same list
            // instance is set again; the refresh then redraws the default view.
            set
            {
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The lookup lists are fetched again on each open, so every dialog shows current
                // data.
                var screen = new BankDepositsFilter(Report.GetBankAccounts(), Report.GetBankDepositStatus(), Report.GetUsers(), Report.GetAmoutModes());

                screen.txtFrom.SelectedDate = from;
                screen.txtTo.SelectedDate = to;
                screen.cmbAccount.SelectedIndex = account;
                screen.cmbStatus.SelectedIndex = status;
                screen.cmbStaff.SelectedIndex = staff;
                screen.cmbMode.SelectedIndex = mode;
                screen.txtAmount.Text = amt.ToString();
                screen.ShowDialog();
                // The stored filters change only when the dialog is confirmed; on cancel the last
                // choices and rows stay as they were.
                if (screen.DialogResult.Value)
                {
                    from = screen.From;
                    to = screen.To;
                    account = screen.cmbAccount.SelectedIndex;
                    status = screen.cmbStatus.SelectedIndex;
                    staff = screen.cmbStaff.SelectedIndex;
                    mode = screen.cmbMode.SelectedIndex;
                    amt = screen.Amount;

                    // The mode index is cast straight to StockReportModes, so the order of the
                    // mode list must match the enum's values.
                    this.Models = Report.GetBankDeposits(from, to, screen.Account.Id, screen.Status.Id, screen.Staff.Key, (StockReportModes)mode, amt).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the numeric PrintMode that selects print or export.
                var printMode = Convert.ToInt16(((MenuItem)sender).Uid);
                var date = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to);

                // Export sends the raw models with the date-range caption and returns before the
                // print mapping runs.
                if (printMode == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(this.Models, date, null);
                    return;
                }
                // Maps each row into the shared report shape: PaidBy becomes FullName, ReceiptNo
                // becomes Code and TransactionOn becomes EndDate.
                Common.Print("BankDeposits", this.Models.Select(x => new ReportData()
                {
                    EnteredOn = x.EnteredOn,
                    Reference = x.Reference,
                    Amount = x.Amount,
                    Account = x.Account,
                    FullName = x.PaidBy,
                    Date = x.Date,
                    Status = x.Status.GetName(),
                    EnteredBy = x.EnteredBy,
                    Code = x.ReceiptNo,
                    Type = x.Type,
                    EndDate = x.TransactionOn,
                    Filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to),
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.Thermal);
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 105 units for the surrounding layout and clamps at 0, so a 600-high view
            // gives the list 495, while anything under 105 gives 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
