/*
 * Collects a username, password and login mode, and on Login checks the credentials through
 * Shared.UserIsValid. A user whose password has expired must set a new one in PasswordDialog
 * before going on. The user is then loaded into User and the dialog closes with a true result. Any
 * failure is shown by App.Alert and leaves the dialog open for another try.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class LoginDialog : ModernDialog
    {
        public enum LoginMode
        {
            Default,
            Dispensary,
            PriceChecker,
            TableManager
        }

        public LoginDialog()
        {
            InitializeComponent();
            // Modes are listed in declaration order, so index 0 selects Default.
            cmbMode.ItemsSource = Enum.GetValues(typeof(LoginMode));
            cmbMode.SelectedIndex = 0;
            // IsDefault lets Enter submit. CancelButton closes without a true result.
            Buttons = new[] { new Button { Content = "Login", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txtUser.Focus();
        }

        /// <summary>
        /// Reads whatever mode the combo currently holds. The constructor starts it at Default.
        /// </summary>
        public LoginMode Mode => (LoginMode)cmbMode.SelectedItem;

        public User User { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every mode is started by a staff member's login (MainWindow keeps the user only in
                // the default mode); UserIsValid throws for an inactive or disengaged account.
                if (string.IsNullOrEmpty(txtUser.Text) || string.IsNullOrEmpty(txtPassword.Password))
                    throw new InvalidOperationException("Please enter your username and password");

                var config = App.Config;
                User user;
                // status decides the path: Invalid stops here, Expired forces a password change,
                // and any other value goes straight on to load the user.
                var status = Shared.UserIsValid(txtUser.Text, txtPassword.Password, ref config, out user);
                if (status == PasswordStatus.Invalid)
                    throw new InvalidOperationException("Username and/or password is invalid, please try again");

                // An expired password is changed before the login goes on.
                if (status == PasswordStatus.Expired)
                {
                    App.Alert("Your password has expired, please choose a new one");
                    var pDialog = new PasswordDialog(user.UserId);
                    pDialog.ShowDialog();
                    // Closing PasswordDialog without a true result leaves DialogResult false or
                    // null, and both abort the login.
                    if (!pDialog.DialogResult.GetValueOrDefault())
                        throw new InvalidOperationException("Your password has expired, please change it to login");
                }

                // The user is read again by username rather than taken from the out value.
                User = Shared.GetUser(txtUser.Text);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
