/*
 * Shows recent payrolls in a grid and lets the user sort them, search them by description, upload
 * attendance logs, generate a payroll for a date, open one, or delete a pending one. _models keeps
 * the full loaded list, and Models is what the grid shows. Every action that changes stored
 * payrolls calls Init to reload both. Repository errors and refusals thrown as
 * InvalidOperationException are caught and shown through App.Alert.
 */
using ValbeVan.WPF.Customs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class Payrolls
    {
        /// <summary>
        /// The one repository instance, used by every handler and passed into each PayrollDialog.
        /// </summary>
        private readonly Repository.Payrolls _rep = new Repository.Payrolls();
        /// <summary>
        /// Column path and direction of the last sort, passed by reference to Common.OrderGridView
        /// so they carry over between header clicks.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        public Payrolls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The unfiltered list from the last Init, so each search starts from every payroll rather
        /// than from the current subset.
        /// </summary>
        protected List<PayrollView> _models;
        protected List<PayrollView> Models
        {
            // Returns whatever list the grid shows now, which may be filtered or sorted, not
            // _models.
            get => (List<PayrollView>)lst.ItemsSource;
            set
            {
                // Clearing ItemsSource first makes the grid rebind even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Sorts the shown list, which may be a search subset.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void Init()
        {
            //load all payrolls
            txtSearch.Text = "";
            // Newest PayrollId first, which also drops any earlier column sort.
            this.Models = _models = _rep.GetRecentPayrolls().OrderByDescending(x => x.PayrollId).ToList();
        }

        void this_loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            // A case-sensitive substring match over the load-time order, so a column sort is lost;
            // an empty string matches every row.
            Models = _models.Where(x => x.Description.Contains(e)).ToList();
        }

        private void btnUploadLogs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new AttendanceLogsDialog();
                dlg.ShowDialog();
                // Logs are uploaded only when the dialog is confirmed, and the grid is not
                // reloaded afterwards.
                if (dlg.DialogResult == true)
                {
                    _rep.UploadAttendanceLogs(dlg.FileName, dlg.Device);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PayrollDateDialog dlg = new PayrollDateDialog();
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // The id derived from the chosen date decides whether a payroll already exists
                    // for it.
                    var id = Shared.GeneratePayrollId(dlg.Date);

                    if (_rep.PayrollExists(id))
                    {
                        // Only a Pending payroll can be replaced, and only after a Yes. A No
                        // answer or any other status throws, and the catch shows the message.
                        if (_rep.GetPayroll(id).StatusId == (int)ValbeVan.Common.Enums.PayrollStatus.Pending)
                        {
                            if (App.Alert("Payroll exists for the selected date do you want to regenerate?", MessageBoxButton.YesNo) ==
                                MessageBoxResult.No)
                                throw new InvalidOperationException(
                                    "cannot continue with payroll generation for the selected date.");
                            // The pending payroll goes before the new one is generated, which
                            // refuses an existing payroll and would leave out the adjustments, loan
                            // deductions and free days the pending one holds; the list drops it.
                            _rep.DeletePayroll(id);
                            Init();
                        }
                        else
                        {
                            throw new InvalidOperationException("Cannot continue with payroll generation for the selected date because payroll has already been generated.");
                        }
                    }

                    // The new payroll opens with true as the third argument, where lmDetails_Click
                    // passes false; the list reloads only on a confirmed dialog.
                    Window win = new PayrollDialog(_rep, _rep.GeneratePayroll(dlg.Date, dlg.CalculateTax, dlg.CalculatePension, dlg.CalculateAttendance, App.CurrentUser), true);

                    win.ShowDialog();

                    if (win.DialogResult == true)
                    {
                        Init();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The full payroll is fetched again by the selected row's PayrollId.
                    var payroll = _rep.GetPayroll(((PayrollView)lst.SelectedItem).PayrollId);

                    Window win = new PayrollDialog(_rep, payroll, false);

                    win.ShowDialog();

                    if (win.DialogResult == true)
                    {
                        Init();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var payroll = _rep.GetPayroll(((PayrollView)lst.SelectedItem).PayrollId);

                    // Status comes from that fresh read, so only Pending payrolls are deleted.
                    if (payroll.StatusId != (int)ValbeVan.Common.Enums.PayrollStatus.Pending)
                        throw new InvalidOperationException("The payroll cannot be deleted as it has been approved");

                    _rep.DeletePayroll(payroll.PayrollId);
                    Init();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 150 units below the list, clamped at zero: an ActualHeight of 500 gives 350,
            // and 120 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 150);
        }
    }
}
