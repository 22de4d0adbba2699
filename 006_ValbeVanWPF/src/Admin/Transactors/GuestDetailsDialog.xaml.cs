/*
 * Shows one guest's identity, contact details, ID image and recent reservations in a dialog. The
 * constructor fills the heading text and the ID image from the configured upload folder, then
 * loads reservations through the shared repository. Clicking a column header re-sorts the list
 * using sort state kept in fields across clicks. Opening a selected reservation passes the same
 * repository to a reservation dialog.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Hotel.FrontDesk;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ValbeVan.WPF.Admin.Transactors
{
    /// <summary>
    /// Interaction logic for GuestDetailsDialog.xaml
    /// </summary>
    public partial class GuestDetailsDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Hotel _rep;
        public GuestView _guest;

        public GuestDetailsDialog(GuestView guest, ValbeVan.Repository.Hotel rep)
        {
            InitializeComponent();

           
            _rep = rep;
            _guest = guest;
            Title = _guest.FullName;
            Heading.Text = _guest.Code + " | ID: " + _guest.IdNo;
            txDesc.Text = $"{_guest.MobileNo} | {_guest.EmailAddress}";

            // A guest with no ID file, or a missing file, just leaves the image empty.
            System.IO.FileInfo FI = new System.IO.FileInfo(System.IO.Path.Combine(App.Config.GuestIdUploadPath, _guest.IdFileName ?? string.Empty));
            if (FI.Exists)
            {
                imgId.Source = new BitmapImage(new Uri(FI.FullName));
            }
            Reservations = _rep.GetRecentReservations(_guest.Id);
        }

        protected List<ReservedRoomView> Reservations {

            get
            {
                // The getter casts ItemsSource back to the list type, so it returns null until the
                // setter has run.
                return (List<ReservedRoomView>)lstReservations.ItemsSource;
            }
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same list
                // instance is assigned again.
                lstReservations.ItemsSource = null;
                lstReservations.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lstReservations.ItemsSource).Refresh();
            }

        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // A SelectedIndex of -1 means no row is selected, so nothing opens.
                if (lstReservations.SelectedIndex>=0)
                {
                    var dlg = new ReservationDialog(((ReservedRoomView)lstReservations.SelectedItem).Id, _rep);
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The column and direction are passed by ref, so the sorter can update them and the
            // next click starts from the previous sort.
            this.Reservations = Common.OrderGridView(this.Reservations, (GridViewColumnHeader)sender, ref _path, ref this._descending);
        }

        bool _descending = false;
        public bool IsDirty { get; private set; }
        private string _path = string.Empty;
    }
}
