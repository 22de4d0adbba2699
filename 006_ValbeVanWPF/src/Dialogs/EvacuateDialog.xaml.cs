/*
 * Records cash handed from a staff member to a collector. Submit checks the amount and picks the
 * collector. It then passes amount, staff, collector, store, date, current user, POS and receipt
 * printer to the repository's Evacuate. The dialog closes with a true result only if that call
 * returns without throwing.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class EvacuateDialog : ModernDialog
    {
        public EvacuateDialog(Repository.Account rep, int staffId, DateTime date)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _staffId = staffId;
            _date = date;
            cmbCollector.ItemsSource = Repository.Report.GetStaffs();
        }

        private readonly Repository.Account _rep;
        private readonly int _staffId;
        private readonly DateTime _date;
        private User _collector;

        /// <summary>
        /// With a known balance and collector, the picker is hidden and the amount is prefilled: a
        /// balance of 250 shows "Balance: 250.00" and puts 250.00 in the box.
        /// </summary>
        public EvacuateDialog(Repository.Account rep, int staffId, DateTime date, decimal balance, User collector) : this(rep, staffId, date)
        {
            _collector = collector;
            txBalance.Text = string.Format("Balance: {0:N2}", balance);
            txtAmount.Text = balance.ToString("N2");
            pnCollector.Visibility = Visibility.Collapsed;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal amount;
                // Unlike the payment dialogs, this refuses zero as well as negatives.
                if (!decimal.TryParse(txtAmount.Text, out amount) || amount <= 0)
                    throw new InvalidOperationException("Please enter a valid amount");
                int collectorId;
                // A collector passed to the constructor wins; otherwise the combo's selected
                // ListItem supplies the staff id.
                if (_collector != null)
                    collectorId = _collector.StaffId;
                else if (cmbCollector.SelectedItem is ListItem item)
                    collectorId = item.Id;
                else
                    throw new InvalidOperationException("Please select who collected the cash");
                // A failure here shows an alert and leaves the dialog open for another try.
                _rep.Evacuate(amount, _staffId, collectorId, App.AppSettings.Store.Id, _date, App.CurrentUser, App.CurrentPOS, App.AppSettings.ReceiptPrinter);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
