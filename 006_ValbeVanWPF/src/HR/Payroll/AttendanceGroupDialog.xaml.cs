/*
 * Lets a user enter an attendance group's description, grace minutes, Saturday and Sunday counts
 * and which shifts apply, then hands these to AttendanceShiftDialog to set per-day times. The
 * first constructor builds the Submit and Cancel buttons, and the second pre-fills the controls
 * and keeps the group's existing schedules. Submit validates the input and builds a fresh
 * AttendanceGroup from the controls. It then saves only what the shift dialog returns, through the
 * Payrolls repository passed in.
 */
namespace ValbeVan.WPF.HR.Payroll
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.Entities;
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Repository;

    /// <summary>
    ///   Interaction logic for AttendanceGroupDialog.xaml
    /// </summary>
    public partial class AttendanceGroupDialog
    {
        private readonly Repository.Payrolls _rep;

        /// <summary>
        /// Stays 0 for a new group, since only the edit constructor sets it, and Model copies it
        /// into every group it builds.
        /// </summary>
        private readonly int _groupId;
        /// <summary>
        /// Existing schedules are passed to the shift dialog so its time boxes start pre-filled;
        /// the list is empty for a new group.
        /// </summary>
        private readonly List<AttendanceSchedule> _schedules;
        public AttendanceGroupDialog(Repository.Payrolls rep)
        {
            InitializeComponent();
            _rep = rep;
            _schedules = new List<AttendanceSchedule>();
            // Submit is placed first because the next statement wires Buttons.First() to
            // Submit_Click.
            Buttons = new[]
                      {
                          new Button
                              {
                                  Content = "Submit",
                                  IsDefault = true
                              },
                          CancelButton
                      };
            // ReSharper disable once PossibleNullReferenceException
            Buttons.First().Click += Submit_Click;
            txtDescription.Focus();
        }

        public AttendanceGroupDialog(Repository.Payrolls rep, AttendanceGroup model)
            : this(rep)
        {
            _groupId = model.GroupId;
            // Runs after the chained constructor and replaces the empty list it created.
            _schedules = model.AttendanceSchedules.ToList();
            txtDescription.Text = model.Description;
            cmbGrace.Text = model.MinutesOfGraceDescription;
            cmbSaturdays.Text = $"{model.NoOfSaturdays}";
            cmbSundays.Text = $"{model.NoOfSundays}";
            chkMorning.IsChecked = model.Morning;
            chkAfternoon.IsChecked = model.Afternoon;
            chkNight.IsChecked = model.Night;
        }

        /// <summary>
        /// Builds a new object on every read. MinutesOfGrace strips the word "Minutes" before
        /// parsing, so "15 Minutes" gives 15; text that is still not a number throws, and
        /// Submit_Click turns that into an alert.
        /// </summary>
        private AttendanceGroup Model => new AttendanceGroup
                                         {
                                             GroupId = _groupId,
                                             Description = txtDescription.Text,
                                             MinutesOfGrace = Convert.ToInt16(cmbGrace.Text.Replace("Minutes", string.Empty).Trim()),
                                             NoOfSaturdays = Convert.ToInt16(cmbSaturdays.Text),
                                             NoOfSundays = Convert.ToInt16(cmbSundays.Text),
                                             UpdatedBy = App.CurrentUser.Username,
                                             UpdatedOn = Shared.Now
                                         };

        // ReSharper disable once PossibleInvalidOperationException
        private bool MorningShift => chkMorning.IsChecked.Value;

        // ReSharper disable once PossibleInvalidOperationException
        private bool AfternoonShift => chkAfternoon.IsChecked.Value;

        // ReSharper disable once PossibleInvalidOperationException
        private bool NightShift => chkNight.IsChecked.Value;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtDescription.Text))
                    errors.Add("Please enter a valid description");
                if (chkMorning.IsChecked == false && chkAfternoon.IsChecked == false && chkNight.IsChecked == false)
                    errors.Add("You must check at least one shift to continue!");

                // All messages are joined line by line into one exception, so the catch below
                // shows them in a single alert.
                if (errors.Count != 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                var dlg = new AttendanceShiftDialog(Model, MorningShift, AfternoonShift, NightShift, _schedules);
                dlg.ShowDialog();
                // Cancelling the shift dialog leaves this dialog open and saves nothing.
                if (dlg.DialogResult ?? false)
                {
                    _rep.Save(dlg.Model);
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
