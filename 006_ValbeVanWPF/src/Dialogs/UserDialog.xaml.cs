/*
 * Authenticates a user either by username and password or, when login codes are enabled, by a code
 * entered as fast keystrokes, such as from a scanner. Key-up events append key names to a buffer,
 * a 100 ms DispatcherTimer clears it once keys stop, and Return passes the buffer to Login. Login
 * sets User and closes with a true DialogResult only after the credentials or code succeed and,
 * with the role constructor, the user holds the required role. Failures are alerted and the dialog
 * stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ValbeVan.WPF.Dialogs
{
    public partial class UserDialog : ModernDialog
    {
        private readonly Roles _role;
        private readonly bool _ckeckRole;
        private readonly bool _enableLoginCode;
        /// <summary>
        /// Keystroke buffer for code login; BarcodeTimer_Tick empties it after a 100 ms pause.
        /// </summary>
        private string _barcode;

        readonly DispatcherTimer _barcodeTimer;

        public UserDialog(bool enableLoginCode = false, string username = "")
        {
            _barcode = ""; 

            InitializeComponent();
            _ckeckRole = false;
            _enableLoginCode = enableLoginCode;

            if(App.Licence?.Serial.Contains(App.DevKey) ?? false)
            {
                txtUser.Text = "admin";
                txtPassword.Password = "password";
            }
            _barcodeTimer = new DispatcherTimer();
            _barcodeTimer.Tick += BarcodeTimer_Tick;

            _barcodeTimer.Interval = new TimeSpan(0,0,0,0, 100);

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

            // With a username supplied, focus goes straight to the password box.
            if(String.IsNullOrEmpty(username))
            {
                txtUser.Focus();
            }
            else
            {
                txtUser.Text = username;
                txtPassword.Focus();
            }
        }

        /// <summary>
        /// Runs the other constructor first, then turns on the role check that Login applies on
        /// both login paths.
        /// </summary>
        public UserDialog(Roles role, bool enableLoginCode = false, string username = "") : this(enableLoginCode, username)
        {
            _role = role;
            _ckeckRole = true;
        }

        public User User { get; internal set; }

        private void txtUser_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void txtPass_GotFocus(object sender, RoutedEventArgs e)
        {
            ((PasswordBox)sender).SelectAll();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            Login();
        }

        private void Login(string barcode = "")
        {
            try
            {
                // An empty barcode means the Submit button path; a non-empty one comes from the
                // Return key handler.
                if (string.IsNullOrEmpty(barcode))
                {
     
                    var messages = new List<string>();
                    if(string.IsNullOrEmpty(txtUser.Text))
                    {
                        messages.Add("Please enter your username");
                    }
                    if(string.IsNullOrEmpty(txtPassword.Password))
                    {
                        messages.Add("Please enter your password");
                    }

                    if(messages.Count > 0)
                    {
                        // Both empty fields are reported together, one message per line.
                        throw new InvalidOperationException(string.Join(Environment.NewLine, messages));
                    }

                    var appConfig = App.Config;
                    User dbUser = null;

                    // Only an Invalid status rejects the login; the user is then reloaded by name
                    // through Shared.GetUser.
                    if(Shared.UserIsValid(txtUser.Text, txtPassword.Password, ref appConfig, out dbUser) == PasswordStatus.Invalid)
                    {
                        throw new InvalidOperationException("Username and/or password is invalid, please try again");
                    }
                    User = Shared.GetUser(txtUser.Text);
                    if(_ckeckRole && !User.HasRole(_role))
                    {
                        throw new InvalidOperationException("You do not have enough privilege to carry out this operation");
                    }
                    DialogResult = true;
                }
                else
                {
                    if (_enableLoginCode)
                    {
                        try
                        {
                            // A failure here is alerted with its full exception text and not
                            // rethrown, so User keeps its earlier value, possibly null, and the
                            // checks below decide whether to close.
                            User = Shared.LoginWithCode(barcode);
                        }
                        catch (Exception ex)
                        {
                            App.Alert(ex.ToString());
                        }

                        // A valid code login closes the dialog once the role check passes.
                        if (User != null && User.UserId > 0 && _ckeckRole && !User.HasRole(_role))
                        {
                            throw new InvalidOperationException("You do not have enough privilege to carry out this operation");
                        }
                        if (User != null && User.UserId > 0)
                        {
                            DialogResult = true;
                        }
                    }
                    
                }
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            if (!_enableLoginCode)
                return;

            // Keys listed in Tools.FNKeys are ignored without touching the timer or the buffer.
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                return;
            }

            // Stopping and later restarting the timer clears the buffer only 100 ms after the last
            // key, so keys typed slower than that never build a full code before Return.
            _barcodeTimer.Stop();

            if (e.Key.ToString().ToLower() == "return")
            {
                if(!String.IsNullOrEmpty(_barcode))
                    Login(_barcode);
            }
            else
            {
                // Digit keys are named like "D5", so removing "D" leaves "5"; every D in any key
                // name is removed the same way.
                _barcode += e.Key.ToString().Replace("D", string.Empty);
            }

            //Restarts the BarcodeTimer
            _barcodeTimer.Start();
        }

        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        private void this_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_enableLoginCode)
                return;

            // When a code is buffered, the Return key-down is marked handled, leaving key-up to
            // submit the code.
            if (e.Key.ToString().ToLower() == "return")
            {
                if (!String.IsNullOrEmpty(_barcode))
                   e.Handled = true;
            }
        }
    }
}
