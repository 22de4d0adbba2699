/*
 * Lets the user pick free rooms and a housekeeper, then hands the chosen room ids to the
 * repository for cleaning. The constructor keeps only the free rooms from the rooms passed in,
 * fills the housekeeper list and builds one checkbox per free room from the repository. Checkbox
 * events and the constructor share `_selectedRooms`, and `SetView` refreshes the room count after
 * every change. Submit refuses an empty selection and closes the dialog with a true result only
 * after the repository call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class AssignHouseKeeperDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Hotel _rep;

        private List<Room> _selectedRooms;
        private List<Room> _rooms;
        public AssignHouseKeeperDialog(ValbeVan.Repository.Hotel rep, List<Room> selectedRooms)
        {
            InitializeComponent();

            _rep = rep;

            // Only free rooms from the caller's list start selected, which matches the checkboxes
            // built later because those also come from the free-room query.
            _selectedRooms = selectedRooms.Where(x => x.Status == RoomStatus.Free).ToList();

            cmbHouseKeeper.ItemsSource = _rep.GetHouseKeepers();

            // `_selectedRooms` must already be set here, because each checkbox's initial state is
            // read from it.
            GetRooms();

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;

            SetView();
        }

        private ValbeVan.Entities.StaffView SelectedHouseKeper
        {
            get { return (ValbeVan.Entities.StaffView)cmbHouseKeeper.SelectedItem; }
        }

        private void GetRooms()
        {
            try
            {
                wrpRooms.Children.Clear();
                // Kept in a field so the checkbox handler can map a checkbox's Uid back to its
                // `Room`.
                _rooms = _rep.GetRooms(RoomStatus.Free);
                foreach (Room room in _rooms)
                {
                    var wrap = new WrapPanel { Width = 190 };

                    // The room id goes into Uid so the handler can find the room again with
                    // `Convert.ToInt32`.
                    var chk = new CheckBox
                    {
                        Uid = room.Id.ToString(),
                        Content = room.Description,
                        Margin = new Thickness(0, 0, 0, 5),
                        IsChecked = _selectedRooms.Count(x => x.Id == room.Id) > 0
                    };

                    // The handlers are attached after `IsChecked` is set, so the initial ticks do
                    // not fire `Chk_Checked` and add rooms twice.
                    chk.Checked += Chk_Checked;
                    chk.Unchecked += Chk_Checked;

                    wrap.Children.Add(chk);
                    wrpRooms.Children.Add(wrap);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetView()
        {
            // One room gives "1 room" and three give "3 rooms".
            lbRooms.Content = String.Format("{0} room{1}", _selectedRooms.Count(), _selectedRooms.Count() > 1 ? "s" : "");
        }
        /// <summary>
        /// Handles both Checked and Unchecked; the current `IsChecked` value decides whether the
        /// room is added or removed.
        /// </summary>
        private void Chk_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var chk = (CheckBox)sender;
                Room room = _rooms.First(x => x.Id == Convert.ToInt32(chk.Uid));

                if (chk.IsChecked == true)
                {
                    _selectedRooms.Add(room);
                }
                else
                {
                    // Removing by id rebuilds the list without every entry that has this room's
                    // id.
                    _selectedRooms = _selectedRooms.Where(x => x.Id != room.Id).ToList();
                }
                SetView();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_selectedRooms.Count() == 0) throw new InvalidOperationException("Please select at-least one room from the list to continue");

                _rep.AssignRoomForCleaning(SelectedHouseKeper, _selectedRooms.Select(x=>x.Id).ToList());

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
