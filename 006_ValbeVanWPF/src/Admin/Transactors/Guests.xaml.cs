/*
 * Lists hotel guests from the repository, filtered by the search text in txtQ. The list reloads
 * when Enter is pressed in the box, when Refresh is clicked, or after the details dialog for the
 * selected guest reports a change.
 */
using ValbeVan.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Transactors
{
    /// <summary>
    /// Interaction logic for Guests.xaml: the hotel guests of Hotel.GetGuests, searched by the
    /// text box; Details opens GuestDetailsDialog.
    /// </summary>
    public partial class Guests : UserControl
    {
        /// <summary>
        /// One repository instance serves both the list queries and every GuestDetailsDialog opened
        /// from here.
        /// </summary>
        private readonly Repository.Hotel _rep = new Repository.Hotel();

        protected List<GuestView> Models
        {
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same list object
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Guests()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                Models = _rep.GetGuests(txtQ.Text);
            }
            catch (Exception ex)
            {
                // On failure the previously shown guests stay in the list.
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) RefreshList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var dlg = new GuestDetailsDialog((GuestView)lst.SelectedItem, _rep);
                    dlg.ShowDialog();
                    // The list reloads only when the dialog says it changed something.
                    if (dlg.IsDirty) RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the control's height less a fixed 108, and clamping at zero keeps a
            // small control from giving a negative Height: ActualHeight 500 gives 392, and 80
            // gives 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
