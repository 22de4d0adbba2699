/*
 * Shows a per-staff evacuation summary for one day with a Total row at the end. From it the user
 * can open one staff member's evacuations, change the day, move cash to a bank, open the till
 * dialog, or print. The Date property is the single reload point: setting it, even to its current
 * value, rewrites the header and fetches the summary into Models. Models adds the Total row when
 * it is set and removes it again when it is read. A one-minute timer started on load refreshes the
 * data only while today is shown, and it is stopped on unload. EvacuateDateDialog returns the
 * chosen day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Win32;
using ValbeVan.Common;
using ValbeVan.Common.Desktop;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Accounting.Accounts;

namespace ValbeVan.WPF.Accounting.CashControl
{
    using Account = ValbeVan.Repository.Account;
    public partial class Evacuate
    {
        private readonly Account _rep = new Account();
        private DispatcherTimer _timer;
        private DateTime date;

        public Evacuate()
        {
            InitializeComponent();
            // The bank transfer button appears only when the licence enables accounting and the
            // current user has the AccountsEdit role.
            btnBank.Visibility = App.Licence.Options.Accounting && App.CurrentUser.HasRole(Roles.AccountsEdit) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The setter is what reloads the view, so assigning Date = Date (or Date = date) is the
        /// way to refresh after a change.
        /// </summary>
        private DateTime Date
        {
            get { return date; }
            set
            {
                date = value;
                txHeader.Text = $"Evacuation Summary for {value:dddd, dd MMMM yyy}".ToUpper();
                Models = _rep.GetEvacuationSummary(value).ToList();
            }
        }

        /// <summary>
        /// While it holds rows, the bound list ends with a Total row. The getter returns a copy
        /// without that last row, so three staff rows are displayed as four and read back as three.
        /// </summary>
        protected List<EvacuationSummary> Models
        {
            get
            {
                var lst = ((List<EvacuationSummary>)this.lst.ItemsSource).ToList();
                if (lst.Count() > 0)
                {
                    lst.RemoveAt(lst.Count() - 1);
                }
                return lst;
            }
            set
            {
                lst.ItemsSource = null;
                // The Total row is appended to the same list after it is bound, so the default
                // view is refreshed at the end to show it. An empty result gets no Total row.
                lst.ItemsSource = value;

                if (value.Count() > 0)
                {
                    value.Add(new EvacuationSummary
                    {
                        Date = date,
                        FullName = "Total",
                        TotalSales = value.Sum(x => x.TotalSales),
                        TotalRefund = value.Sum(x => x.TotalRefund),
                        TotalDeposit = value.Sum(x => x.TotalDeposit),
                        TotalCardPayment = value.Sum(x => x.TotalCardPayment),
                        TotalChequePayment = value.Sum(x => x.TotalChequePayment),
                        TotalCreditPayment = value.Sum(x => x.TotalCreditPayment),
                        TotalCashPayment = value.Sum(x => x.TotalCashPayment),
                        TotalBankPayment = value.Sum(x => x.TotalBankPayment),
                        TotalWebPayment = value.Sum(x => x.TotalWebPayment),
                        TotalEvacuated = value.Sum(x => x.TotalEvacuated)
                    });
                }

                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Date = Shared.Now;
                // The timer is created only here, on the first load, and ticks once a minute.
                _timer = new DispatcherTimer();
                _timer.Tick += ReloadThings;
                _timer.Interval = new TimeSpan(0, 0, 1, 0, 0);
                _timer.Start();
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
                var summary = (EvacuationSummary)this.lst.SelectedItem;
                // Throws if nothing is selected; the catch turns that into an alert. The totals
                // row is not opened here.
                if (summary != null && summary == ((List<EvacuationSummary>)this.lst.ItemsSource).Last())
                {
                    return;
                }
                // The dialog receives the staff member's id, balance, cash payment total and name,
                // the shown day, and that staff member's evacuations for the day.
                var dlg = new EvacuateDialog(summary.StaffId, summary.Balance, summary.TotalCashPayment, summary.FullName, Date, _rep.GetDailyEvacuations(summary.StaffId, Date));
                dlg.ShowDialog();
                if (dlg.Updated)
                {
                    // Setting the property again fetches the summary once more after the dialog
                    // reports a change.
                    Date = date;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The date dialog opens on the day currently shown, and the view only changes when
                // it is closed through Submit.
                var dlg = new EvacuateDateDialog { txtDate = { SelectedDate = Date } };
                dlg.ShowDialog();
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    Date = dlg.Date;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnBank_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new CashTransferDialog(_rep);
                dialog.ShowDialog();
                if ((bool)dialog.DialogResult)
                {
                    // After a successful transfer, setting Date again reloads the figures for the
                    // same day.
                    Date = Date;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnTill_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new TillDialog(_rep);
                dlg.ShowDialog();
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
                // The rows come from the Models getter, so the Total row is left out. The clicked
                // menu item's Uid gives the numeric print mode, and every row carries the same
                // caption for the day.
                Common.Print("Evacuation", Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    Staff = x.FullName,
                    TotalSales = x.TotalSales,
                    TotalRefund = x.TotalRefund,
                    TotalPOS = x.TotalCardPayment,
                    TotalCheque = x.TotalChequePayment,
                    TotalCredit = x.TotalCreditPayment,
                    TotalDeposit = x.TotalDeposit,
                    CashPayment = x.TotalCashPayment,
                    Cash = x.TotalCashPayment,
                    BankDeposit = x.TotalBankPayment,
                    WebPayment = x.TotalWebPayment,
                    TotalEvacuated = x.TotalEvacuated,
                    Balance = x.Balance,
                    Filter = $"Evacuation Summary for {date:dddd, dd MMMM, yyy}"
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.Receipt);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReloadThings(object sender, EventArgs e)
        {
            try
            {
                // Only today's summary is refreshed by the timer, so earlier days stay as they
                // were loaded.
                if (Date.Date == Shared.Now.Date)
                {
                    Date = Date;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list leaves 150 units for the rest of the window: a height of 600 gives 450, and
            // anything under 150 gives 0.
            lst.Height = Math.Max(0, ActualHeight - 150);
        }

        private void this_unloaded(object sender, RoutedEventArgs e)
        {
            // _timer is only created in this_loaded, so it may still be null here.
            _timer?.Stop();
        }
    }

    public partial class EvacuateDateDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public EvacuateDateDialog()
        {
            InitializeComponent();
            Buttons = new Button[] {
                new Button { Content = "Submit", IsDefault = true },
                CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// This throws when no date is picked, so it is read only after Submit has checked the
        /// picker.
        /// </summary>
        public DateTime Date => txtDate.SelectedDate.Value;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty picker text counts as no date and keeps the dialog open with an alert.
                if (string.IsNullOrEmpty(txtDate.Text))
                {
                    throw new InvalidOperationException("please enter a valid date");
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
