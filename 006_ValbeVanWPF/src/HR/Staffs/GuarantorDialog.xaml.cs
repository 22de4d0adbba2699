/*
 * Collects a staff member's guarantor details in a modal dialog and saves them through the staff
 * repository. One constructor opens an empty form tied to a staff id; the other fills the form
 * from an existing guarantor and keeps its ids. On Submit the required fields are checked, the
 * Model property builds a Guarantor from the trimmed text boxes, and it is passed to Save;
 * DialogResult becomes true only after Save returns without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class GuarantorDialog: ModernDialog
    {
        private readonly Repository.Staffs _rep;
        /// <summary>
        /// Stays 0 when the dialog is opened with only a staff id, since only the guarantor
        /// constructor assigns it.
        /// </summary>
        private readonly int _guarantorId;
        private readonly int _staffId;

        public GuarantorDialog(Repository.Staffs rep, string title, int staffId)
        {
            InitializeComponent();

            Title = title;
            _rep = rep;
            _staffId = staffId;

            // Replaces the default dialog buttons with Submit and Cancel; Submit is the default
            // button, so Enter triggers Submit_Click.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Edit mode: prefills the text boxes from the guarantor and keeps its StaffId and
        /// GuarantorId so Model carries them back to Save.
        /// </summary>
        public GuarantorDialog(Repository.Staffs rep, string title, Guarantor guarantor)
            : this(rep, title, guarantor.StaffId)
        {
            InitializeComponent();

            Title = title;
            _rep = rep;
            _staffId = guarantor.StaffId;
            _guarantorId = guarantor.GuarantorId;

            txtFirstName.Text = guarantor.FirstName;
            txtLastName.Text = guarantor.LastName;
            txtPhone.Text = guarantor.MobileNo;
            txtEmail.Text = guarantor.EmailAddress;
            txtRelationship.Text = guarantor.Relationship;

            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Built fresh on each read from the current text boxes, stamping the logged-in username
        /// and Shared.Now as the update fields.
        /// </summary>
        private Guarantor Model
        {
            get
            {
                return new Guarantor
                {
                    StaffId = _staffId,
                    GuarantorId = _guarantorId,
                    FirstName = txtFirstName.Text.Trim(),
                    LastName = txtLastName.Text.Trim(),
                    EmailAddress = txtEmail.Text.Trim(),
                    MobileNo = txtPhone.Text.Trim(),
                    Relationship = txtRelationship.Text.Trim(),

                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now
                };
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Gathers every missing-field message before failing so all show at once; email is
                // not required, and trimming makes whitespace-only input count as empty.
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtFirstName.Text.Trim()))
                    errors.Add("you must enter first name");
                if (string.IsNullOrEmpty(txtLastName.Text.Trim()))
                    errors.Add("you must enter last name");
                if (string.IsNullOrEmpty(txtPhone.Text.Trim()))
                    errors.Add("you must enter phone number");
                if (string.IsNullOrEmpty(txtRelationship.Text.Trim()))
                    errors.Add("you must describe relationship with guarantor");

                // Throwing routes the joined messages to the same alert as a save failure, and the
                // dialog stays open because DialogResult is not set.
                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                _rep.Save(Model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
