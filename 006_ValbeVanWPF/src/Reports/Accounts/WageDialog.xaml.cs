/*
 * Dialog that shows wage items ordered by debit and prints them one of two ways. When
 * IsMiscAllowances is set, printing first asks for a bank through BankDialog, filled from Banks,
 * and narrows the rows to that bank. It then either exports them to an Excel file chosen in a save
 * dialog or prints a Payroll report. Otherwise it prints a Wage report from all listed items. Both
 * printed reports include only rows whose credit exceeds their debit, while the Excel export keeps
 * every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using ListItem = ValbeVan.Entities.ListItem;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for WageDialog.xaml
    /// </summary>
    public partial class WageDialog : ModernDialog
    {
        public string SubTitle { get; set; }
        public bool IsMiscAllowances { get; set; }
        public List<ListItem> Banks { get; set; }
        public WageDialog(IEnumerable<WageItemView> items)
        {
            InitializeComponent();
            // ToList matters because Print casts ItemsSource back to List<WageItemView>, and that
            // cast would fail for any other collection type.
            lst.ItemsSource = items.OrderBy(x=> x.Debit).ToList();
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                var mode = (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                if (IsMiscAllowances)
                {
                    BankDialog bdiag = new BankDialog {cmbBank = {ItemsSource = Banks}};
                    bdiag.ShowDialog();
                    // A null or false result ends printing with no output.
                    if (!bdiag.DialogResult.GetValueOrDefault())
                        return;
                    
                    var lists = ((List<WageItemView>) lst.ItemsSource).OrderBy(x=> x.Remarks).ToList();
                    // A negative bank Id keeps every row; any other Id keeps only staff with a
                    // matching BankId, so Id 3 keeps rows whose BankId is 3.
                    if(bdiag.Bank.Id >= 0)
                        lists = lists.Where(x => x.BankId == bdiag.Bank.Id).OrderBy(x=> x.Remarks).ToList();
                    // An empty selection is thrown so that its message reaches the user through
                    // the catch and App.Alert.
                    if(lists.Count() == 0)
                        throw new InvalidOperationException("There are no staff under the selected bank, please select another bank.");

                    if (mode == PrintMode.Excel)
                    {
                        System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog { Filter = Shared.GetSaveFileDialogFilter(mode) };
                        if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ExcelDocument xls = new ExcelDocument(sfd.FileName);
                            // Total is credit minus debit, so a credit of 1,500 and a debit of 200
                            // export as 1,300.
                            xls.Export(lists.Select(x => new MiscAllowanceModel
                            {
                                FullName = x.FullName,
                                TotalAllowance = x.Credit,
                                TotalDeduction = x.Debit,
                                Total = x.Credit - x.Debit,
                                AccountNo = x.AccountNo
                            }).ToList(), "", null);
                        }
                    }
                    else
                        Common.Print("Payroll", lists.Where(x => x.Credit > x.Debit).Select(x => new ReportData
                        {
                            Date = x.ValueDate,
                            Title = Title,
                            Staff = x.Remarks,
                            Credit = x.Credit,
                            Debit = x.Debit,
                            Balance = x.Credit - x.Debit,
                            Account = x.AccountNo,
                            Filter = bdiag.Bank.Description
                        }), mode, PrintOrientations.Landscape, PrintSize.A4);
                }
                else
                    Common.Print("Wage", ((List<WageItemView>)lst.ItemsSource).Where(x => x.Credit > x.Debit).Select(x => new ReportData
                    {
                        Description = x.Remarks,
                        Credit = x.Credit,
                        Debit = x.Debit,
                        Balance = x.Credit - x.Debit,
                        Filter = SubTitle,
                        Title = Title
                    }), mode, PrintOrientations.Landscape, PrintSize.A4);

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
