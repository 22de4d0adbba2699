/*
 * Records who cleaned a room and the score they were given. The constructor lists the
 * housekeepers. Submit checks the choice and the score, then calls rep.CleanRoom with the room,
 * the staff member, both scores and the current user. Only a successful call closes the dialog
 * with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class CleanRoomDialog : ModernDialog
    {
        public CleanRoomDialog(Repository.Hotel rep, Room room)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _room = room;
            txRoom.Text = room.Description;
            cmbStaffs.ItemsSource = rep.GetHouseKeepers();
        }

        private readonly Repository.Hotel _rep;
        private readonly Room _room;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double score, maxScore;
                var staff = cmbStaffs.SelectedItem as StaffView;
                if (staff == null)
                    throw new InvalidOperationException("Please select who cleaned the room");
                // The score must lie from 0 up to the maximum, inclusive. For example, 8 of 10
                // passes and 11 of 10 fails. Either field must parse as a number.
                if (!double.TryParse(txtScore.Text, out score) || !double.TryParse(txtMaxScore.Text, out maxScore) || score < 0 || score > maxScore)
                    throw new InvalidOperationException("Please enter a score between 0 and the maximum score");
                // DialogResult is set only if the repository call returns without throwing.
                _rep.CleanRoom(_room.Id, staff.StaffId, score, maxScore, App.CurrentUser);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
