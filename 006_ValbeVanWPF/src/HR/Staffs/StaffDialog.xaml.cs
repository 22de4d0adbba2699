/*
 * Creates or edits a staff record in a modal dialog. The one-argument constructor fills the
 * qualification, designation and outlet lists and wires the Submit button. The edit constructor
 * chains to it, then copies an existing StaffView into the fields. Submit_Click collects
 * validation messages and, only if there are none, builds a Staff through Model and passes it to
 * the repository's Save. Any failure, including validation, is shown through App.Alert and the
 * dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Data;
using ValbeVan.Common.Utilities;
using ValbeVan.Common;

namespace ValbeVan.WPF.HR.Staffs
{
    using StaffView = ValbeVan.Entities.StaffView;
    /// <summary>
    /// Interaction logic for StaffDialog.xaml
    /// </summary>
    public partial class StaffDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Staffs _rep;
        /// <summary>
        /// Stays 0 when creating; the edit constructor sets it, and Model copies it into
        /// Transactor.TransactorId.
        /// </summary>
        private int _staffId;

        public StaffDialog(ValbeVan.Repository.Staffs rep)
        {
            InitializeComponent();
            _rep = rep;
            Title = "Create New Staff";
            cmbQualifications.ItemsSource = _rep.GetQualifications();
            cmbQualifications.SelectedIndex = 0;
            cmbDesignations.ItemsSource = _rep.GetDesignations();
            cmbDesignations.SelectedIndex = 0;
            var outlets = Shared.GetOutlets();

            // Outlets are counted before "All Outlets" is inserted, so with exactly one real
            // outlet the picker is collapsed.
            wrpOutlet.Visibility = outlets.Count() > 1 ? Visibility.Visible : Visibility.Collapsed;
            // The placeholder gets OutletId 0 and index 0, so it is what index 0 selects when the
            // full list is bound.
            outlets.Insert(0, new Outlet { OutletId = 0, Description = "All Outlets" });
            // A user whose staff OutletId is above 0 sees only that outlet, without "All Outlets",
            // so index 0 selects their own outlet; otherwise the full list is bound.
            cmbOutlets.ItemsSource = App.CurrentUser.Staff.OutletId > 0 ? outlets.Where(x => x.OutletId == App.CurrentUser.Staff.OutletId).ToList() : outlets;
            cmbOutlets.SelectedIndex = 0;

            // Submit must stay the first button, because the next line attaches Submit_Click to
            // whatever Buttons.First() returns.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public StaffDialog(ValbeVan.Repository.Staffs rep, StaffView staff)
            : this(rep)
        {
            // Runs after the chained constructor has bound the lists, so the List casts below
            // depend on those ItemsSource values being lists.
            Title = "Update Staff";
            _staffId = staff.StaffId;
            txtFirstName.Text = staff.FirstName;
            txtLastName.Text = staff.LastName;
            // First throws InvalidOperationException if the staff's id is missing from the bound
            // list, which aborts the constructor.
            cmbQualifications.SelectedItem = ((List<Qualification>)cmbQualifications.ItemsSource).First(x =>
                x.QualificationId == staff.QualificationId);
            cmbDesignations.SelectedItem = ((List<Designation>)cmbDesignations.ItemsSource).First(x =>
                x.DesignationId == staff.DesignationId);
            txtAddress.Text = staff.Address;
            txtPhone.Text = staff.MobileNo;
            txtEmail.Text = staff.EmailAddress;
            txtDateOfBirth.SelectedDate = staff.DateOfBirth;
            txtResumeDate.SelectedDate = staff.ResumedOn;
            // Index 0 means active and 1 inactive; Model reads the status back with the same
            // mapping.
            cmbStatus.SelectedIndex = staff.Active ? 0 : 1;
            txtAttendanceId.Text = staff.AttendanceId;
            txtTaxNumber.Text = staff.TaxNumber;
            // The staff's OutletId must be in the bound list; for a user restricted to one outlet,
            // that list holds only their outlet.
            cmbOutlets.SelectedItem = ((List<Outlet>)cmbOutlets.ItemsSource).First(x => x.OutletId == staff.OutletId);
            // Hiding the guarantor section on edit means Submit neither validates guarantor fields
            // nor adds a Guarantor.
            cGuarantor.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a new Staff from the controls on every read, with one timestamp shared by the
        /// transactor and guarantor. It assumes a resumption date and all combo selections are
        /// present, so it is read only after validation.
        /// </summary>
        private Staff Model
        {
            get
            {
                var now = Shared.Now;
                var staff = new Staff
                {
                    Active = cmbStatus.SelectedIndex == 0,
                    QualificationId = ((Qualification)cmbQualifications.SelectedItem).QualificationId,
                    DesignationId = ((Designation)cmbDesignations.SelectedItem).DesignationId,
                    DateOfBirth = txtDateOfBirth.SelectedDate,
                    ResumedOn = txtResumeDate.SelectedDate.Value,
                    AttendanceId = txtAttendanceId.Text.Trim(),
                    OutletId = ((Outlet)cmbOutlets.SelectedItem).OutletId,
                    Transactor = new Transactor
                    {
                        TransactorId = _staffId,
                        FirstName = txtFirstName.Text.Trim(),
                        LastName = txtLastName.Text.Trim(),
                        MobileNo = txtPhone.Text.Trim(),
                        EmailAddress = txtEmail.Text.Trim(),
                        Address = txtAddress.Text.Trim(),
                        UniversalId = string.Empty,
                        UpdatedBy = App.CurrentUser.Username,
                        UpdatedOn = now,
                        TaxNumber = txtTaxNumber.Text.Trim(),
                        LastActivityDate = Utils.GetDefaultLastActivityDate()
                    }
                };

                // A guarantor is attached only while its section is visible, which the edit
                // constructor turns off.
                if (cGuarantor.Visibility == Visibility.Visible)
                {
                    staff.Guarantors.Add(
                        new Guarantor
                        {
                            FirstName = txtNokFirstName.Text.Trim(),
                            LastName = txtNokLastName.Text.Trim(),
                            EmailAddress = txtNokEmail.Text.Trim(),
                            MobileNo = txtNokPhone.Text.Trim(),
                            Relationship = txtNokRelationship.Text.Trim(),
                            UpdatedBy = App.CurrentUser.Username,
                            UpdatedOn = now
                        });
                }

                return staff;
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collects every message instead of stopping at the first, so the user sees all
                // missing fields at once.
                List<string> errors = new List<string>();
                if (txtFirstName.Text.Trim().Length == 0)
                {
                    errors.Add("you must enter staff first name");
                }
                if (txtLastName.Text.Trim().Length == 0)
                {
                    errors.Add("you must enter staff last name");
                }
                if (txtAddress.Text.Trim().Length == 0)
                {
                    errors.Add("you must enter staff address");
                }
                if (txtPhone.Text.Trim().Length == 0)
                {
                    errors.Add("you must enter staff phone number");
                }
                if (!txtDateOfBirth.SelectedDate.HasValue)
                {
                    errors.Add("you must select staff date of birth");
                }
                // SelectedIndex is below 0 only when nothing is selected.
                if (cmbQualifications.SelectedIndex < 0)
                {
                    errors.Add("Please select a qualification from the list");
                }
                if (cmbDesignations.SelectedIndex < 0)
                {
                    errors.Add("please select a designation from the list");
                }
                if (!txtResumeDate.SelectedDate.HasValue)
                {
                    errors.Add("you must select staff resumption date");
                }
                // Guarantor email is not required, unlike the other four guarantor fields.
                if (cGuarantor.Visibility == Visibility.Visible)
                {
                    if (txtNokFirstName.Text.Trim().Length == 0)
                    {
                        errors.Add("you must enter guarantor first name");
                    }
                    if (txtNokLastName.Text.Trim().Length == 0)
                    {
                        errors.Add("you must enter guarantor last name");
                    }
                    if (txtNokPhone.Text.Trim().Length == 0)
                    {
                        errors.Add("you must enter guarantor phone number");
                    }
                    if (txtNokRelationship.Text.Trim().Length == 0)
                    {
                        errors.Add("you must describe relationship with guarantor");
                    }
                }

                // Messages are joined one per line and thrown, so they reach the same Alert as
                // repository errors.
                if (errors.Any())
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // Model is read only here, after validation, because its getter calls
                // SelectedDate.Value and casts the selected items.
                _rep.Save(Model);
                // Setting DialogResult to true closes the dialog; this is reached only when Save
                // does not throw.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // DialogResult is left unset here, so the dialog stays open for corrections.
                App.Alert(ex.Message);
            }
        }
    }
}
