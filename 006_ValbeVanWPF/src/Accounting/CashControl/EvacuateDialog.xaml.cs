/*
 * Shows one cashier's cash for one day as a small ledger: the till total as a credit, each
 * evacuation as a debit, and a closing cash balance row. New evacuations are entered through a
 * separate dialog. After each one, the ledger is reloaded from the repository and Updated is
 * raised for the caller.
 */
namespace ValbeVan.WPF.Accounting.CashControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using ValbeVan.WPF.Dialogs;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using Account = ValbeVan.Repository.Account;

    public partial class EvacuateDialog
    {
        /// <summary>
        /// Becomes true once an evacuation has been added, so the caller can tell that its own
        /// figures need refreshing.
        /// </summary>
        public bool Updated;

        private readonly int _staffId;
        private readonly decimal _balance;
        private readonly decimal _totalCash;
        private readonly string _username;
        readonly DateTime _date;
        private readonly Account _rep = new Account();

        /// <summary>
        /// Write-only; each assignment rebuilds the whole ledger from the given evacuations.
        /// </summary>
        IEnumerable<Evacuation> Evacuations
        {
            set
            {
                var date = _date;
                lst.ItemsSource = null;

                var list = new List<EvacItem>()
                {
                    new EvacItem()
                    {
                        Credit = _totalCash,
                        Debit = 0,
                        Date = date,
                        Description ="Transaction Total",
                        StaffName = _username
                    }
                };
                list.AddRange(value.Select(x=>new EvacItem()
                {
                    Credit = 0,
                    Debit = x.Amount,
                    Date = x.Date,
                    Description =$"Evacuation at {x.EnteredOn:HH:mm}",
                    StaffName = x.CollectedBy
                }));

                // The balance is the sum of credit minus debit over the rows above it: a total of
                // 5000 with evacuations of 1200 and 800 gives 3000, shown in the Debit column.
                list.Add(new EvacItem()
                {
                    Credit = 0,
                    Debit = list.Sum(x => x.Credit - x.Debit),
                    Date = date,
                    Description = "Cash Balance"
                });

                lst.ItemsSource = list;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public EvacuateDialog(int staffId, decimal balance, decimal totalCash, string username, DateTime date, IEnumerable<Evacuation> evacuations)
        {
            _staffId = staffId;
            _balance = balance;
            _totalCash = totalCash;
            _username = username;
            _date = date;
            InitializeComponent();
            Evacuations = evacuations;
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // _balance is only passed on to the entry dialog; the ledger here does not use it.
                var dlg = new Dialogs.EvacuateDialog(_rep, _staffId, _date, _balance, App.CurrentUser);
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // Reloading from the repository makes the ledger include the evacuation that
                    // was just saved.
                    Evacuations = _rep.GetDailyEvacuations(_staffId, _date);
                    Updated = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert("Error: " + ex.Message);
            }
        }
    }
}
