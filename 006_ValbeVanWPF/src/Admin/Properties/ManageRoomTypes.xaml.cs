/*
 * Shows room types in one list and the rooms of the selected type in a second, with a text filter
 * and menu actions for each. Rooms are read from the selected type's Rooms collection, so every
 * change to a type or a room ends in RefreshRoomTypes reloading the types. That reload selects the
 * first type, and the selection handler then rebuilds the room list. The unfiltered results are
 * kept in _roomTypes and _rooms, so each keystroke filters from the full set.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Properties
{
    /// <summary>
    /// Interaction logic for RoomTypes.xaml
    /// </summary>
    public partial class ManageRoomTypes
    {
        /// <summary>
        /// The page creates its own repository and passes the same instance to the room type and
        /// room dialogs it opens.
        /// </summary>
        private readonly Repository.Hotel _rep = new Repository.Hotel();
        public IEnumerable<RoomType> _roomTypes;
        public IEnumerable<Room> _rooms;

        public ManageRoomTypes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning sorts by description, replaces the list's source and selects the first row,
        /// which raises the selection handler that loads that type's rooms.
        /// </summary>
        protected List<RoomType> RoomTypes
        {
            get { return (List<RoomType>) lstRoomTypes.ItemsSource; }
            set
            {
                lstRoomTypes.ItemsSource = null;
                lstRoomTypes.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstRoomTypes.ItemsSource).Refresh();
                lstRoomTypes.SelectedIndex = 0;
            }
        }

        protected RoomType RoomType
        {
            get { return (RoomType)lstRoomTypes.SelectedItem; }
        }

        /// <summary>
        /// Rooms are also sorted by description, but unlike RoomTypes no row is selected after
        /// assignment.
        /// </summary>
        protected List<Room> Rooms
        {
            set
            {
                lstRooms.ItemsSource = null;
                lstRooms.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstRooms.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshRoomTypes();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


        private void txtRoomTypeQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Filtering is a case-insensitive substring match, so typing "sui" keeps "Junior
                // Suite". Before the page has loaded, _roomTypes is null and Where throws; the
                // empty catch then leaves the list unchanged.
                var query = _roomTypes.Where(x => x.Description.ToLower().Contains(txtRoomTypeQ.Text.ToLower())).ToList();

                RoomTypes = query;
            }
            catch
            {
            }
        }

        private void txtRoomQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Matches only the rooms of the currently selected type, since _rooms is replaced
                // whenever the type selection changes.
                var query = _rooms.Where(x => x.Description.ToLower().Contains(txtRoomQ.Text.ToLower())).ToList();

                Rooms = query;
            }
            catch
            {
            }
        }

        private void lstRoomTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstRoomTypes.SelectedIndex >= 0)
                {
                    var item = RoomType;

                    Heading.Text = $"{item.Description} Rooms".ToUpper();
                    // The type's rooms are copied into _rooms as the filter source, and a second
                    // copy goes into the visible list. The room filter box is then cleared so its
                    // text agrees with the unfiltered view.
                    _rooms = item.Rooms.ToList();

                    Rooms = _rooms.ToList();
                    txtRoomQ.Text = "";

                }
                else
                {
                    // No type is selected, for example when the type list is empty, so the room
                    // list is emptied.
                    Rooms = new List<Room>();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RefreshRoomTypes()
        {
            _roomTypes = _rep.GetRoomTypes();
            RoomTypes = _roomTypes.ToList();

            try
            {
                // The setter has already selected row 0, so RoomType is that row. If nothing was
                // selected, RoomType is null, the Id access throws, and the empty catch ignores
                // it.
                if (RoomType.Id > 0 && lstRoomTypes.SelectedIndex >= 0)
                {
                    lstRoomTypes.SelectedItem = RoomTypes.First(x => x.Id == RoomType.Id);
                }
            }
            catch (Exception)
            {
            }
        }

        private void lmNewRoomType_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new RoomTypeDialog(_rep);
                diag.ShowDialog();

                if (diag.DialogResult.Value)
                {
                    RefreshRoomTypes();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEditRoomType_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRoomTypes.SelectedIndex >= 0)
                {
                    var diag = new RoomTypeDialog(_rep, (RoomType)lstRoomTypes.SelectedItem);
                    diag.ShowDialog();

                    if (diag.DialogResult.Value)
                    {
                        RefreshRoomTypes();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDeleteRoomType_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRoomTypes.SelectedIndex >= 0)
                {
                    var item = (RoomType)lstRoomTypes.SelectedItem;

                    // Nothing is deleted unless the user answers Yes. An exception from Delete or
                    // from the reload is shown after the prefix in the catch.
                    if (App.Alert("Are you sure remove " + item.Description + " room type", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(item);
                        RefreshRoomTypes();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        private void lmNewRoom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new RoomDialog(_rep);
                diag.ShowDialog();

                if (diag.DialogResult.Value)
                {
                    // A new room is reached only through its type's Rooms collection, so the room
                    // types are reloaded rather than the room list alone.
                    RefreshRoomTypes();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Select room could not be added, " + ex.Message);
            }
        }

        private void lmEditRoom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRooms.SelectedIndex >= 0)
                {
                    var diag = new RoomDialog(_rep, (Room)lstRooms.SelectedItem);
                    diag.ShowDialog();

                    if (diag.DialogResult.Value)
                    {
                        RefreshRoomTypes();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("The room could not be updated, " + ex.Message);
            }
        }

        private void lmUpdateStatus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRooms.SelectedIndex >= 0)
                {
                    var item = (Room)lstRooms.SelectedItem;

                    // The options are listed in display order while Id holds the value cast to
                    // RoomStatus below. So the Ids run 0, 1, 3, 4, 2, and each must match a member
                    // of that enum.
                    var list = new List<ListItem>
                    {
                        new ListItem {Id = 0, Description = "Clean / Available"},
                        new ListItem {Id = 1, Description = "Dirty / Available"},
                        new ListItem {Id = 3, Description = "On House Use"},
                        new ListItem {Id = 4, Description = "Out of Order"},
                        new ListItem {Id = 2, Description = "Out of Service"}
                    };

                    var diag = new SelectDialog(list, "", null, false);
                    diag.ShowDialog();

                    // Compared with true rather than read through .Value, so a null result counts
                    // as no choice.
                    if (diag.DialogResult == true)
                    {
                        // diag.Item is the chosen ListItem. Its Id is converted straight to the
                        // enum and saved for the selected room before the lists reload.
                        _rep.UpdateRoomStatus(item.Id, (ValbeVan.Common.Enums.RoomStatus)diag.Item.Id);
                        RefreshRoomTypes();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDeleteRoom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRooms.SelectedIndex >= 0)
                {
                    var item = (Room)lstRooms.SelectedItem;

                    if (App.Alert("Are you sure remove " + item.Description + " room type", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(item);
                        RefreshRoomTypes();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both lists take the page height minus 113, never below zero. A page 600 high gives
            // lists 487 high, and one 90 high gives 0.
            lstRoomTypes.Height = Math.Max(0, ActualHeight - 113);
            lstRooms.Height = Math.Max(0, ActualHeight - 113);
        }
    }

}
