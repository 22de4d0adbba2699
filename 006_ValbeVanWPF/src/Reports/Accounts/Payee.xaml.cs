/*
 * Shows a payroll's wages in a list sorted by staff name and prints them as a landscape A4 report.
 * Filter asks for a month and year, loads that payroll through the repository and assigns it to
 * the write-only Payroll property, which sets the heading and rebinds the list through Wages.
 * Print asks for a bank, takes the listed wages for that bank or all of them, and maps each wage
 * to a ReportData row. The month and year fields keep the last accepted choice, so the dialog
 * reopens on it.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Accounts
{
    public partial class Payee : UserControl
    {
        private int _payrollId;
        private bool _showMisc;
        private Entities.Payroll payroll;
        private string month;
        private string year;

        public Payee()
        {
            DateTime dt = DateTime.Now;
            // Defaults to the month before the current one, so the first dialog opens on last
            // month's payroll.
            month = dt.AddMonths(-1).ToString("MMMM");
            // The year also comes from the shifted date, so in January it is the previous year.
            // "yyy" gives at least three digits, which matches a four-digit year.
            year = DateTime.Now.AddMonths(-1).ToString("yyy");

            InitializeComponent();
        }

        private Entities.Payroll Payroll
        {
            set
            {
                // Miscellaneous allowances are hidden whenever _showMisc is false.
                value.HideMiscAllowances = !_showMisc;

                Heading.Text = value.Description;
                // Sorting here makes both the list and the printed report alphabetical by staff
                // name.
                Wages = value.Wages.OrderBy(x => x.StaffName).ToList();
                this.payroll = value;
            }
        }

        protected IEnumerable<Wage> Wages
        {
            get
            {
                return (List<Wage>)lst.ItemsSource;
            }
            set
            {
                try
                {
                    // Clearing ItemsSource first forces the list to rebind even when the same
                    // collection is assigned again.
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;

                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch { }
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                PayrollDialog diag = new PayrollDialog(Report.GetMonths(), Report.GetYears());
                diag.cmbMonths.SelectedItem = month;
                diag.cmbYears.SelectedItem = year;

                diag.ShowDialog();

                // Only an accepted dialog changes the stored month, year and payroll. Cancelling
                // leaves the current list as it was.
                if (diag.DialogResult.Value)
                {
                    _payrollId = diag.PayrollId;
                    month = diag.cmbMonths.Text;
                    year = diag.cmbYears.Text;

                    Payroll = new Repository.Payrolls().GetPayroll(diag.PayrollId);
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
                BankDialog bdiag = new BankDialog();
                bdiag.cmbBank.ItemsSource = Report.GetBanks();
                bdiag.ShowDialog();
                if (bdiag.DialogResult.GetValueOrDefault())
                {
                    // A negative bank Id means all banks. Otherwise only wages whose staff BankId
                    // matches the chosen bank are kept.
                    var result = bdiag.Bank.Id >= 0 ? Wages.Where(x => x.PayrollStaff.BankId == bdiag.Bank.Id) : Wages;
                    // An empty selection raises an exception that the catch below shows as an
                    // alert, so nothing is printed.
                    if (result.Count() == 0) throw new InvalidOperationException("There are no staff under the selected bank, please select another bank.");

                    // For all banks, Account puts the bank code before the account number, so code
                    // "XB" and account "123" give "XB / 123". For a single bank it is just the
                    // number. The print mode comes from the clicked menu item's Uid.
                    Common.Print("Payee", result.Select(x => new ReportData()
                    {
                        Date = x.Payroll.ValueDate,
                        Title = Heading.Text,
                        Staff = x.StaffName,
                        PremiumAllowance = x.PremiumAllowance,
                        Pension = x.Pension,
                        TaxableAllowance = x.TaxableAllowance,
                        Tax = x.Tax,
                        PayeeNet = x.PayeeNet,
                        Account = string.Format("{1}{0}", x.PayrollStaff.AccountNo, bdiag.Bank.Id >= 0 ? string.Empty : string.Concat(x.PayrollStaff.PayrollBank.Code," / ")),
                        Filter = bdiag.Bank.Description
                    }),
                              (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid),
                              PrintOrientations.Landscape,
                              PrintSize.A4);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the list 108 pixels shorter than the control and never lets its height go
        /// negative.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //adjust the height of the list
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
