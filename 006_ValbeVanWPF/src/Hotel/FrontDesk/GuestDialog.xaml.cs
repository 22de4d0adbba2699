/*
 * Edits a customer's contact details and guest identification in one form. The constructor fills
 * the fields from the CustomerView, and also from its guest data when it is a GuestView. Submit
 * checks the name, mobile number, ID type and ID number. It then passes one Guest, holding its
 * Customer and Transactor, to rep.Save together with the ID file the user picked and its target
 * path. A picked file is only held as a FileInfo until Submit, and no file is handed over if none
 * was picked.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class GuestDialog : ModernDialog
    {
        public GuestDialog(Repository.Hotel rep, CustomerView customer)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _customer = customer;
            // Both combos list every value of their enum, in declaration order.
            cmbGender.ItemsSource = Enum.GetValues(typeof(ValbeVan.Common.Enums.Gender));
            cmbIdType.ItemsSource = Enum.GetValues(typeof(IdType));
            txtCode.Text = customer.Code;
            txtFirstName.Text = customer.FirstName;
            txtLastName.Text = customer.LastName;
            txtMobileNo.Text = customer.MobileNo;
            txtEmail.Text = customer.EmailAddress;
            txtAddress.Text = customer.Address;
            // A plain customer has no guest data, so its identification fields start empty.
            var guest = customer as GuestView;
            if (guest != null)
            {
                cmbGender.SelectedItem = (ValbeVan.Common.Enums.Gender)guest.GenderId;
                cmbIdType.SelectedItem = (IdType)guest.IdTypeId;
                txtNationality.Text = guest.Nationality;
                txtIdNo.Text = guest.IdNo;
                txtIssueDate.SelectedDate = guest.IssueDate;
                txtExpiryDate.SelectedDate = guest.ExpiryDate;
                txtLicencePlate.Text = guest.LicensePlate;
                // The stored name fills both the text box and _idFileName, so it survives Submit
                // when no new file is picked.
                txtIdFile.Text = _idFileName = guest.IdFileName;
            }
        }

        private readonly Repository.Hotel _rep;
        private readonly CustomerView _customer;
        // The stored ID file under App.Config.GuestIdUploadPath, kept unless another is picked.
        private readonly string _idFileName;
        /// <summary>
        /// Stays null until a file is picked. Submit uses that null to decide whether a file and
        /// path go to Save.
        /// </summary>
        private System.IO.FileInfo _idFile;

        private void btnIdFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Images only: the guest details show the ID file as a picture.
                var dlg = new Microsoft.Win32.OpenFileDialog { Filter = "Image files (*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.jpeg;*.png;*.bmp" };
                // A cancelled picker leaves any earlier pick and the shown name unchanged.
                if (dlg.ShowDialog() != true) return;
                _idFile = new System.IO.FileInfo(dlg.FileName);
                // The box shows the full local path, while the stored name is built from the
                // customer id and the file name only.
                txtIdFile.Text = dlg.FileName;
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
                // Last name, email and address may be empty.
                if (string.IsNullOrWhiteSpace(txtFirstName.Text) || string.IsNullOrWhiteSpace(txtMobileNo.Text))
                    throw new InvalidOperationException("Please enter the guest's name and mobile number");
                // Gender is optional and is saved as 0 when none is chosen. ID type is required,
                // so the cast below cannot meet a null.
                if (cmbIdType.SelectedItem == null || string.IsNullOrWhiteSpace(txtIdNo.Text))
                    throw new InvalidOperationException("Please enter the guest's identification");
                // A picked file is copied into the upload folder under the customer's id.
                var idFileName = _idFile == null ? _idFileName : _customer.Id + "_" + _idFile.Name;
                // The guest, customer and transactor all take the customer's Id. Birthday, credit
                // and days limits, and price profile are copied unchanged because the form does
                // not show them. For example, customer 42 picking scan.png stores IdFileName
                // "42_scan.png" with the path GuestIdUploadPath\42_scan.png. With no pick, the old
                // name is kept and the file and path are null.
                _rep.Save(new Guest
                {
                    Id = _customer.Id,
                    CustomerId = _customer.Id,
                    GenderId = cmbGender.SelectedItem == null ? 0 : (int)(ValbeVan.Common.Enums.Gender)cmbGender.SelectedItem,
                    IdTypeId = (int)(IdType)cmbIdType.SelectedItem,
                    IdNo = txtIdNo.Text.Trim(),
                    IssueDate = txtIssueDate.SelectedDate,
                    ExpiryDate = txtExpiryDate.SelectedDate,
                    Nationality = txtNationality.Text.Trim(),
                    LicencePlate = txtLicencePlate.Text.Trim(),
                    IdFileName = idFileName,
                    Customer = new Customer
                    {
                        CustomerId = _customer.Id,
                        Code = txtCode.Text.Trim(),
                        Birthday = _customer.Birthday,
                        CreditLimit = _customer.CreditLimit,
                        DaysLimit = _customer.DaysLimit,
                        PriceProfileId = _customer.PriceProfileId,
                        Transactor = new Transactor
                        {
                            TransactorId = _customer.Id,
                            FirstName = txtFirstName.Text.Trim(),
                            LastName = txtLastName.Text.Trim(),
                            MobileNo = txtMobileNo.Text.Trim(),
                            EmailAddress = txtEmail.Text.Trim(),
                            Address = txtAddress.Text.Trim(),
                            UpdatedBy = App.CurrentUser.Username,
                            UpdatedOn = Shared.Now
                        }
                    }
                }, _idFile, _idFile == null ? null : System.IO.Path.Combine(App.Config.GuestIdUploadPath, idFileName));
                // Only reached when Save returns without throwing. Any exception keeps the dialog
                // open with the message shown.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
