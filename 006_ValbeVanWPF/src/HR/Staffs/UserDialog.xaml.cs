/*
 * Creates a login or sets a new password for a staff member, with an optional user group. The
 * first constructor prepares a new-user form and a group list headed by a "No Group" entry; the
 * second reuses it, then locks the username and keeps the user's roles and group. Submit validates
 * the inputs, builds an active User with an encrypted password, saves it through the repository
 * and closes with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.Common.Models;
using ValbeVan.Entities;
using ValbeVan.Common.Utilities;
using ValbeVan.Common;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for UserDialog.xaml
    /// </summary>
    public partial class UserDialog: ModernDialog
    {
        private readonly Repository.Staffs _rep;
        private readonly int _userId;
        /// <summary>
        /// Null for new users, since only the change-password constructor assigns it; it passes
        /// unchanged into the saved User.
        /// </summary>
        private readonly string _roleString;
        private readonly ValbeVan.Common.IHashService _hashService;

        public UserDialog(Repository.Staffs rep, int userId, string name)
        {
            _hashService=new HashService();
            InitializeComponent();

            _rep = rep;
            _userId = userId;
            // The header text is used as a format string whose {0} placeholder receives the name.
            txHeader.Text = string.Format(txHeader.Text, name);

            var groups = _rep.GetUserGroups();
            // The placeholder with Id 0 sits at index 0, which is why Submit only sets GroupId
            // when SelectedIndex is above 0.
            groups.Insert(0, new UserGroup { Id = 0, Description = "No Group" });
            cmbGroup.ItemsSource = groups;

            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public UserDialog(Repository.Staffs rep, UserView user)
            :this(rep, user.UserId, user.Username)
        {
            Title = "Change Password";
            txHeader.Text = "Set a new password for " + user.Username + ". Click the submit button when done.";
            txtUserName.Text = user.Username;
            txtUserName.IsReadOnly = true;
            _roleString = user.RoleString;

            // A missing GroupId becomes 0 and selects "No Group"; a GroupId not in the list makes
            // First throw InvalidOperationException.
            cmbGroup.SelectedItem = ((List<UserGroup>)cmbGroup.ItemsSource).First(x => x.Id == user.GroupId.GetValueOrDefault());
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                // The character check only runs for new users (_userId 0), so an existing username
                // is never rejected for its format.
                if (string.IsNullOrEmpty(txtUserName.Text.Trim()))
                    errors.Add("please choose a username");
                else if(!Utils.IsValidateUsername(txtUserName.Text.Trim()) && _userId == 0)
                    errors.Add("please choose a valid username without space or special characters");

                if (string.IsNullOrEmpty(txtPassword.Password))
                    errors.Add("please enter a password");
                if (string.IsNullOrEmpty(txtRePassword.Password))
                    errors.Add("please retype the password");
                else if (txtPassword.Password != txtRePassword.Password)
                    errors.Add("your passwords do not match");

                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // save user
                var user = new User
                {
                    UserId = _userId,
                    Username = txtUserName.Text.Trim(),
                    Password = PasswordModel.Encrypt(txtPassword.Password,Shared.Now, _hashService),
                    RoleString = _roleString,
                    Active = true
                };

                if (cmbGroup.SelectedIndex > 0)
                    user.GroupId = ((UserGroup)cmbGroup.SelectedItem).Id;
                
                _rep.Save(user);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
