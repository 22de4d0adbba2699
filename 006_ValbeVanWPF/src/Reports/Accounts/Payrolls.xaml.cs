/*
 * Shows a monthly payroll report. On load, and from the filter action, PayrollDialog asks for a
 * month and year, which become a yyyyMM payroll id, and Report.GetWages fills the list with
 * WageView rows. The month, year, _payrollId and _showMisc fields carry state between handlers, so
 * the misc toggle, Preview, ViewMisc and Print all act on the payroll loaded last. Print asks
 * BankDialog for a bank, narrows and sorts the rows, then exports them to Excel or sends rounded
 * ReportData to Common.Print. Handler errors are shown through App.Alert.
 */
using ValbeVan.Common;
using ValbeVan.Common.Extensions;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Logique d'interaction pour Payroll.xaml
    /// </summary>
    public partial class Payrolls : UserControl
    {
        /// <summary>
        /// Id of the loaded payroll in yyyyMM form, e.g. 202403 for March 2024. It stays 0 until a
        /// payroll dialog is submitted.
        /// </summary>
        int _payrollId;
        private bool _showMisc;
        string month, year;
        public Payrolls()
        {
            // Defaults to the previous calendar month. The "yyy" format still yields a four-digit
            // year such as "2024", and both strings preselect PayrollDialog's combo boxes.
            month = DateTime.Now.AddMonths(-1).ToString("MMMM");
            year = DateTime.Now.AddMonths(-1).ToString("yyy");
            InitializeComponent();
        }
        protected IEnumerable<WageView> Wages
        {
            get { return (List<WageView>)lst.ItemsSource; }
            set
            {
                try
                {
                    // The heading comes from the first row's date. An empty result makes First
                    // throw, and the empty catch then leaves the previous heading and list in
                    // place.
                    Heading.Text = string.Format("PAYROLL FOR {0:MMMM yyy}", value.First().ValueDate);
                    // Clearing ItemsSource first forces a rebind even when the same collection
                    // instance is assigned again.
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;
                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch { }
            }
        }
        private void This_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opening the control goes straight to the payroll selection dialog.
            try { Filter(sender, e); }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void Filter(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var diag = new PayrollDialog(Report.GetMonths(), Report.GetYears());
                diag.cmbMonths.SelectedItem = month;
                diag.cmbYears.SelectedItem = year;
                diag.ShowDialog();
                // Cancelling returns false and keeps whatever payroll is already displayed.
                if (diag.DialogResult.Value)
                {
                    // PayrollId is read while the combo texts are still available. The chosen
                    // month and year are saved so the next filter dialog preselects them.
                    _payrollId = diag.PayrollId;
                    month = diag.cmbMonths.Text;
                    year = diag.cmbYears.Text;
                    Wages = Report.GetWages(_payrollId, _showMisc);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void SetMisc(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Flips the flag and reloads the same payroll id. Before any payroll is chosen,
                // that id is 0.
                _showMisc = !_showMisc;
                lmShowMisc.Header = _showMisc ? "Exclude Misc Allowances" : "Include Misc Allowances";
                 Wages = Report.GetWages(_payrollId, _showMisc);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void ViewMisc(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // A selected row only gates this action. The dialog lists every loaded row, not
                // just the selected one.
                if (this.lst.SelectedIndex >= 0)
                {
                    // Credit is each person's misc allowance. Debit holds the size of a negative
                    // net total, so a Total of -1500 gives a Debit of 1500, and any non-negative
                    // total gives 0.
                    WageDialog diag = new WageDialog((Wages.Select(x => new WageItemView()
                    {
                        Remarks = x.FullName,
                        FullName = x.FullName,
                        Credit = x.MiscAllowance,
                        Debit = x.Total < 0 ? Math.Abs(x.Total) : 0,
                        AccountNo=x.AccountNo,
                        BankId=x.BankId
                    }).ToList()));
                    diag.Title = "MISCELLANEOUS ALLOWANCES";
                    diag.SubTitle = Heading.Text;
                    diag.IsMiscAllowances = true;
                    diag.Banks = Report.GetBanks().ToList();
                    diag.ShowDialog();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void Preview(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.lst.SelectedIndex >= 0)
                {
                    var wv = (WageView)this.lst.SelectedItem;
                    // Wage lines for the selected row are fetched with the current misc setting,
                    // so they match the list.
                    WageDialog diag = new WageDialog(Report.GetWageItems(wv.WageId, _showMisc));
                    diag.Title = wv.FullName.ToUpper();
                    diag.SubTitle = Heading.Text;
                    diag.ShowDialog();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void Print(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Each print menu item stores a numeric PrintMode in its Uid.
                var mode = (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                var bdiag = new BankDialog();
                bdiag.cmbBank.ItemsSource = Report.GetBanks();
                bdiag.ShowDialog();
                if (!bdiag.DialogResult.GetValueOrDefault()) return;

                // A negative bank Id means no bank filter, so every loaded row is kept.
                var wages = (bdiag.Bank.Id >= 0) ? Wages.Where(x => x.BankId == bdiag.Bank.Id) : Wages;
                var list = wages.OrderBy(x => x.FullName).ToList();
                if (wages.Count() == 0) throw new InvalidOperationException("There are no staff under the selected bank, please select another bank.");
              

                // Excel export writes all filtered rows. The print branch keeps only rows whose
                // Total is above 0.
                if (mode == ValbeVan.Common.Enums.PrintMode.Excel)
                {
                    var sdg = new System.Windows.Forms.SaveFileDialog { Filter = Shared.GetSaveFileDialogFilter(mode) };
                    if (sdg.ShowDialog() == System.Windows.Forms.DialogResult.OK) new ExcelDocument(sdg.FileName).Export(list, bdiag.Bank.Description);
                }
                else
                {
                    // Amounts are rounded to whole units. Account gets a "BankCode / " prefix only
                    // when all banks are printed, because a single-bank report already names its
                    // bank in Filter.
                    Common.Print("Payroll", list.Where(x => x.Total > 0).Select(x => new ReportData()
                    {
                        Date = x.ValueDate,
                        Title = Heading.Text,
                        Staff = x.FullName,
                        TotalAllowance = Math.Round(x.TotalAllowance, 0),
                        BasicAllowance = Math.Round(x.BasicAllowance, 0),
                        OtherAllowance = Math.Round(x.OtherAllowance, 0),
                        Pension = Math.Round(x.Pension, 0),
                        Payee = Math.Round(x.Payee, 0),
                        OtherDeductions = Math.Round(x.OtherDeductions, 0),
                        TotalDeduction = Math.Round(x.TotalDeduction, 0),
                        PayeeNet = Math.Round(x.Total, 0),
                        Account = string.Format("{1}{0}", x.AccountNo, (bdiag.Bank.Id >= 0) ? string.Empty : x.BankCode + " / "),
                        Filter = bdiag.Bank.Description
                    }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Clamped at zero so a very small control never gets a negative list height.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }

    /// <summary>
    /// Interaction logic for BankDialog.xaml
    /// </summary>
    public partial class BankDialog : ModernDialog
    {
        public BankDialog()
        {
            InitializeComponent();

            // Define Cancel Button
            this.Buttons = new Button[] { new Button
                {
                    Content = "Submit",
                    IsDefault=true
                }, 
                CancelButton
            };
            // The first button is Submit, and the built-in CancelButton closes the dialog with a
            // false result.
            Buttons.First().Click += Submit_Click;
        }
        /// <summary>
        /// This is null while nothing is selected. Submit_Click refuses to close in that state, so
        /// Print always reads a selected bank.
        /// </summary>
        public ListItem Bank { get { return (ListItem)this.cmbBank.SelectedItem; } }
        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.cmbBank.SelectedIndex < 0) throw new InvalidOperationException("Please select a bank from the list");
                // Setting DialogResult closes the modal dialog.
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }

    /// <summary>
    /// Interaction logic for PayrollDialog.xaml
    /// </summary>
    public partial class PayrollDialog : ModernDialog
    {
        public PayrollDialog(List<string> months, List<string> years)
        {
            InitializeComponent();
            this.cmbMonths.ItemsSource = months;
            this.cmbYears.ItemsSource = years;

            // Define Cancel Button
            this.Buttons = new Button[] { new Button
                {
                    Content = "Submit",
                    IsDefault=true
                }, 
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }
        public int PayrollId
        {
            // Builds "01/<month>/<year>" and parses it with the current culture, then formats it
            // as yyyyMM, e.g. March and 2024 give 202403. Text that will not parse throws
            // FormatException, which Filter catches.
            get { return Convert.ToInt32( Convert.ToDateTime(string.Format("01/{0}/{1}", cmbMonths.Text, cmbYears.Text)).ToString("yyyyMM")); }
        }
        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (cmbMonths.SelectedIndex < 0) throw new InvalidOperationException("Please select payroll month");
                // The year box accepts typed text, so its Text is checked rather than its
                // selection.
                if (string.IsNullOrEmpty(this.cmbYears.Text)) throw new InvalidOperationException("Please select or enter payroll year");
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
