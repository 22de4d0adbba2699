/*
 * Lists reserved rooms for a date range, filtered by guest, room, staff member and point of sale.
 * The filter dialog's combo boxes are loaded fresh from the repository each time, and their
 * selected indices are saved in fields so the next opening starts from the same choices. The query
 * result goes through the Models setter, which rebinds the list and updates the totals bar. Column
 * header clicks sort the current rows by reflection, and Print maps each row into the shared
 * report data shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.WPF.Reports.Inventory;

namespace ValbeVan.WPF.Reports.SalesReport
{
    public partial class ReservationReport : UserControl
    {
        /// <summary>
        /// Both ends start at the current moment, including the time of day, until the dialog sets
        /// them.
        /// </summary>
        private DateTime from = DateTime.Now;
        private DateTime to = DateTime.Now;
        /// <summary>
        /// These are combo box indices, not ids. Their default of zero preselects each combo's
        /// first entry the first time the dialog opens.
        /// </summary>
        private int room;
        private int guest;
        private int staff;
        private int pos;
        /// <summary>
        /// Last sorted binding path and direction, compared on the next header click.
        /// </summary>
        private string Path = string.Empty;
        private bool Descending;

        public ReservationReport()
        {
            InitializeComponent();
        }

        protected List<ReservedRoomView> Models
        {
            get => (List<ReservedRoomView>)lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                // Setting null first forces the list to rebind to the new rows.
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // LINQ's Sum over nullable amounts skips null values.
                txtTotals.Text = $"Total: {value.Sum(x => x.TotalAmount):N2}  ";
                txtTotals.Text += $"Records: {value.Count():N0}";
                
            }
        }

        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new ReservationsFilter();

                dlg.txtFrom.SelectedDate = from;
                dlg.txtTo.SelectedDate = to;

                dlg.cmbGuest.ItemsSource = ValbeVan.Repository.Report.GetGuests();
                dlg.cmbRoom.ItemsSource = ValbeVan.Repository.Report.GetRooms();
                dlg.cmbStaff.ItemsSource = ValbeVan.Repository.Report.GetStaffs(false);
                dlg.cmbPOS.ItemsSource = ValbeVan.Repository.Report.GetPointOfSales();

                dlg.cmbGuest.SelectedIndex = guest;
                dlg.cmbRoom.SelectedIndex = room;
                dlg.cmbStaff.SelectedIndex = staff;
                dlg.cmbPOS.SelectedIndex = pos;

                dlg.ShowDialog();
                // If the dialog is cancelled, the saved range and selections stay unchanged.
                if (!dlg.DialogResult.Value) return;
                
                from = dlg.txtFrom.SelectedDate.Value;
                to = dlg.txtTo.SelectedDate.Value;
                guest = dlg.cmbGuest.SelectedIndex;
                room = dlg.cmbRoom.SelectedIndex;
                staff = dlg.cmbStaff.SelectedIndex;
                pos = dlg.cmbPOS.SelectedIndex;

                // The dialog's selected room, guest, staff and point of sale are passed to the
                // query by their Id values.
                Models = ValbeVan.Repository.Report.GetReservedRooms(from, to, dlg.Room.Id, dlg.Guest.Id, dlg.Staff.Id, dlg.POS.Id)
                    .ToList();
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                // The column's binding path is used as a property name on ReservedRoomView. A
                // column without a Binding, or with a path that is not a direct property name,
                // throws and ends up in the alert.
                var path = ((Binding)header.Column.DisplayMemberBinding).Path.Path;

                // Clicking the same column again reverses the direction, while a new column starts
                // ascending. For example, Date, Date, Room sorts ascending, then descending, then
                // ascending by Room.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;

                Path = path;
                Models = Descending ?
                    Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList() :
                    Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nullable amounts print as zero, and the filter line shows the range stored by
                // the last accepted filter.
                Common.Print("Reservations", (from x in Models select new ReportData
                {
                    Date = x.Date,
                    ReceiptNo = x.ReceiptNo,
                    CheckIn = x.CheckIn,
                    CheckOut = x.CheckOut,
                    RoomCode = x.RoomCode,
                    Room = x.Room,
                    RoomType = x.RoomType,
                    Status = x.Status.ToString(),
                    Price = x.Price,
                    Tax = x.Tax,
                    Amount = x.TotalAmount.GetValueOrDefault(),
                    Customer = x.Guest,
                    Staff = x.Staff,
                    POS = x.PointOfSale,
                    Filter = $"{from:MMM dd, yyy} to {@to:MMM dd, yyy}"
                }).ToList(), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait);
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A 500-high control gives a 392-high list; smaller sizes clamp at zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
