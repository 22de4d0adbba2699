/*
 * Shows the wages of one payroll and offers a single action button chosen by its state: Save for a
 * new payroll, Authorize for a Pending one, Confirm Payment for an Authorized one, and only Cancel
 * otherwise. Each action uses the repository passed in and sets DialogResult to true on success,
 * which tells the caller that data changed. A failure shows an alert and keeps the dialog open.
 * Clicking a column header re-sorts the wage list through a shared helper.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class PayrollDialog : ModernDialog
    {
        private readonly Repository.Payrolls _rep;
        private readonly ValbeVan.Entities.Payroll _payroll;
        /// <summary>
        /// _path and _descending keep the last sort column and direction between header clicks;
        /// they are passed by ref so the helper can update them.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = ValbeVan.WPF.Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public PayrollDialog(Repository.Payrolls rep, ValbeVan.Entities.Payroll payroll, bool isNew = false)
        {
            InitializeComponent();
            _rep = rep;
            _payroll = payroll;
            // The wages are copied into a List, so the Models getter can cast ItemsSource back to
            // List<Wage>.
            Models = payroll.Wages.ToList();
            // isNew takes priority over the payroll's status when choosing the action button.
            if (isNew)
            {
                Buttons = new[] { new Button { Content = "Save Payroll", IsDefault = true }, CancelButton };
                Buttons.First().Click += Save_Payroll;
            }
            else switch ((PayrollStatus)payroll.StatusId)
                {
                    case PayrollStatus.Pending:
                        Buttons = new[] { new Button { Content = "Authorize Payroll", IsDefault = true }, CancelButton };
                        Buttons.First().Click += Authorize_Payroll;
                        break;
                    case PayrollStatus.Authorized:
                        Buttons = new[] { new Button { Content = "Confirm Payment", IsDefault = true }, CancelButton };
                        Buttons.First().Click += Confirm_Payroll;
                        break;
                    default:
                        break;
                }
        }

        private List<ValbeVan.Entities.Wage> Models
        {
            get { return (List<Wage>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = (Wage)lst.SelectedItem;
                    // The wage dialog gets the same repository. Its result is not checked, and the
                    // list is not reloaded afterwards.
                    var win = new WageDialog(_rep, item);
                    win.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Save_Payroll(object sender, RoutedEventArgs e)
        {
            try
            {
                // An existing payroll with the same id is deleted and replaced only while it is
                // still Pending. Otherwise the save fails with the month, so a ValueDate in
                // February 2024 gives "Payroll already exist for February, 2024."
                if (_rep.PayrollExists(_payroll.PayrollId))
                {
                    if (_rep.GetPayroll(_payroll.PayrollId).StatusId == (int)PayrollStatus.Pending)
                    {
                        _rep.DeletePayroll(_payroll.PayrollId);
                    }
                    else throw new InvalidOperationException(string.Format("Payroll already exist for {0:MMMM, yyy}.", _payroll.ValueDate));
                }

                _rep.Save(_payroll, false);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Authorize_Payroll(object sender, RoutedEventArgs e)
        {
            try
            {
                // Authorization records the current user's username.
                _rep.ApprovePayroll(_payroll.PayrollId, App.CurrentUser.Username);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Confirm_Payroll(object sender, RoutedEventArgs e)
        {
            try
            {
                // Payment is confirmed in a separate dialog that uses a new Account repository.
                // This dialog closes with true only if that one returned true; comparing with ==
                // true also treats a null result as no.
                var win = new PayrollPaymentDialog(_payroll, _rep, new ValbeVan.Repository.Account());
                win.ShowDialog();
                if (win.DialogResult == true)
                {
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
