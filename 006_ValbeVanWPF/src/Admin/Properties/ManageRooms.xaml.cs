/*
 * Admin screen that shows buildings, the floors of the chosen building and the rooms of the chosen
 * floor in three linked lists, with search boxes and menu actions to add, edit, delete and change
 * room status. The lists cascade: choosing a building loads its Floors collection and selects the
 * first floor, and that selection loads the floor's Rooms. Full unfiltered lists are cached in
 * _buildings, _floors and _rooms, and each search box filters its cache into the matching list.
 * After a dialog or delete changes data through the shared Hotel repository, RefreshBuildings or
 * RefreshFloors reloads the lists and tries to restore the previous selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Admin.Properties
{
    using Hotel = ValbeVan.Repository.Hotel;
    /// <summary>
    /// Interaction logic for Rooms.xaml
    /// </summary>
    public partial class ManageRooms : UserControl
    {
        /// <summary>
        /// Full unfiltered lists for each level. The search handlers filter these caches, not the
        /// displayed list, so deleting characters from a search box widens the results again.
        /// </summary>
        public List<Building> _buildings;
        public List<Floor> _floors;
        public List<Room> _rooms;

        /// <summary>
        /// A single repository instance, passed to every dialog, so edits and reloads go through
        /// the same object.
        /// </summary>
        private readonly Hotel _rep = new Hotel();

        public ManageRooms()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading returns what the list is bound to, which is the sorted and filtered copy, not
        /// _buildings. Setting detaches the old source, binds a copy ordered by Description and
        /// selects the first item. That selection fires lstBuildings_SelectionChanged, which
        /// reloads the floors and rooms.
        /// </summary>
        protected List<Building> Buildings
        {
            get { return (List<Building>)lstBuildings.ItemsSource; }
            set
            {
                lstBuildings.ItemsSource = null;
                lstBuildings.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstBuildings.ItemsSource).Refresh();
                lstBuildings.SelectedIndex = 0;
            }
        }

        protected Building Building
        {
            get { return (Building)lstBuildings.SelectedItem; }
        }

        /// <summary>
        /// Same pattern as Buildings. Selecting index 0 fires lstFloors_SelectionChanged, so the
        /// rooms of the first listed floor appear.
        /// </summary>
        protected List<Floor> Floors
        {
            get { return (List<Floor>)lstFloors.ItemsSource; }
            set
            {
                lstFloors.ItemsSource = null;
                lstFloors.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstFloors.ItemsSource).Refresh();
                lstFloors.SelectedIndex = 0;
            }
        }

        protected Floor Floor
        {
            get { return (Floor)lstFloors.SelectedItem; }
        }

        /// <summary>
        /// Unlike the other two setters, this one selects no room after binding. The room edit,
        /// status and delete actions do nothing until the user picks a room.
        /// </summary>
        protected List<Room> Rooms
        {
            get { return (List<Room>)lstRooms.ItemsSource; }
            set
            {
                lstRooms.ItemsSource = null;
                lstRooms.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstRooms.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Any repository error during the first load is shown in an alert instead of being raised
        /// to WPF.
        /// </summary>
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshBuildings();
                // On first load RefreshBuildings saves an index of -1, and restoring it clears the
                // selection the Buildings setter made. This line selects the first building again
                // and reloads its floors.
                lstBuildings.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Case-insensitive substring match on Description. An empty box matches every building
        /// because Contains("") is true; for example, "NOR" keeps "North Wing" and drops "East
        /// Block". Rebinding selects the first match, which reloads the floors.
        /// </summary>
        private void txtBuildingQ_KeyUp(object sender, KeyEventArgs e)
        {
            Buildings = _buildings.Where(x => x.Description.ToLower().Contains(txtBuildingQ.Text.ToLower())).ToList();

        }

        /// <summary>
        /// Rebinding the floors selects the first match, which replaces the room list.
        /// </summary>
        private void txtFloorQ_KeyUp(object sender, KeyEventArgs e)
        {
            Floors = _floors.Where(x => x.Description.ToLower().Contains(txtFloorQ.Text.ToLower())).ToList();

        }

        private void txtRoomQ_KeyUp(object sender, KeyEventArgs e)
        {
            Rooms = _rooms.Where(x => x.Description.ToLower().Contains(txtRoomQ.Text.ToLower())).ToList();
        }

        /// <summary>
        /// Double-clicking a search box clears it and rebinds the whole cached list for that level.
        /// </summary>
        private void txtBuildingQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            txtBuildingQ.Text = "";
            Buildings = _buildings;
        }

        private void txtFloorQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            txtFloorQ.Text = "";
            Floors = _floors;
        }

        private void txtRoomQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            txtRoomQ.Text = "";
            Rooms = _rooms;
        }

        private void lstBuildings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A negative index means no building is selected. In that case the room list is
                // emptied and the floor list is left as it was.
                if(lstBuildings.SelectedIndex >=0)
                {
                    Building building = Building;
                    txFloorTitle.Text = string.Format("{0} Floors", building.Description).ToUpper();
                    // Floors come from the building's own Floors collection, not from the
                    // repository, so they are only as current as the last GetBuildings call.
                    _floors = building.Floors.ToList();
                    Floors = _floors;
                    // Clearing the box does not refilter, because filtering runs only on KeyUp.
                    // The full list was already bound on the line above.
                    txtFloorQ.Text = "";
                }
                else
                {
                    Rooms = new List<Room>();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lstFloors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstFloors.SelectedIndex >= 0)
                {
                    Floor floor = Floor;
                    txRoomTitle.Text = string.Format("{0} Rooms", floor.Description).ToUpper();
                    // The room cache comes from the floor's Rooms collection, which was read with
                    // the floors. The setter then binds its own sorted copy.
                    _rooms = floor.Rooms.ToList();
                    Rooms = _rooms.ToList() ;
                    txtRoomQ.Text = "";
                }
                else
                {
                    Rooms = new List<Room>();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reloads buildings, reapplies the current building filter, then restores the three saved
        /// indices in the order building, floor, room. Each restore fires the next list's
        /// SelectionChanged and rebuilds the lists beneath it, so the order matters. Example: with
        /// building 2, floor 1 and room 3 selected, the setter jumps to building 0; restoring 2
        /// reloads its floors, restoring 1 reloads its rooms, and restoring 3 reselects the room.
        /// Indices are positions, so added or removed rows can shift which item comes back.
        /// </summary>
        private void RefreshBuildings()
        {
            int i = lstBuildings.SelectedIndex;
            int j = lstFloors.SelectedIndex;
            int k = lstRooms.SelectedIndex;

            _buildings = _rep.GetBuildings();
            Buildings = _buildings.Where(x => x.Description.ToLower().Contains(txtBuildingQ.Text.ToLower())).ToList();

            lstBuildings.SelectedIndex = i;
            lstFloors.SelectedIndex = j;
            lstRooms.SelectedIndex = k;

        }

        /// <summary>
        /// Floors are reloaded from _rep.GetFloors() for the selected building only, as
        /// lstBuildings_SelectionChanged shows them, so the rooms are read afresh too.
        /// </summary>
        private void RefreshFloors()
        {
            int j = lstFloors.SelectedIndex;
            int k = lstRooms.SelectedIndex;

            _floors = _rep.GetFloors().Where(x => x.BuildingId == Building.Id).ToList();
            Floors = _floors.Where(x => x.Description.ToLower().Contains(txtFloorQ.Text.ToLower())).ToList();

            // Restoring the floor index reloads that floor's rooms from the freshly read floor
            // objects before the room index is reapplied.
            lstFloors.SelectedIndex = j;
            lstRooms.SelectedIndex = k;

        }

        /// <summary>
        /// Performs the same reload as RefreshFloors. It rereads the selected building's floors and
        /// restores the floor and room positions, which rebuilds the room list.
        /// </summary>
        private void RefreshRooms()
        {
            int j = lstFloors.SelectedIndex;
            int k = lstRooms.SelectedIndex;

            _floors = _rep.GetFloors().Where(x => x.BuildingId == Building.Id).ToList();
            Floors = _floors.Where(x => x.Description.ToLower().Contains(txtFloorQ.Text.ToLower())).ToList();

            lstFloors.SelectedIndex = j;
            lstRooms.SelectedIndex = k;

        }

        /// <summary>
        /// A true result reloads the whole tree, because floors and rooms are read through the
        /// building objects that GetBuildings returns.
        /// </summary>
        private void lmNewBuilding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = new BuildingDialog(_rep);
                window.ShowDialog();

                if (window.DialogResult.Value)
                {
                    RefreshBuildings();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            
        }

        private void lmEditBuilding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstBuildings.SelectedIndex >= 0)
                {
                    var dialog = new BuildingDialog(_rep, (Building)lstBuildings.SelectedItem);
                    dialog.ShowDialog();

                    if (dialog.DialogResult.Value)
                    {
                        RefreshBuildings();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Deletes only after the user answers Yes. Any exception from Delete or from the reload is
        /// reported with the "could not be deleted" prefix, and the lists are not refreshed.
        /// </summary>
        private void lmDeleteBuilding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstBuildings.SelectedIndex >= 0)
                {
                    var item = (Building)lstBuildings.SelectedItem;
                    if (App.Alert("Are you sure remove " + item.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(item);
                        RefreshBuildings();
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        /// <summary>
        /// New floors also trigger RefreshBuildings, since the floor list is taken from each
        /// building's Floors collection.
        /// </summary>
        private void lmNewFloor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = new FloorDialog(_rep);
                window.ShowDialog();

                if (window.DialogResult.Value)
                {
                    RefreshBuildings();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEditFloor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(lstFloors.SelectedIndex >=0)
                {
                    var window = new FloorDialog(_rep, (Floor)lstFloors.SelectedItem);
                    window.ShowDialog();

                    if (window.DialogResult.Value)
                    {
                        RefreshBuildings();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDeleteFloor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstFloors.SelectedIndex >= 0)
                {
                    var item = (Floor)lstFloors.SelectedItem;
                    if (App.Alert("Are you sure remove " + item.Description + " room type", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(item);
                        RefreshBuildings();
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same full reload as buildings and floors. Only the wording of the error alert
        /// differs.
        /// </summary>
        private void lmNewRoom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = new RoomDialog(_rep);
                window.ShowDialog();

                if (window.DialogResult.Value)
                {
                    RefreshBuildings();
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
                    var window = new RoomDialog(_rep, (Room)lstRooms.SelectedItem);
                    window.ShowDialog();

                    if (window.DialogResult.Value)
                    {
                        RefreshBuildings();
                    }
                }
                   
            }
            catch (Exception ex)
            {
                App.Alert("The room could not be updated, " + ex.Message);
            }
        }

        /// <summary>
        /// Offers the five RoomStatus values as list items whose Id is the enum value cast to int.
        /// The chosen Id is cast back to RoomStatus for UpdateRoomStatus.
        /// </summary>
        private void lmUpdateStatus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRooms.SelectedIndex >= 0)
                {
                    Room room = (Room)lstRooms.SelectedItem;
                    var window = new SelectDialog(new List<ListItem>
                    {
                        new ListItem() {Id = (int)RoomStatus.Clean, Description = "Clean / Available"},
                        new ListItem() {Id = (int)RoomStatus.Dirty, Description = "Dirty / Available"},
                        new ListItem() {Id = (int)RoomStatus.HouseUse, Description = "On House Use"},
                        new ListItem() {Id = (int)RoomStatus.OutOfOrder, Description = "Out of Order"},
                        new ListItem() {Id = (int)RoomStatus.OutOfService, Description = "Out of Service"},
                    });
                    window.ShowDialog();

                    // GetValueOrDefault treats a dialog closed without a result (null) as false,
                    // so no update is made.
                    if (window.DialogResult.GetValueOrDefault())
                    {
                        _rep.UpdateRoomStatus(room.Id, (RoomStatus)window.Item.Id);
                        // Rereads only the selected building's floors. Through the floor
                        // selection, this also rebuilds the rooms under the current floor with
                        // their new status.
                        RefreshFloors();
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
                    if (App.Alert("Are you sure remove " + item.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(item);
                        // Rereading the floors and restoring the positions rebuilds the room list
                        // without the deleted room.
                        RefreshRooms();
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        /// <summary>
        /// Each list gets the control's height minus 113, floored at 0 because WPF rejects a
        /// negative Height. An ActualHeight of 500 gives 387, and 90 gives 0.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lstBuildings.Height = Math.Max(0, this.ActualHeight - 113);
            lstFloors.Height = Math.Max(0, this.ActualHeight - 113);
            lstRooms.Height = Math.Max(0, this.ActualHeight - 113);

        }
    }
}
