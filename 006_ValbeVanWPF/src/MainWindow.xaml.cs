/*
 * Startup shell of the point-of-sale program, with state shared through static App properties. The
 * constructor fixes the culture, clears the App-wide record ids, and prepares the event log source
 * and local folders. The Loaded handler then runs the startup in a fixed order: settings file,
 * database connection, data service, version check, configuration, business and outlet, licence,
 * periodic tasks, machine identity and store, and finally the login dialog. Later steps read App
 * values set by earlier ones. The helpers report a failure by throwing InvalidOperationException
 * with a message for the user. The Loaded handler's catch shows that message and shuts down.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ValbeVan.Common.Desktop;
using ValbeVan.Common.Desktop.Exceptions;
using ValbeVan.Common.Desktop.Storage;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Controls;
using LoginDialog = ValbeVan.WPF.Dialogs.LoginDialog;
using Clipboard = System.Windows.Clipboard;
using KeyNotFoundException = System.Collections.Generic.KeyNotFoundException;
using MessageBox = System.Windows.MessageBox;

namespace ValbeVan.WPF
{
    public partial class MainWindow : ModernWindow
    {
        public MainWindow()
        {
            try
            {
                InitializeComponent();

                // Makes the invariant culture the default for threads that have no culture set
                // explicitly. Number and date formatting then does not follow the machine's
                // regional settings.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;

                App.CheckSettings();

                // Most ids use 0 to mean that no record is selected. RequestStoreId and
                // PriceProfileId use -1 for that. Each start therefore begins with no brand,
                // payroll, lay-away, transaction, invoice, order or appointment in progress.
                App.BrandId = 0;
                App.PayrollId = 0;
                App.RequestStoreId = -1;
                App.LayAwayId = 0;
                App.TransactionId = 0;
                App.InvoiceId = 0;
                App.OrderId = 0;
                App.PriceProfileId = -1;
                App.AppointmentId = 0;
                App.BackToAppointment = false; // flags for order and appointment form being called from appointment form

                // A stored default of None is replaced with Receipt. Any other stored print size
                // is kept.
                if (App.DefaultPrintSize == (int)PrintSize.None) App.DefaultPrintSize = (int)PrintSize.Receipt; //default to 80mm

                // A blank entry is written before the start message, so each run begins on a fresh
                // line of the log.
                App.Log(string.Empty);
                App.Log("application started");
            }
            catch (Exception ex)
            {
                {
                    // If any setup step above throws, the app's folder under the local application
                    // data directory is deleted. The manual cleanup steps and the shutdown appear
                    // only when that deletion itself throws. After a successful deletion the
                    // constructor continues without any message.
                    try
                    {
                        Shared.DeleteDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Clearwox_Systems");
                    }
                    catch
                    {
                        MessageBox.Show("ValbeVan failed to initialize because " + ex.Message + ", to resolve this issue please follow the steps below;\n\n1. Press Windows Key + R on the keyboard\n2. TypeId appdata in the space provided and click OK\n3. Open the folder named: local\n4. Delete the folder named Talvolor_Systems\n5. Try and open ValbeVan again.",
                            "ValbeVan", MessageBoxButton.OK, MessageBoxImage.Hand);
                        Application.Current.Shutdown();
                    }
                }
            }

            try
            {
                // The event log source is created on first run and the program restarts
                // afterwards. Creating a source normally needs administrator rights, so a failure
                // here only shows a warning and startup goes on.
                if (!Shared.EventLogs.SourceExists())
                {
                    Shared.EventLogs.CreateSource();
                    App.Alert("ValbeVan needs to restart to complete setup");
                    App.Restart();
                }
            }
            catch (Exception ex)
            {
                App.Alert("WARNING: Failed to create event log entries, " + ex.Message);
            }

            // Both folders must exist before the Loaded handler runs. GuestIdFolder is written
            // into the configuration there when no upload path is set.
            if (!Directory.Exists(App.LogFolder)) Directory.CreateDirectory(App.LogFolder);
            if (!Directory.Exists(App.GuestIdFolder)) Directory.CreateDirectory(App.GuestIdFolder);

        }

        /// <summary>
        /// This handler is async void. Every exception it catches ends with an alert and a
        /// shutdown, including the user messages that the helpers below throw. The order of the
        /// steps matters because each step fills App state that later steps read.
        /// </summary>
        private async void xWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // This greeting is shown before any settings or database access. Once the
                // configuration is loaded it is replaced by the company name.
                Shared.DisplayOnPole("Hello there!", "Welcome to ValbeVan.", App.PoleDisplayPort);

                // The settings file must be loaded before CheckConnection, which reads
                // App.AppSettings.Connections. ReceiptPrinter gets a default so that later code
                // can read it without a null check.
                App.AppSettings = Shared.SettingsFile.Get();
                if (App.AppSettings.ReceiptPrinter == null) App.AppSettings.ReceiptPrinter = new PrintSettings();
                // check the database connection at startup 
                // or if Ctrl is pressed at start-up
                CheckConnection();

                // The data service is created only after CheckConnection has set and tested the
                // active connection string.
                App.DataService = new DataService();

                // The date from Shared.Now, not the local clock, drives the version, task and
                // licence checks below. CheckDateTime receives both values.
                var date = Shared.Now;
                Shared.CheckDateTime(DateTime.Now, date);

                // This task is started without being awaited. The method runs until its first
                // await, and then the handler carries on with loading the configuration.
                CheckSoftwareVersion(date).ConfigureAwait(false);

                try
                {
                    // get + assign configuration
                    App.Config = App.DataService.Misc.GetConfig();
                    Shared.DisplayOnPole("Welcome to", App.Config.CompanyName, App.PoleDisplayPort);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("A configuration error has occurred\n" + ex.Message + "\n\nPlease contact system administrator for setup.");
                }

                // At first start the guests' ID files (check-in, guest details) get their folder.
                if (string.IsNullOrEmpty(App.Config.GuestIdUploadPath))
                {
                    Shared.UpdateConfigSetting("GuestIdUploadPath", App.GuestIdFolder);
                    // The configuration is read again after the update, so App.Config holds the
                    // newly stored path.
                    App.Config = Shared.GetConfig();
                }

                // The daily task runs whenever the stored day differs from today, in either
                // direction. The monthly task runs when it has never run, or when its last run is
                // earlier than one month before today. For example, a last run 40 days ago means
                // it runs, while a last run 20 days ago means it is skipped.
                var runDailyTask = App.Config.DailyTaskLastDate.Date != date.Date;
                var runMonthlyTask = App.Config.MonthlyTaskLastDate.HasValue
                    ? App.Config.MonthlyTaskLastDate.Value.Date < date.Date.AddMonths(-1)
                    : true;

                // setup business
                await SetBusinessOutlet(runDailyTask);


                // run all validation
                SolidRock(date);

                Shared.ResetHost();
                Shared.ClearTemp();

                UserLink.DisplayName = string.Format("ValbeVan {0} | {1}", App.Version, App.Config.CompanyName);

                // In price-checker mode the program goes straight to self-service. That skips the
                // periodic tasks, machine identity, store check and login. Logout clears this
                // flag.
                if (App.PriceChecker)
                {
                    GoToSelfService();
                    return;
                }

                if (runMonthlyTask)
                {
                    RunMonthlyTasks(date);
                }

                // The daily tasks and the start-up tasks exclude each other, so a run that does
                // the daily work skips the start-up set.
                if (runDailyTask)
                {
                    RunDailyTasks(date);
                }
                else
                {
                    RunStartUpTasks();
                }

                ResolveCostForStocksWithEmptyCost();

                // set up pos system
                GetCurrentSystem();

                App.PriceProfileIsActive = Shared.PriceProfileIsActive(Roles.CustomerPriceProfile);

                // A failure writing the connections file is ignored. The products file write has
                // no such guard, so its failure ends startup through the outer catch.
                try
                {
                    Shared.WriteConnectionsToFile();
                }
                catch { }
                Shared.WriteProductsToFile();

                // The store must be settled before login because the link texts read
                // App.AppSettings.Store.Name.
                CheckStore();

                var lDialog = new LoginDialog { ShowInTaskbar = true };
                lDialog.ShowDialog();

                // Cancelling the login closes the program. On success the menu is rebuilt for the
                // chosen mode.
                if (lDialog.DialogResult.Value)
                {
                    this.MenuLinkGroups = new LinkGroupCollection();

                    if (lDialog.Mode == LoginDialog.LoginMode.Default)
                    {
                        // Only the default mode stores the user who logged in. Table-manager mode
                        // creates its own user, and the dispensary and price-checker modes leave
                        // App.CurrentUser unchanged.
                        App.CurrentUser = lDialog.User;

                        var welcome = new LinkGroup { DisplayName = "Welcome, " + lDialog.User.Staff.FullName + "!" };
                        
                        welcome.Links.Add(new Link
                        {
                            DisplayName = "You are on " + App.CurrentPOS.Description + " at " + App.CurrentOutlet.Description + " selling from " + App.AppSettings.Store.Name,
                            Source = new Uri("/Home.xaml", UriKind.Relative)
                        });
                        
                        MenuLinkGroups.Add(welcome);
                        
                        ContentSource = new Uri("/Home.xaml", UriKind.Relative);
                        
                    }
                    else if (lDialog.Mode == LoginDialog.LoginMode.Dispensary)
                    {
                        GoToDispensary();
                    }
                    else if (lDialog.Mode == LoginDialog.LoginMode.PriceChecker)
                    {
                        GoToSelfService();
                    }
                    else if (lDialog.Mode == LoginDialog.LoginMode.TableManager)
                    {
                        GoToTableManager();
                    }
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Makes sure App.Config has a business id and App.CurrentOutlet is set. Cancelling either
        /// dialog throws, which stops startup.
        /// </summary>
        private static async Task SetBusinessOutlet(bool runDailyTask)
        {
            var resetOutlet = false;

            if (App.Config.BusinessId == null)
            {
                var bDialog = new BusinessIdDialog { ShowInTaskbar = true };
                bDialog.ShowDialog();

                // A newly entered business id sets resetOutlet. The outlet must then be chosen
                // again even if the stored outlet id still exists.
                if (bDialog.DialogResult.GetValueOrDefault())
                {
                    App.Config = Shared.UpdateBusinessIdGetConfig(bDialog.BusinessId);
                    resetOutlet = true;
                }
                else
                {
                    throw new InvalidOperationException("Please setup your business first!");
                }
            }

            try
            {
                // The outlet list is fetched from the cloud on a daily run, or when none are
                // stored locally. A failure only alerts the user, and the local list is used.
                if (runDailyTask || Shared.GetOutletCount() == 0)
                {
                    await Shared.SyncOutlets();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Could not fetch outlet list from the cloud because " + ex.Message + ",\nclick OK to continue");
            }

            // The outlet dialog opens when no outlet id is stored, when the stored id is not in
            // the local list, or when the business was just set. It preselects the first outlet.
            if (App.Config.OutletId == 0 || !Shared.OutletExists(App.Config.OutletId) || resetOutlet)
            {
                var oDialog = new OutletSetupDialog
                {
                    cmbOutlets = { ItemsSource = Shared.GetOutlets(), SelectedIndex = 0 },
                    ShowInTaskbar = true
                };
                
                oDialog.ShowDialog();

                if (oDialog.DialogResult.GetValueOrDefault())
                {
                    App.Config = Shared.UpdateOutletGetConfig(oDialog.Outlet.OutletId);
                    App.CurrentOutlet = oDialog.Outlet;
                }
                else
                {
                    throw new InvalidOperationException("Please setup your outlet first!");
                }
            }
            else
            {
                App.CurrentOutlet = Shared.GetOutlet(App.Config.OutletId);
            }
        }

        private static void ResolveCostForStocksWithEmptyCost()
        {
            // A limit of zero or less turns the automatic cost fix off. The call is not awaited.
            if (App.Config.AutoMarginResolveLimit > 0)
                Shared.FixStocksMarginCostAsync(App.Config.AutoMarginResolveLimit);
        }

        private void GoToTableManager()
        {
            // The role string is the numeric value of Roles.RestaurantManager, and the user has no
            // staff record. The link text also assumes that CurrentPOS, CurrentOutlet and the
            // store are already set.
            App.CurrentUser = new User { RoleString = string.Format("{0}", (int)Roles.RestaurantManager) };

            MenuLinkGroups.Add(new LinkGroup
            {
                DisplayName = "Table Management Mode",
                Links =
                {
                    new Link
                    {
                        DisplayName = "You are on " + App.CurrentPOS.Description + " at " + App.CurrentOutlet.Description + " selling from " + App.AppSettings.Store.Name,
                        Source = new Uri("/Sales/Sales/Tables.xaml", UriKind.Relative)
                    }
                }
            });
            ContentSource = new Uri("/Sales/Sales/Tables.xaml", UriKind.Relative);
        }

        private void GoToDispensary()
        {
            // In this mode nobody is signed in, so the logout link is relabelled Login.
            LogoutLink.DisplayName = "Login";

            MenuLinkGroups.Add(new LinkGroup
            {
                DisplayName = "Dispensary Mode",
                Links =
                {
                    new Link
                    {
                        DisplayName = "Now tracking dispensary of products",
                        Source = new Uri("/Dispensary.xaml", UriKind.Relative)
                    }
                }
            });
            ContentSource = new Uri("/Dispensary.xaml", UriKind.Relative);
        }

        private static void CheckStore()
        {
            // This runs only when no store is saved or the saved store no longer exists. With
            // exactly one store it is picked automatically. With zero or several stores the dialog
            // opens, and cancelling it throws. The settings file is saved only after a store has
            // been chosen.
            if (App.AppSettings.Store == null || !Shared.StoreExists(App.AppSettings.Store.Id))
            {
                var stores = Shared.GetStores(true);

                if (stores.Count() == 1)
                {
                    App.AppSettings.Store = new SalesStore(stores.First().StoreId, stores.First().Name);
                }
                else
                {
                    var sDialog = new StoreSetupDialog(false)
                    {
                        cmbStores = {ItemsSource = Shared.GetStores(true), SelectedIndex = 0},
                        ShowInTaskbar = true
                    };
                    sDialog.ShowDialog();

                    if (sDialog.DialogResult.GetValueOrDefault())
                    {
                        App.AppSettings.Store = new SalesStore(sDialog.Store.StoreId, sDialog.Store.Name);
                    }
                    else
                    {
                        throw new InvalidOperationException("Please setup your store first!");
                    }
                }

                // finally if the store has been correctly retrieved
                // let's save it
                Shared.SettingsFile.Save(App.AppSettings);
            }
        }

        private static void GetCurrentSystem()
        {
            try
            {
                // KeyNotFoundException means this machine has no saved identity, so the
                // registration dialog opens. Exceptions thrown inside that catch are not caught by
                // the general catch below, which wraps only other failures in the connection
                // message.
                App.CurrentPOS = Shared.HardwareProfile.GetSystem();
            }
            catch (KeyNotFoundException)
            {
                var posDialog = new PointOfSaleDialog { ShowInTaskbar = true };
                posDialog.ShowDialog();

                if (posDialog.DialogResult.Value)
                {
                    Shared.HardwareProfile.SaveSystem(posDialog.Model);
                    App.Alert("ValbeVan needs to restart to complete setup");
                    App.Restart();
                }
                else
                {
                    throw new InvalidOperationException("ValbeVan cannot continue because system identity registration was cancelled");
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("System identity could not be retrieved" + Environment.NewLine + "Please make sure this system is connected. " + ex.Message);
            }
        }

        /// <summary>
        /// Validates the licence against the given date. Tampered dates show both dates and shut
        /// down. A valid licence is stored, with a warning when 15 or fewer days remain, so 15
        /// warns and 16 does not. Otherwise the user is offered key entry. The throws inside the
        /// inner try, including the one after declining, land in the inner catch and prompt again
        /// with Yes/No. The outer catch then wraps everything in a general message.
        /// </summary>
        private static void SolidRock(DateTime currentDate)
        {
            try
            {
                var lo = new Shared.Licensing(currentDate);

                try
                {
                    lo.Validate();

                    if (lo.Consent.DateManipulated)
                    {
                        App.Alert("System could not validate your license.\n" + string.Format("{0:yyMMddHHmmss} - {1:yyMMddHHmmss}", lo.Consent.Details.CurrentDate, lo.Consent.Details.LastDate));
                        Application.Current.Shutdown();
                    }
                    else if (lo.Consent.IsValid)
                    {
                        App.Licence = lo.Consent.Details;

                        if (App.Licence.DaysLeft < 16)
                        {
                            App.Alert(string.Format("Your current license will expire in {0} days,\n", App.Licence.DaysLeft)
                                      + string.Format("Effectively on {0:dddd dd MMMM yyy} at {1:hh:mm tt},\n", App.Licence.Expiry, App.Licence.Expiry)
                                      + "please obtain a new license with the code below:\n\n"
                                      + App.Licence.SPhrase);
                        }
                    }
                    else
                    {
                        // Both No and Cancel lead to the throw below.
                        if (App.Alert("System cannot find a valid license, please use the license code below to obtain a new license key from the ValbeVan team;\n\nLicense code: " + lo.Consent.Serial + "\n\nIf you already have a license key and wish to download it now, click the Yes button.",
                            "Validate ValbeVan", MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes)
                        {
                            SetLicenseKey(lo);
                        }

                        else

                        {
                            throw new InvalidOperationException("You will need a valid license to run ValbeVan");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (App.Alert("Could not find a valid license for system to run:\n\n" + ex.Message + ", you might need to get a new license key with the code below\n\nLicense code: " + lo.Consent.Serial + "\n\nIf you already have a license key and wish to download it now, click the Yes button.",
                        "Validate ValbeVan", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        SetLicenseKey(lo);
                    }
                    else
                    {
                        throw new InvalidOperationException("You will need a valid license to run ValbeVan");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Something went wrong when trying to validate ValbeVan\n" + ex.Message + "\n\nPlease try again or contact ValbeVan support.");
            }
        }

        private static async Task TryDownloadLicense(DateTime currentDate)
        {
            try
            {
                // A fresh Licensing object is built for the download. Any failure is ignored and
                // App.Licence keeps its current value.
                App.Licence = await Shared.DownloadAndSaveLicense(App.Config.OutletId, new Shared.Licensing(currentDate));
            }
            catch { }
        }

        // Task sets a license key
        private static void SetLicenseKey(Shared.Licensing lo)
        {
            try
            {
                // The licence code is copied so that the user can paste it elsewhere. Clipboard
                // access can fail when another process holds the clipboard, so errors are ignored.
                Clipboard.SetText(lo.Consent.Serial);
            }
            catch (Exception) { }

            var licenseDialog = new LicenseDialog(lo) {ShowInTaskbar = true};
            licenseDialog.ShowDialog();

            // Accepting the dialog restarts the program to load the new key. Closing it throws,
            // which stops startup.
            if (licenseDialog.DialogResult.GetValueOrDefault())
            {
                App.Alert("ValbeVan needs to restart to complete setup");
                App.Restart();
            }
            else
            {
                throw new InvalidOperationException("Please validate your copy of ValbeVan");
            }
        }

        private static async Task CheckSoftwareVersion(DateTime currentDate)
        {
            App.Log("Current date: ", currentDate);
            App.Log(App.Version.ToString());

            // The blocking dialog stays open while versions are compared. Progress<string>
            // delivers the status texts on the thread that created it, so the dialog can show
            // them.
            var dialog = new BlockingProgressDialog();
            await dialog.ExecuteAsync(async () =>
            {
                var progress = new Progress<string>(dialog.UpdateStatus);
                await Shared.CompareVersionsAsync(App.Version.ToString(), progress);
            },
            "Checking database version...", false);

            var status = Shared.GetVersionStatus(App.Version.ToString());

            App.Log("Version check", status);

            // Expiry is checked before Grace. A date past Expiry stops the program. A date past
            // only Grace gives a warning with the days left until Expiry.
            if (currentDate > status.Expiry)
            {
                throw new InvalidOperationException("Your version of ValbeVan is out of date, kindly refer to the link below for information on how to update ValbeVan with the latest version" + "\n\nhttp://go.example/supdate or \nhttp://help.example/knowledge-base/updating-valbevan,\n\nor contact the administrator.");
            }

            if (currentDate > status.Grace)
            {
                App.Alert("Your version of ValbeVan is running out of date and will expire " + string.Format("in {0} days, kindly refer to the ", status.GetDaysTillExpiry(currentDate))
                          + "link below for information on how to update ValbeVan with the latest version\n\nhttp://go.example/supdate or \nhttp://help.example/knowledge-base/updating-valbevan.\n\n"
                          + string.Format("Please update your version of ValbeVan before {0:dddd dd MMMM yyy} ", status.Expiry) + "to avoid disruption of service or contact the administrator.");
            }
        }

        private static void CheckConnection()
        {
            // The connection dialog opens when either Ctrl key is held or no connection is saved.
            // Only the left Ctrl key is passed to the dialog.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl) ||
                !App.AppSettings.Connections.Any())
            {
                var cDialog = new ConnectionDialog(Shared.Connection, System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl)) { ShowInTaskbar = true };
                cDialog.ShowDialog();

                if (cDialog.DialogResult.Value)
                {
                    // An existing saved connection gets the new string. Otherwise a new connection
                    // is added. Cancelling the dialog throws.
                    if (App.AppSettings.Connections.Any())
                        App.AppSettings.Connection.ConnectionString = cDialog.ConnectionString;
                    else
                        App.AppSettings.Connections.Add(new Connection(cDialog.ConnectionString));

                    Shared.SettingsFile.Save(App.AppSettings);
                }
                else throw new InvalidOperationException("ValbeVan cannot continue because connection to the database server failed");
            }

            // now try to connect and check the result
            Shared.ChangeConnection(App.AppSettings.Connection.ConnectionString);

            if (!Shared.ConnectionOk(Shared.Connection))
            {
                var connectionBuilder = Shared.GetConnectionBuilder();
                throw new ConnectionException(connectionBuilder.InitialCatalog, connectionBuilder.DataSource);
            }
        }
    
        private void GoToSelfService()
        {
            // The empty group and link names keep the menu bar blank in self-service mode.
            LogoutLink.DisplayName = "Login";

            MenuLinkGroups.Add(new LinkGroup
            {
                DisplayName = "",
                Links =
                {
                    new Link
                    {
                        DisplayName = "",
                        Source = new Uri("/SelfService.xaml", UriKind.Relative)
                    }
                }
            });
            ContentSource = new Uri("/SelfService.xaml", UriKind.Relative);
        }

        private void xWindow_UnLoaded(object sender, RoutedEventArgs e)
        {
            App.Log("Application exited");
            
            try
            {
                // Failures are only shown to the user. The shutdown below runs in either case.
                Shared.UpdateUniversalIds();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

            Application.Current.Shutdown();
        }

        private static void RunMonthlyTasks(DateTime currentDate)
        {
        }

        private static void RunDailyTasks(DateTime currentDate)
        {
            // Both jobs run on thread-pool threads and are not awaited. The boolean arguments are
            // positional options of Shared.RunTask, with App.Config.AutoCapitalize passed at one
            // of them. TryDownloadLicense is also not awaited.
            Task.Run(() => Shared.RunTask(App.Config, TaskFrequency.Daily, true, true, false, false, true, true, App.Config.AutoCapitalize, false, true, true, true, false, false, false));
            Task.Run(() => Shared.Amortize());
            TryDownloadLicense(currentDate);
        }

        private static void RunStartUpTasks()
        {
            // The start-up set runs with a different combination of the same positional options
            // and is not awaited.
            Task.Run(() => Shared.RunTask(App.Config, TaskFrequency.Startup, false, false, true, true, false, false, false, false, true, false, false, false, false, true));
        }
    }
}
