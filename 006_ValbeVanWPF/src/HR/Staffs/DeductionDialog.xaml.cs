/*
 * Collects one deduction entry from a form and turns it into one or more StaffScore records. The
 * constructor swaps in Submit and Cancel buttons and hooks Submit to the validation handler. That
 * handler closes the dialog with a true result only when every field passes. Only after that
 * should a caller read Models, which converts the checked text and date into records without
 * checking them again. Choosing the first combo entry creates one record per staff in the combo's
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class DeductionDialog : ModernDialog
    {
        public DeductionDialog()
        {
            this.InitializeComponent();
            // The authorize checkbox is shown only to Admin, OutletAdmin or PayrollManager users;
            // otherwise Approved stays false unless the checkbox is checked by default.
            if(App.CurrentUser.HasRole(Roles.Admin) || App.CurrentUser.HasRole(Roles.OutletAdmin) || App.CurrentUser.HasRole(Roles.PayrollManager))
            {
                this.chkAuthorize.Visibility = Visibility.Visible;
                // Makes the payroll area taller so the extra checkbox fits.
                this.cPayroll.Height = 140;
            }
            // Replaces the dialog's default buttons. IsDefault lets Enter trigger Submit.
            this.Buttons = new Button[] { new Button() { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += this.Submit_Click;
        }

        public IEnumerable<StaffScore> Models
        {
            get
            {
                // Read once per property access, so every record built from one read shares the
                // same approval time.
                DateTime? approveDate = null;
                if (this.chkAuthorize.IsChecked == true)
                {
                    approveDate = Shared.Now;
                }
                if (this.cmbStaffs.SelectedIndex == 0) //ALL[SOME] denotes all staffs
                {
                    // This Where/Select runs lazily. The controls are read each time the result is
                    // enumerated, and each pass builds new objects. The filter drops any combo
                    // entry whose StaffId is not positive.
                    return ((IEnumerable<Staff>)this.cmbStaffs.ItemsSource).Where(x => x.StaffId > 0).Select(x => new StaffScore()
                    {
                        StaffId = x.StaffId,
                        Description = this.txtDescription.Text,
                        Ref = Shared.GenarateStaffScoreCode(StaffScoreType.Deduction, Convert.ToInt32(this.txtCount.Text), 0, 0, 0),
                        DebitCount = Convert.ToInt32(this.txtCount.Text),
                        DebitValue = 0,
                        CreditCount = 0,
                        CreditValue = 0,
                        Date = this.txtExpiryDate.SelectedDate.Value,
                        EnteredBy = App.CurrentUser.Username,
                        Approved = (bool)this.chkAuthorize.IsChecked,
                        ApprovedBy = this.chkAuthorize.IsChecked == true ? App.CurrentUser.Username : null,
                        ApprovedOn = approveDate
                    });
                }

                // One record for the selected staff. For a count of "3", DebitCount is 3, the
                // credit fields and DebitValue are 0, and Ref is generated from (Deduction, 3, 0,
                // 0, 0).
                return new StaffScore[]
                {
                    new StaffScore() {
                        StaffId = ((Staff)this.cmbStaffs.SelectedItem).StaffId,
                        Description = this.txtDescription.Text,
                        Ref = Shared.GenarateStaffScoreCode(StaffScoreType.Deduction, Convert.ToInt32(this.txtCount.Text), 0, 0, 0),
                        DebitCount = Convert.ToInt32(this.txtCount.Text),
                        DebitValue = 0,
                        CreditCount = 0,
                        CreditValue = 0,
                        Date = this.txtExpiryDate.SelectedDate.Value,
                        EnteredBy = App.CurrentUser.Username,
                        Approved = (bool)this.chkAuthorize.IsChecked,
                        ApprovedBy = this.chkAuthorize.IsChecked == true ? App.CurrentUser.Username : null,
                        ApprovedOn = approveDate
                    }
                };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Gathers every failing check so the user sees all problems in one alert.
                var errors = new List<String>();
                if (this.cmbStaffs.SelectedIndex < 0)
                {
                    errors.Add("Please select a staff from the list");
                }
                if (string.IsNullOrEmpty(this.txtDescription.Text))
                {
                    errors.Add("please enter a description");
                }
                // The numeric test comes first so Convert.ToInt32 below only sees numeric text.
                // "0" or "-2" then fails the positive check with the same message.
                if (!App.IsNumeric(this.txtCount.Text))
                {
                    errors.Add("please enter a valid no of days");
                }
                else if (Convert.ToInt32(this.txtCount.Text) <= 0)
                {
                    errors.Add("please enter a valid no of days");
                }
                // Tests the picker's text, not SelectedDate; Models later reads
                // SelectedDate.Value.
                if (string.IsNullOrEmpty(this.txtExpiryDate.Text))
                {
                    errors.Add("please select an expiry date");
                }
                if (errors.Count != 0)
                {
                    // Thrown only to reach the catch below. The alert shows the joined messages,
                    // and the dialog stays open because DialogResult is not set.
                    throw new InvalidOperationException(String.Join(Environment.NewLine, errors));
                }
                else
                {
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
