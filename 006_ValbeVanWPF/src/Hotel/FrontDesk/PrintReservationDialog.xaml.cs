/*
 * Shows a reservation's booking journal and its other non-final journals as checkboxes, and on
 * submit prints a receipt from them. The constructor filters the journals, then adds one checkbox
 * per journal, with the journal id stored in the checkbox Uid. Submit builds a header row whose
 * payment totals sum the booking journal and every listed journal, ticked or not. It then adds one
 * line row per ticked extra journal and sends all rows to the receipt printer. Errors while
 * building or printing are shown as an alert.
 */
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    /// <summary>
    /// Interaction logic for PrintReservationDialog.xaml
    /// </summary>
    public partial class PrintReservationDialog : ModernDialog
    {
        private readonly ReservedRoom _reservation;
        /// <summary>
        /// Journals other than the booking's own, with Final ones removed; these are the optional
        /// checkboxes and the source of the extra receipt rows.
        /// </summary>
        private readonly List<Journal> _journals;
        /// <summary>
        /// Flattened items of the extra journals, used only for the header row's Count.
        /// </summary>
        readonly List<CartItem> _items;
        public PrintReservationDialog(ReservedRoom reservation, IEnumerable<Journal> journals)
        {
            InitializeComponent();
            _reservation = reservation;
            // With booking journal 7 and journals 7, 8 and 9 where 9 is Final, only 8 is kept.
            _journals = journals.Where(x => x.JournalId != reservation.Reservation.Journal.JournalId && x.Type != JournalTypes.Final).ToList();
            _items = _journals.SelectMany(x => x.AllItems).ToList();
            // The booking journal's box is ticked and disabled, so the user cannot untick it.
            wrp.Children.Add(new CheckBox
            {
                Uid = _reservation.Reservation.Journal.JournalId.ToString(),
                Content = _reservation.Reservation.Journal.Remarks,
                Margin = new System.Windows.Thickness(0, 0, 0, 5),
                IsChecked = true,
                IsEnabled = false
            });
            foreach (var journal in _journals)
            {
                wrp.Children.Add(new CheckBox
                {
                    Uid = journal.JournalId.ToString(),
                    Content = $"{journal.ReceiptNo}: {journal.Remarks}",
                    Margin = new System.Windows.Thickness(0, 0, 0, 5),
                    IsChecked = true
                });
            }
            // Submit must stay first in the array, because the Click handler is attached to
            // Buttons.First().
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        List<Journal> GetAllJournals()
        {
            // The booking journal goes first, followed by the extra journals; the list feeds the
            // header totals only.
            List<Journal> journals = new() { _reservation.Reservation.Journal };
            journals.AddRange(_journals);
            return journals;
        }
        List<int> GetSelectItems()
        {
            List<int> ids = new();
            // Every ticked child is read, the disabled booking box too, and Convert.ToInt32 throws
            // if a Uid is not numeric. Ids of zero or below are dropped.
            foreach (CheckBox item in wrp.Children) if (item.IsChecked == true) ids.Add(Convert.ToInt32(item.Uid));
            return ids.Where(x => x > 0).ToList();
        }
        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var journals = GetAllJournals();
                var reportData = new List<ReportData>
                {
                    new ReportData
                    {
                        Title = Title,
                        Username = _reservation.Reservation.Journal.EnteredBy,
                        Date = _reservation.Reservation.Journal.Date,
                        Customer = _reservation.Guest.Customer.FullName,
                        Description = $"Stay in {_reservation.Room.Description} from {_reservation.Reservation.CheckIn:dd-MMM-yyy} to {_reservation.Reservation.CheckOut:dd-MMM-yyy}",
                        Code = _reservation.Room.Code,
                        Quantity = _reservation.Reservation.NoOfNights,
                        StockDescription = $"{_reservation.Reservation.NoOfNights} night{(_reservation.Reservation.NoOfNights > 1 ? "s" : "")}",
                        ReceiptNo = _reservation.Reservation.Journal.ReceiptNo,
                        Price = _reservation.Price,
                        Gross = _reservation.Reservation.Journal.Amount,
                        Payable = journals.Sum(x => x.Amount),
                        CashPayment = journals.Sum(x => x.CashAmount),
                        CreditPayment = journals.Sum(x => x.CreditAmount),
                        BankDeposit = journals.Sum(x => x.BankAmount),
                        BankTransfer = journals.Sum(x => x.BankAmount),
                        CardPayment = journals.Sum(x => x.CardAmount),
                        ChequePayment = journals.Sum(x => x.ChequeAmount),
                        WebPayment = journals.Sum(x => x.WebAmount),
                        Amount = journals.Sum(x => x.Amount),
                        TotalDeposit = journals.SelectMany(x => x.Payments).Sum(x => x.Amount),
                        Count = _items.Count + 1
                    }
                };
                // Only ticked extra journals become rows; the booking journal is already the
                // header, so its id is never matched here. Each row shows the journal amount as
                // its price, gross and net.
                reportData.AddRange(_journals.Where(x => GetSelectItems().Contains(x.JournalId)).Select(x => new ReportData
                {
                    Title = Title,
                    Code = x.ReceiptNo,
                    Description = x.Remarks,
                    Quantity = 1,
                    StockDescription = "1",
                    Price = x.Amount,
                    Gross = x.Amount,
                    Discount = 0,
                    Net = x.Amount
                }));
                // The rows are printed directly at receipt size with the ReservationReceipt
                // report.
                Common.Print("ReservationReceipt", reportData, printMode: PrintMode.Print, printSize: PrintSize.Receipt);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
