/*
 * Shows one wage, read only: the staff name, the wage's items from rep.GetWageItems, and a line
 * with tax, pension and net pay with loan, each formatted with two decimals.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class WageDialog : ModernDialog
    {
        public WageDialog(Repository.Payrolls rep, Wage wage)
        {
            InitializeComponent();
            txStaff.Text = wage.StaffName;
            lst.ItemsSource = rep.GetWageItems(wage.WageId);
            txTotals.Text = string.Format("Tax: {0:N2}   Pension: {1:N2}   Net Pay: {2:N2}", wage.Tax, wage.Pension, wage.NetPayWithLoan);
        }

    }
}
