/*
 * A modal dialog that adds or updates a Room through the Hotel repository. The one-argument
 * constructor loads the floor and room-type lists and wires up the Submit button. The two-argument
 * constructor runs that first, then fills the fields from an existing room and keeps its Id. The
 * add-floor and add-room-type buttons open child dialogs and reload the matching list after a
 * successful add. Submit validates the inputs, passes a Room to Save, and sets DialogResult to
 * true only when no exception was raised.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Properties
{
    using Hotel = ValbeVan.Repository.Hotel;
	public partial class RoomDialog : ModernDialog
	{
		private readonly Hotel _rep;
		/// <summary>
		/// Stays 0 when adding; the update constructor sets it to the edited room's Id, and Submit
		/// sends it as the Room's Id.
		/// </summary>
		private readonly int _id;

		public RoomDialog(Hotel rep)
		{
			InitializeComponent();
			_rep = rep;
			Title = "Add New Room";
			cmbFloor.ItemsSource = _rep.GetFloors();
			// When there is exactly one floor it is preselected; otherwise the user must choose.
			if (cmbFloor.Items.Count == 1)
				cmbFloor.SelectedIndex = 0;
			cmbRoomType.ItemsSource = _rep.GetRoomTypes();
			if (cmbRoomType.Items.Count == 1)
				cmbRoomType.SelectedIndex = 0;
			Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		public RoomDialog(Hotel rep, Room room) :this(rep)
		{
			Title = "Update Room";
			_id = room.Id;
			txtDescription.Text = room.Description;
			// If the loaded list has no floor with the room's FloorId, First throws, and nothing
			// in this constructor catches it.
			cmbFloor.SelectedItem = (cmbFloor.ItemsSource as System.Collections.Generic.List<Floor>).First(x => x.Id == room.FloorId);
            cmbRoomType.SelectedItem = (cmbRoomType.ItemsSource as System.Collections.Generic.List<RoomType>).First(x => x.Id == room.RoomTypeId);
		}

		private void btnAddFloor_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                var diag = new FloorDialog(_rep);
				diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    cmbFloor.ItemsSource = _rep.GetFloors();
                    // The new floor is found by comparing descriptions, ignoring case, with the
                    // text typed in the child dialog, so it is selected after the reload.
                    cmbFloor.SelectedItem = (cmbFloor.ItemsSource as System.Collections.Generic.List<Floor>).First(x => x.Description.ToLower() == diag.txtDescription.Text.ToLower());
                }
            }catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void btnAddRoomType_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                var diag = new RoomTypeDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    cmbRoomType.ItemsSource = _rep.GetRoomTypes();
                    cmbRoomType.SelectedItem = (cmbRoomType.ItemsSource as System.Collections.Generic.List<RoomType>).First(x => x.Description.ToLower() == diag.txtDescription.Text.ToLower());
                }
            }catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The checks run in order, and the first failure is shown with App.Alert while the
				// dialog stays open.
				if (string.IsNullOrEmpty(txtDescription.Text))
					throw new InvalidOperationException("you must enter a description");
				if (cmbFloor.SelectedIndex < 0)
					throw new InvalidOperationException("Please select a floor from the list");
				if (cmbRoomType.SelectedIndex < 0)
					throw new InvalidOperationException("Please select a room type from the list");
                // Adding and updating both send a new Code from Shared.GenerateCode and a StatusId
                // of RoomStatus.Clean.
                _rep.Save(new Room
                {
                    Id = _id,
                    Code = Shared.GenerateCode(),
                    Description = txtDescription.Text,
                    StatusId = (int)ValbeVan.Common.Enums.RoomStatus.Clean,
                    RoomTypeId = ((RoomType)cmbRoomType.SelectedItem).Id,
                    FloorId = ((Floor)cmbFloor.SelectedItem).Id,
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now
                });
				DialogResult = true;
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
