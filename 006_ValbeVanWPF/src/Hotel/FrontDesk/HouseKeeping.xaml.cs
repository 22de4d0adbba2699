/*
 * Shows the hotel's rooms in a list where dirty rooms get a faint red background, and lets
 * front-desk staff search, sort, assign housekeepers, mark rooms clean and write a guest card.
 * RefreshList loads every room from the repository into _rooms, which stays the unfiltered source.
 * The Models setter rebuilds the list from whatever subset is current. The action handlers read
 * the selected room as Models[lst.SelectedIndex], so the list must show Models in the same order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using ValbeVan.Entities;
using System.Linq;
using ValbeVan.Repository;
using System.Windows.Media;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class HouseKeeping : UserControl
    {
        /// <summary>
        /// Full room list from the last repository load; searches always filter this, not the
        /// current view.
        /// </summary>
        protected List<Room> _rooms;
        protected List<Room> _models;


        /*
       |--------------------------------------------------------------------------
       | Utilities
       |--------------------------------------------------------------------------
       */
        private readonly ValbeVan.Repository.Hotel _rep = new ValbeVan.Repository.Hotel();
        /// <summary>
        /// Passed by ref to Common.OrderGridView so the next header click sees whatever values that
        /// call left.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;


        protected List<Room> Models
        {
            get { return _models; }
            set  
            {
                _models = value;

                // Reinstate View Model in ListView ItemSource Property
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                // Items are wrapped in ListViewItems so each row can carry its own background;
                // dirty rooms get red at alpha 30 of 255.
                lst.ItemsSource = value.Select(x =>
                {
                    ListViewItem item = new ListViewItem();
                    item.Background = x.Status == ValbeVan.Common.Enums.RoomStatus.Dirty ? new SolidColorBrush { Color = Color.FromArgb(30, 255, 0, 0) } : Brushes.Transparent;
                    item.Content = x;
                    return item;

                });
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }




        private void GridViewColumnHeader_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sorts the current Models, so a search filter in effect stays applied.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public HouseKeeping()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }
        private void RefreshList() 
        {
            try
            {
                // Both fields are replaced, so any earlier search or sort is dropped even if txtQ
                // still holds text.
                _rooms = _rep.GetRooms();
                Models = _rooms;
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Description over the full list. If filtering
                // throws, the exception is ignored and the list keeps its previous contents.
                Models = _rooms.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower()))
                    .ToList();
            }
            catch
            {

            }
        }
        
        private void lmAssign_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected room, if any, starts checked in the dialog.
                var selected = lst.SelectedIndex >= 0 ? new List<Room> { Models[lst.SelectedIndex] } : new List<Room>();
                Window dialog = new AssignHouseKeeperDialog(_rep, selected);
                dialog.ShowDialog();
                // A null DialogResult counts as false, so the list reloads only when the dialog
                // returns true.
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmClean_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected the menu item does nothing.
                if (lst.SelectedIndex >= 0)
                {
                    Window dialog = new CleanRoomDialog(_rep, Models[lst.SelectedIndex]);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        RefreshList();
                    }
                 
                   
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                
            }
        }

        private void lmCreateCard_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                if (lst.SelectedIndex >= 0)
                {
                    var room = Models[lst.SelectedIndex];
                    // Writes a card for the selected room with a time one hour after Shared.Now.
                    ValbeVan.WPF.CR60W.Encoder.WriteGuestCard(5,Shared.Now.AddHours(1),room);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps 105 pixels for the rest of the control. For example, a height of 400 gives a
            // list of 295, and 80 gives 0 rather than a negative height.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
