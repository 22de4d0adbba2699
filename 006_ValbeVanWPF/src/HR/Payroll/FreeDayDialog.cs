/*
 * Builds free-day entries from a dialog for one staff member or, when the first item in the staff
 * list is selected, for every listed staff member with a positive StaffId. Submit_Click checks the
 * inputs and sets DialogResult only when they all pass. The caller then reads Models to get the
 * entries to save. Each entry records a signed day count as either a Credit or a Debit, plus the
 * description, expiry date, specific-date flag, current user and a timestamp.
 */
using ValbeVan.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for FreeDayDialog.xaml
    /// </summary>
    public partial class FreeDayDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public FreeDayDialog()
        {
            InitializeComponent();
            Buttons = new[]
            {
                new Button {Content = "Submit", IsDefault = true},
                CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Reads the controls each time it is called. Convert.ToInt16 throws for text outside the
        /// Int16 range, and that exception reaches whoever reads the property.
        /// </summary>
        public IEnumerable<FreeDay> Models
        {
            get
            {
                // Positive counts go to Credit and all others to Debit as an absolute value. For
                // example, 3 gives Credit 3 and Debit 0, and -2 gives Credit 0 and Debit 2.
                int days = Convert.ToInt16(txtNoOfDays.Text);
                // Index 0 means all staff. Entries with StaffId <= 0 are skipped, which drops the
                // "All Staffs" placeholder (StaffId -1) that FreeDays inserts at that index.
                if (cmbStaffs.SelectedIndex == 0)
                {
                    // The Where/Select query is deferred, so the controls and Shared.Now are read
                    // when the result is enumerated (for example inside rep.Save), not when the
                    // property returns.
                    return ((IEnumerable<PayrollStaff>)cmbStaffs.ItemsSource).Where(x => x.StaffId > 0).Select(x => new ValbeVan.Entities.FreeDay
                                   {
                                       StaffId = x.StaffId,
                                       Description = txtDescription.Text,
                                       Credit = days > 0 ? days : 0,
                                       Debit = days > 0 ? 0 : Math.Abs(days),
                                       IsSpecific = chkIsSpecific.IsChecked.Value,
                                       ExpiryDate = txtExpiryDate.SelectedDate.Value,
                                       EnteredBy = App.CurrentUser.Username,
                                       EnteredOn = Shared.Now
                                   });
                }
                // Any other selection yields a one-element array for the chosen staff member.
                return new[] { new ValbeVan.Entities.FreeDay
                                   {
                                       StaffId = ((ValbeVan.Entities.PayrollStaff)cmbStaffs.SelectedItem).StaffId,
                                       Description = txtDescription.Text,
                                       Credit = days > 0 ? days : 0,
                                       Debit = days > 0 ? 0 : Math.Abs(days),
                                       IsSpecific = chkIsSpecific.IsChecked.Value,
                                       ExpiryDate = txtExpiryDate.SelectedDate.Value,
                                       EnteredBy = App.CurrentUser.Username,
                                       EnteredOn = Shared.Now
                                   } };
            }
        }

        /// <summary>
        /// Gathers every failed check before reporting, so the user sees all the problems in one
        /// alert. Throwing only carries the joined text to the catch block, and DialogResult stays
        /// unset, so the dialog remains open.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (cmbStaffs.SelectedIndex < 0)
                {
                    errors.Add("Please select a staff from the list");
                }
                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    errors.Add("please enter a description");
                }
                // Each later check in this else-if chain converts the text only after the numeric
                // check passes. The count must be at least 1, and at most 1 when the specific-date
                // box is ticked.
                if (!App.IsNumeric(txtNoOfDays.Text))
                {
                    errors.Add("please enter a valid no of days");
                }
                else if (Convert.ToInt32(txtNoOfDays.Text) <= 0)
                {
                    errors.Add("please enter a valid no of days");
                }
                else if (chkIsSpecific.IsChecked.GetValueOrDefault() && Convert.ToInt16(txtNoOfDays.Text) > 1)
                {
                    errors.Add("Number of days cannot be more than one (1) when Specific date is selected!");
                }
                // The date picker's Text is tested rather than SelectedDate. Models later reads
                // SelectedDate.Value.
                if (string.IsNullOrEmpty(txtExpiryDate.Text))
                {
                    errors.Add("please select an expiry date");
                }

                if (errors.Any())
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                // Setting DialogResult on a modal window closes it and makes ShowDialog return.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
