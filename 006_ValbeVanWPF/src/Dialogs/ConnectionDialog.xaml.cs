/*
 * Lets the user pick a SQL Server and database, enter credentials, and produce a checked
 * connection string that callers read through ConnectionString once the dialog closes with true.
 * The form can be prefilled from an existing string or from a cloud lookup through LoadConnection.
 * Server and database lists are filled on demand, and BuildConnectionString turns the current
 * fields into the string used both for listing databases and for submission. Submission can
 * prepare an empty database before the connection is checked. Separate paths reset the database
 * views and functions, and ten quick clicks on the password control start a key reset that a host
 * user must confirm.
 */
using System;
using System.Collections.Generic;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using Shared = ValbeVan.Shared;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for ConnectionDialog.xaml
    /// </summary>
    public partial class ConnectionDialog
    {
        private readonly bool _allowCreate;
        private readonly bool _userAuth;
        /// <summary>
        /// Window for the ten-click sequence: created on the first click and disposed either by its
        /// callback or when the tenth click arrives.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Set only when Submit is pressed, and before its checks run, so prefilling the fields
        /// alone leaves it empty.
        /// </summary>
        private string connectionString;
        private int _clickCount;

        public ConnectionDialog(bool allowCreate = false)
        {
            _userAuth = true;

            connectionString = string.Empty;
            InitializeComponent();
            _allowCreate = allowCreate;
            // Replaces the dialog's button row with Submit plus the built-in Cancel; Submit is the
            // default button, so Enter submits.
            Buttons = new[]
            {
                new Button { Content = "Submit", IsDefault = true },
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }

        public ConnectionDialog(string connectionString, bool allowCreate = false) : this(allowCreate)
        {
            // Runs after the chained constructor, so the controls created by InitializeComponent
            // already exist when they are filled; a malformed string makes the builder throw here,
            // uncaught, to the caller.
            LoadConnection(connectionString);
        }

        private void LoadConnection(string connectionString)
        {
            var conn = new SqlConnectionStringBuilder(connectionString);
            cmbServers.Text = conn.DataSource;
            cmbDatabases.Text = conn.InitialCatalog;
            if (conn.IntegratedSecurity)
            {
                txtUser.Text = "sa";
                txtPass.Password = "<sa-password>";
            }
            else
            {
                txtUser.Text = conn.UserID;
                txtPass.Password = conn.Password;
            }
        }

        public string ConnectionString => connectionString;

        private string BuildConnectionString(string database)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = cmbServers.Text };
            // A null or empty name leaves InitialCatalog unset and gives a server-level
            // connection, which GetDatabases needs in order to list databases before one is
            // chosen.
            if (!string.IsNullOrEmpty(database)) builder.InitialCatalog = database;

            if (_userAuth)
            {
                builder.UserID = txtUser.Text;
                builder.Password = txtPass.Password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }

            // Example: server "SRV", database "Shop", user "u" and password "p" give Data
            // Source=SRV;Initial Catalog=Shop;User ID=u;Password=p.
            return builder.ConnectionString;
        }

        private void GetServers(object sender, System.Windows.RoutedEventArgs e)
        {
            // The wait cursor covers the blocking network browse; it is reset after the catch, so
            // a failure does not leave it set.
            Cursor = Cursors.Wait;
            try
            {
                // Cleared first so that a failed browse leaves an empty list rather than a stale
                // one.
                cmbServers.ItemsSource = null;

                var data = SqlDataSourceEnumerator.Instance.GetDataSources();
                var servers = new List<string>();

                // Only the ServerName column of each returned row is kept.
                foreach (System.Data.DataRow row in data.Rows)
                    servers.Add(row["ServerName"].ToString());

                cmbServers.ItemsSource = servers;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

            Cursor = Cursors.Arrow;
        }

        private void GetDatabases(object sender, System.Windows.RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            try
            {
                cmbDatabases.ItemsSource = null;

                var constring = BuildConnectionString(null);

                using (var conn = new SqlConnection(constring))
                {
                    conn.Open();
                    // Reads the server's database list through the open connection; the names are
                    // then extracted, sorted alphabetically and bound to the combo box.
                    var data = conn.GetSchema("Databases");
                    conn.Close();

                    var dbnames = Shared.GetDBNames(data);
                    dbnames.Sort();
                    cmbDatabases.ItemsSource = dbnames;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

            Cursor = Cursors.Arrow;
        }

        private async void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                connectionString = BuildConnectionString(cmbDatabases.Text);

                // The && chain short-circuits: the emptiness query runs only when creation is
                // allowed, and the prompt appears only when the database looks empty.
                if (_allowCreate &&
                    Shared.DatabaseEmpty(connectionString) &&
                    App.Alert(
                        "The database " + cmbDatabases.Text + " seems to be empty,\nwould you like to prepare the database for use with ValbeVan?",
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var dialog = new BlockingProgressDialog();
                    // Blocks the dialog while schema objects are generated; each status string
                    // that GenerateDBObjectsAsync reports is shown in the progress dialog.
                    await dialog.ExecuteAsync(
                        async () =>
                        {
                            var progressIndicator = new Progress<string>((status) => { dialog.UpdateStatus(status); });
                            await Shared.GenerateDBObjectsAsync(connectionString, progressIndicator);
                        }, "Initializing database...");
                }

                // The check runs after any initialization, so a freshly prepared database is
                // tested too.
                if (!Shared.ConnectionOk(connectionString))
                {
                    // If the master connection works, the server itself is reachable, so the
                    // message adds that this database may be damaged; otherwise only the generic
                    // advice is shown.
                    var detail = Shared.MasterConnectionOk() ? "\nyour database may be partly damaged" : "";
                    throw new InvalidOperationException("A connection could not be established. " + detail + "\nPlease check your server and try again.");
                }

                // Reached only when every check passed; any exception above keeps the dialog open
                // and shows its message.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the database views and functions behind a blocking progress dialog, then
        /// restarts the application; on failure the message is shown and no restart happens.
        /// </summary>
        private async void ResetView(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var dialog = new BlockingProgressDialog();
                await dialog.ExecuteAsync(
                    async () =>
                    {
                        var progress = new Progress<string>((status) => { dialog.UpdateStatus(status); });
                        await Shared.ResetDBViewsAndFunctionsAsync(progress);
                    }, "Resetting database views and functions...");

                App.Alert("ValbeVan successfully restored the views & functions,\nclick OK to restart");
                App.Restart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Password_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Example: a first click at 0 s starts a timer due at 5 s, so clicks two to ten
                // must land before then, or the callback zeroes the count and the sequence starts
                // over.
                _clickCount++;
                if (_clickCount == 1)
                {
                    timer = new Timer(TimerCallback, null, TimeSpan.FromSeconds(5.0), TimeSpan.FromSeconds(30.0));
                }

                if (_clickCount >= 10)
                {
                    // The timer is stopped and the count reset before the prompt, so declining or
                    // any later failure starts a fresh sequence.
                    timer.Dispose();
                    _clickCount = 0;
                    if (App.Alert("Are you sure you want to reset the keys", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Keys are reset only if the user dialog then returns true for a host
                        // user; a dialog closed with no result counts as a refusal.
                        Shared.ResetHost();
                        var dialog = new UserDialog(false, "");
                        dialog.ShowDialog();
                        if (dialog.DialogResult != null && (dialog.DialogResult.Value && dialog.User.IsHost))
                        {
                            Shared.ResetDBKeys();
                            App.Alert("ValbeVan successfully reset the keys,\nclick OK to restart");
                            App.Restart();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged, not shown to the user.
                App.Log(ex.Message);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, 5 s after the first click, and ends the click window.
        /// </summary>
        private void TimerCallback(object state)
        {
            _clickCount = 0;
            timer.Dispose();
        }

        private async void GetConnection(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The button text serves as a busy indicator while the lookup runs.
                btnGetConnection.Content = "Loading...";

                var businessId = App.Config?.BusinessId;
                if (string.IsNullOrEmpty(businessId))
                {
                    var dialog = new BusinessIdDialog();
                    dialog.ShowDialog();
                    if (dialog.DialogResult != true)
                    {
                        // Restored here because the return skips the reset at the end of the
                        // method.
                        btnGetConnection.Content = "Cloud";
                        return;
                    }
                    businessId = dialog.BusinessId;
                }

                var connections = await Shared.GetConnectionsFromCloud(businessId);
                // A missing result and an empty store string are both reported as no connection
                // found.
                if (connections == null || string.IsNullOrEmpty(connections.StoreString)) 
                    throw new InvalidOperationException("No connection found for this business");
                
                // This only fills the fields; the user must still press Submit for
                // ConnectionString to be set.
                LoadConnection(connections.StoreString);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

            // Runs after success and after a caught failure alike.
            btnGetConnection.Content = "Cloud";
        }
    }
}
