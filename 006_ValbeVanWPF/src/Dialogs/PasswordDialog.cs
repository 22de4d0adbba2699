/*
 * Changes a staff member's password. The dialog keeps the user id from its constructor and checks
 * the old, new and repeated passwords on Submit. It then passes the old and new values to the
 * Staffs repository and closes with a true result only if no check or call throws.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Button = System.Windows.Controls.Button;
using ValbeVan.Repository;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    public partial class PasswordDialog
    {
        private readonly int _userId;

        public PasswordDialog(int userId)
        {
            InitializeComponent();

            _userId = userId;
            Buttons = new[]
                      {
                          new Button
                          {
                              Content = "Submit",
                              IsDefault = true
                          },
                          CancelButton
                      };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtExPass.Password) || string.IsNullOrEmpty(txtNewPass.Password) ||
                    string.IsNullOrEmpty(txtReNewPass.Password))
                {
                    errors.Add("Please do not leave any blank fields");
                }
                // An empty new password also fails this check, so a blank new field yields both
                // the blank-field and the length message.
                if (txtNewPass.Password.Length < 6)
                {
                    errors.Add("New password must be at-least 6 characters long");
                }
                // The same-as-old check runs only when both new entries match; for mismatched
                // entries only the mismatch is reported.
                if (txtNewPass.Password != txtReNewPass.Password)
                {
                    errors.Add("Your new passwords must match");
                }
                else
                {
                    if (txtExPass.Password == txtNewPass.Password) errors.Add("Please choose a new password");
                }

                if (errors.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // Any exception from ChangePassword goes to the same alert, and the dialog stays
                // open.
                new Staffs().ChangePassword(_userId, txtExPass.Password, txtNewPass.Password);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
