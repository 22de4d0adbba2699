/*
 * Creates or edits a patient record together with its customer and contact details. The base
 * constructor loads the lookup lists, shows the credit and price-profile sections by role,
 * generates a code and builds the tag controls. The two editing constructors call it first and
 * then fill the fields, either from a PatientView or from a CustomerView plus that customer's
 * stored Patient. Submit_Click trims and validates the inputs, builds the model through GetModel,
 * settles the price profile, saves through the shared Medical repository and sets DialogResult.
 * Any exception, including the validation one it throws itself, is shown as an alert and the
 * dialog stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Utilities;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace ValbeVan.WPF.Admin.Transactors
{
    using Medical = ValbeVan.Repository.Medical;
    /// <summary>
    /// Interaction logic for PatientDialog.xaml
    /// </summary>
    public partial class PatientDialog : ModernDialog
    {
        #region Declarations

        /// <summary>
        /// Repository supplied by the caller; it provides the lookups and code generation, and
        /// saving goes through it.
        /// </summary>
        private readonly Medical _rep;
        /// <summary>
        /// Customer repository, used only to read the tag list and a transactor's tags.
        /// </summary>
        private readonly Repository.Customers _custrep;
        /// <summary>
        /// Stays zero for a new patient and holds the edited record's id otherwise; GetModel uses
        /// it as the patient, customer and transactor id, and Submit_Click uses it to tell edits
        /// from new records.
        /// </summary>
        private readonly int _patientId;

        #endregion

        #region Constructors
        public PatientDialog(Medical rep)
        {
            _rep = rep;
            _custrep = new Repository.Customers();
            InitializeComponent();

            // Reloads the current user before the role checks below, so those checks read the
            // reloaded user.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            if (App.CurrentUser.HasRole(Roles.ManageCredit))
            {
                // Submit_Click checks this section's visibility to decide whether to validate the
                // limit fields.
                wrpCreditor.Visibility = Visibility.Visible;
                txtCreditLimit.IsEnabled = true;
                txtDayLimit.IsEnabled = true;
            }

            if (App.CurrentUser.HasRole(Roles.ChangePriceProfile))
            {
                // Index 0 is selected by default, and Submit_Click treats index 0 as no profile
                // chosen, because it only assigns a profile when the index is above 0.
                cmbPriceProfiles.ItemsSource = Shared.GetPriceProfiles(true, false, "", "");
                cmbPriceProfiles.SelectedIndex = 0;
                wrpPriceProfile.Visibility = Visibility.Visible;
                cmbPriceProfiles.IsEnabled = true;
            }

            cmbGenders.ItemsSource = _rep.GetGenders();
            cmbMaritals.ItemsSource = _rep.GetMaritals();
            cmbBloodGroup.ItemsSource = _rep.GetBloodGroups();
            cmbGenotype.ItemsSource = _rep.GetGenotypes();

            // The limits start at "0" so GetModel's Convert calls get a number even when the
            // credit section is hidden.
            txtCreditLimit.Text = 0.ToString();
            txtDayLimit.Text = 0.ToString();

            // A new patient gets a code derived from today's patient count; btnGenerateCode_Click
            // repeats this on request.
            txtCode.Text = Shared.GeneratePatientCode(_rep.GetPatientCountToday());

            Common.AddTagControls(_custrep.GetTags(), ref wrpTags);

            // Replaces the dialog's buttons with Submit, which is the default button and fires on
            // Enter, and the built-in Cancel; only Submit gets a handler.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Chaining to the base constructor fills the combo boxes before their indices are set
        /// here.
        /// </summary>
        public PatientDialog(Medical rep, PatientView patient) : this(rep)
        {
            Title = "Update Patient Details";
            _patientId = patient.Id;
            

            txtFirstName.Text = patient.FirstName;
            txtLastName.Text = patient.LastName;
            txtAddress.Text = patient.Address;
            txtPhone.Text = patient.MobileNo;
            txtEmail.Text = patient.EmailAddress;
            txtCreditLimit.Text = patient.CreditLimit.ToString("N2");
            txtDayLimit.Text = patient.DaysLimit.ToString();
            if (App.CurrentUser.HasRole(Roles.ChangePriceProfile))
            {
                if (patient.PriceProfileId.HasValue)
                {
                    // Finds the profile with the stored id in the list the base constructor
                    // loaded; if none matches, FirstOrDefault gives null, IndexOf returns -1 and
                    // nothing is selected.
                    cmbPriceProfiles.SelectedIndex =
                        cmbPriceProfiles.Items.IndexOf((cmbPriceProfiles.ItemsSource as List<PriceProfile>).FirstOrDefault(x =>
                            x.ProfileId == patient.PriceProfileId.Value));
                }
            }

            txtCode.Text = patient.Code;
            // Each stored lookup id is used directly as the combo index, here and in GetModel, so
            // GenderId 2 selects the third gender in the list.
            cmbGenders.SelectedIndex = patient.GenderId;
            cmbMaritals.SelectedIndex = patient.MaritalId;
            cmbBloodGroup.SelectedIndex = patient.BloodGroupId;
            cmbGenotype.SelectedIndex = patient.GenotypeId;
            txtDateOfBirth.SelectedDate = patient.BirthDate;
            txtNOKName.Text = patient.NOKName;
            txtNOKPhone.Text = patient.NOKPhone;
            txtNOKRelationship.Text = patient.NOKRelationship;

            //get tags
            Common.SetTags(wrpTags, _custrep.GetTransactorTags(patient.Id));
        }
        /// <summary>
        /// Edits a customer as a patient: contact and credit fields come from the view, and the
        /// medical fields come from the customer's stored Patient, if it has one.
        /// </summary>
        public PatientDialog(Medical rep, CustomerView customer) : this(rep)
        {
            Title = "Update Patient Details";
            _patientId = customer.Id;


            txtFirstName.Text = customer.FirstName;
            txtLastName.Text = customer.LastName;
            txtAddress.Text = customer.Address;
            txtPhone.Text = customer.MobileNo;
            txtEmail.Text = customer.EmailAddress;
            txtCreditLimit.Text = customer.CreditLimit.ToString("N2");
            txtDayLimit.Text = customer.DaysLimit.ToString();
            txtDateOfBirth.SelectedDate = customer.Birthday;
            if (App.CurrentUser.HasRole(Roles.ChangePriceProfile))
            {
                if (customer.PriceProfileId.HasValue)
                {
                    cmbPriceProfiles.SelectedIndex =
                        cmbPriceProfiles.Items.IndexOf((cmbPriceProfiles.ItemsSource as List<PriceProfile>).FirstOrDefault(x =>
                            x.ProfileId == customer.PriceProfileId.Value));
                }
            }

            var patient = rep.GetCustomer(customer.Id);
            // A customer with no Patient keeps the generated code and has no selection in the four
            // combos, so Submit_Click requires the user to choose them.
            if(patient.Patient != null)
            {
                txtCode.Text = patient.Patient.Code;
                cmbGenders.SelectedIndex = patient.Patient.GenderId;
                cmbMaritals.SelectedIndex = patient.Patient.MaritalId;
                cmbBloodGroup.SelectedIndex = patient.Patient.BloodGroupId;
                cmbGenotype.SelectedIndex = patient.Patient.GenotypeId;
                // This replaces the birthday set from the customer view above with the patient's
                // own birth date.
                txtDateOfBirth.SelectedDate = patient.Patient.BirthDate;
                txtNOKName.Text = patient.Patient.NOKName;
                txtNOKPhone.Text = patient.Patient.NOKPhone;
                txtNOKRelationship.Text = patient.Patient.NOKRelationship;
            }
            

            //get tags
            Common.SetTags(wrpTags, patient.Transactor.TransactorTags.ToList());
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called only after Submit_Click has validated the inputs, which guarantees the date of
        /// birth has a value before SelectedDate.Value is read.
        /// </summary>
        private Patient GetModel()
        {
            var now = Shared.Now;
            //needed for patient update
            var patient = new Patient
            {
                PatientId = _patientId,
                GenderId = cmbGenders.SelectedIndex,
                MaritalId = cmbMaritals.SelectedIndex,
                BloodGroupId = cmbBloodGroup.SelectedIndex,
                GenotypeId = cmbGenotype.SelectedIndex,
                BirthDate = txtDateOfBirth.SelectedDate.Value,
                CreatedOn = now,
                UpdatedOn = now,
                Insurrance = false,
                NOKName = txtNOKName.Text,
                NOKPhone = txtNOKPhone.Text,
                NOKRelationship = txtNOKRelationship.Text
            };

            // When the customer section is visible, the customer and its transactor take the same
            // _patientId as the patient, so one id keys all three records.
            if (Visibility.Visible == wrpCustomer.Visibility)
            {
                //needed for customer update
                patient.Customer = new Customer
                {
                    CustomerId = _patientId,
                    Code = txtCode.Text,
                    Active = false,
                    CreditLimit = Convert.ToDecimal(txtCreditLimit.Text),
                    DaysLimit = Convert.ToInt32(txtDayLimit.Text),
                    Birthday = txtDateOfBirth.SelectedDate,
                    CreatedOn = now,
                    Transactor = new Transactor
                    {
                        TransactorId = _patientId,
                        FirstName = txtFirstName.Text,
                        LastName = txtLastName.Text,
                        Address = txtAddress.Text,
                        MobileNo = txtPhone.Text,
                        EmailAddress = txtEmail.Text,
                        UpdatedBy = App.CurrentUser.Username,
                        UniversalId = string.Empty,
                        LastActivityDate = ValbeVan.Common.Utils.GetDefaultLastActivityDate(),
                        UpdatedOn = now,
                    }
                };
            }
            // With the credit section visible, the limits are assigned again from the same text
            // boxes.
            if (Visibility.Visible == wrpCreditor.Visibility)
            {
                patient.Customer.CreditLimit = Convert.ToDecimal(txtCreditLimit.Text);
                patient.Customer.DaysLimit = Convert.ToInt32(txtDayLimit.Text);
            }

            // Tags ticked in wrpTags are collected for _patientId and appended to the transactor's
            // tag list.
            patient.Customer.Transactor.TransactorTags.AddRange(Common.GetTags(wrpTags, _patientId).Select(x => new TransactorTag(x)));
            return patient;

        }
       
        /// <summary>
        /// Every validation failure is collected first and thrown together, so the user sees all
        /// problems in one alert.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                //trim inputs
                txtCode.Text = txtCode.Text.Trim();
                // Trimmed values are written back to the boxes, so both the checks below and
                // GetModel read the trimmed text.
                txtFirstName.Text = txtFirstName.Text.Trim();
                txtLastName.Text = txtLastName.Text.Trim();
                txtAddress.Text = txtAddress.Text.Trim();
                txtPhone.Text = txtPhone.Text.Trim();
                txtEmail.Text = txtEmail.Text.Trim();
                txtNOKName.Text = txtNOKName.Text.Trim();
                txtNOKPhone.Text = txtNOKPhone.Text.Trim();
                txtNOKRelationship.Text = txtNOKRelationship.Text.Trim();

                // Name, address, phone and email are checked only when the customer section is
                // shown.
                if (Visibility.Visible == wrpCustomer.Visibility)
                {
                    if (string.IsNullOrEmpty(txtFirstName.Text))
                        errors.Add("you must enter a first name");
                    if (string.IsNullOrEmpty(txtAddress.Text))
                        errors.Add("you must enter an address");
                    // The phone is required and must pass the validator; the email may be empty
                    // but must be valid if given.
                    if (string.IsNullOrEmpty(txtPhone.Text) || !Utils.IsValidPhoneNumber(txtPhone.Text))
                        errors.Add("Please enter a valid phone number");
                    if (!string.IsNullOrEmpty(txtEmail.Text) && !Utils.IsValidateEmailAddress(txtEmail.Text))
                        errors.Add("Please enter a valid email address");
                }
                if (Visibility.Visible == wrpCreditor.Visibility)
                {
                    if (!App.IsNumeric(txtCreditLimit.Text))
                        errors.Add("please enter a valid credit limit amount");
                    if (!App.IsNumeric(txtDayLimit.Text))
                        errors.Add("please enter a valid no of days limit");
                }

                // An empty code also fails the length check below, so it produces two messages.
                if (string.IsNullOrEmpty(txtCode.Text))
                    errors.Add("you must enter patient number");
                // A code such as "P123" has only 4 characters and is rejected.
                if (txtCode.Text.Length < 5)
                    errors.Add("Code is too short, must be at-least 5 characters long");
                // SelectedIndex -1 means nothing is chosen in that list.
                if (cmbGenders.SelectedIndex < 0)
                    errors.Add("please select gender from the list");
                if (cmbMaritals.SelectedIndex < 0)
                    errors.Add("please select marital status from the list");
                if (cmbBloodGroup.SelectedIndex < 0)
                    errors.Add("please select blood group from the list");
                if (cmbGenotype.SelectedIndex < 0)
                    errors.Add("please select genotype from the list");
                if (!txtDateOfBirth.SelectedDate.HasValue)
                    errors.Add("you must select patient date of birth");

                if (errors.Any())
                {
                    // The messages are joined one per line, and the catch block below shows them.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                var patient = GetModel();
                // A profile picked above index 0 is stored by its id.
                if (cmbPriceProfiles.SelectedIndex > 0)
                {
                    patient.Customer.PriceProfileId = (cmbPriceProfiles.SelectedItem as PriceProfile).ProfileId;
                }
                else if (_patientId != 0 && Visibility.Visible != wrpPriceProfile.Visibility)
                {
                    var existing = _rep.GetCustomer(_patientId);
                    if (existing != null)
                        patient.Customer.PriceProfileId = existing.PriceProfileId;
                }
                else
                {
                    // New patients, and users with the role who leave index 0, are saved with no
                    // price profile.
                    patient.Customer.PriceProfileId = null;
                }
                _rep.Save(patient);

                // Setting DialogResult closes the dialog and tells the caller to refresh.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                
            }
        }
        #endregion

        /// <summary>
        /// Replaces the code with a fresh one based on today's patient count.
        /// </summary>
        private void btnGenerateCode_Click(object sender, RoutedEventArgs e)
        {
            txtCode.Text = Shared.GeneratePatientCode(_rep.GetPatientCountToday());
        }
    }
}
