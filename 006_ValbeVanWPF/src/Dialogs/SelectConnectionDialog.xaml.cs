/*
 * Lets the user pick which stored database connection the application uses, and change the stored
 * set. Connections and the index of the active one live in App.AppSettings, which is loaded from
 * Shared.SettingsFile. Every change saves that file and then reloads it, so the combo box always
 * shows what was persisted. Submitting stores the chosen index and restarts the app. Adding or
 * deleting connections is shown only to users with the Hotel role. A separate action resets
 * database views and functions, then restarts.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

#nullable disable
namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectConnectionDialog.xaml
    /// </summary>
    public partial class SelectConnectionDialog : ModernDialog
    {
        public SelectConnectionDialog()
        {
            this.InitializeComponent();
            this.LoadConnections();
            // Only Hotel-role users get the add and delete buttons made visible here.
            if (App.CurrentUser.HasRole(Roles.Hotel))
            {
                this.btnAddConnection.Visibility = Visibility.Visible;
                this.btnDeleteConnection.Visibility = Visibility.Visible;
            }
            this.Buttons = new Button[2]
            {
        new Button() { Content = "Submit", IsDefault = true },
        this.CancelButton
            };
            // Submit is wired by matching its label text, so renaming it would leave the button
            // without a handler.
            foreach (Button b in this.Buttons)
            {
                if (b.Content.ToString() == "Submit")
                    b.Click += new RoutedEventHandler(this.Submit_Click);
            }
        }

        private void LoadConnections()
        {
            // Replaces the in-memory settings with the file's contents, so unsaved changes to
            // App.AppSettings are discarded here.
            App.AppSettings = Shared.SettingsFile.Get();
            this.cmbConnections.ItemsSource = App.AppSettings.Connections;
            this.cmbConnections.SelectedIndex = App.AppSettings.ConnectionIndex;
        }

        private async void ResetView(object sender, RoutedEventArgs e)
        {
            try
            {
                BlockingProgressDialog dialog = new BlockingProgressDialog();
                // Runs the reset inside a blocking progress dialog. Each status string the reset
                // reports is forwarded to the dialog through Progress<string>. Any failure skips
                // the success alert and the restart.
                await dialog.ExecuteAsync(async () => await Shared.ResetDBViewsAndFunctionsAsync(new Progress<string>(status => dialog.UpdateStatus(status))), "Resetting database views and functions...", false);
                App.Alert("ValbeVan successfully restored the views & functions");
                App.Restart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void AddConnection(object sender, RoutedEventArgs e)
        {
            try
            {
                ConnectionDialog connectionDialog = new ConnectionDialog(App.CurrentUser.IsHost);
                connectionDialog.txtUser.Text = "sa";
                connectionDialog.txtPass.Password = "YOUR_PASSWORD";
                // If the dialog is cancelled, nothing is added or saved.
                if (!connectionDialog.ShowDialog().GetValueOrDefault())
                    return;
                App.AppSettings.Connections.Add(new Connection(connectionDialog.ConnectionString));
                Shared.SettingsFile.Save(App.AppSettings);
                this.LoadConnections();
                App.Alert("New connection added");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DeleteConnection(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.cmbConnections.SelectedIndex < 0)
                    return;
                string name = App.AppSettings.Connections[this.cmbConnections.SelectedIndex].Name;
                // The active connection cannot be removed, and the attempt ends in an alert.
                if (this.cmbConnections.SelectedIndex == App.AppSettings.ConnectionIndex)
                    throw new InvalidOperationException("You can't delete the selected connect: " + name + ",\nit is currently in use.");
                if (App.Alert("Are you sure you want to remove " + name + "?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
                App.AppSettings.Connections.RemoveAt(this.cmbConnections.SelectedIndex);
                // Removing an entry before the active one shifts later indices down, so the stored
                // index is decremented to keep pointing at the same connection. Example: with A,
                // B, C and C active at 2, deleting A leaves B, C and the index becomes 1.
                if (App.AppSettings.ConnectionIndex > this.cmbConnections.SelectedIndex)
                    --App.AppSettings.ConnectionIndex;
                Shared.SettingsFile.Save(App.AppSettings);
                this.LoadConnections();
                App.Alert("Connection: " + name + " removed");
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
                if (this.cmbConnections.SelectedIndex < 0)
                    return;
                string name = App.AppSettings.Connections[this.cmbConnections.SelectedIndex].Name;
                // Declining the confirmation leaves the settings untouched.
                if (App.Alert("Are you sure you want to connect to\n" + name + "?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
                App.AppSettings.ConnectionIndex = this.cmbConnections.SelectedIndex;
                Shared.SettingsFile.Save(App.AppSettings);
                this.LoadConnections();
                App.Alert("Connection changed, click OK to restart.");
                // The app restarts so that the newly saved connection is the one it uses.
                App.Restart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
