/*
 * Runs the main screen shown after login. It holds a role-based top menu, a content panel (iFrame)
 * that shows one page at a time, and a backup-status button refreshed every five minutes. On load
 * it picks a starting sales page and checks backup health. If backups are overdue it may strip the
 * user's roles, and it then builds the menu from the roles that remain before showing pending
 * notifications and infraction alerts in turn. Each menu item either opens a modal dialog through
 * its handler or carries a Uid naming a page type, which click handlers create by reflection and
 * place in iFrame after clearing it. Most handlers read and write shared state on App (current
 * user, config, settings, selected ids) and report failures through App.Alert instead of
 * rethrowing.
 */
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Accounting.Accounts;
using ValbeVan.WPF.Admin.DataMigration;
using ValbeVan.WPF.Admin.Products;
using ValbeVan.WPF.Admin.Stocks;
using ValbeVan.WPF.Dialogs;
using ValbeVan.WPF.Sales;
using ValbeVan.WPF.Sales.Sales;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF
{
    using PriceProfileDialog = ValbeVan.WPF.Dialogs.PriceProfileDialog;
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : UserControl
    {
        /// <summary>
        /// Created in UserControl_Loaded and stopped in this_unloaded. Each tick reloads the stored
        /// configuration and repaints the backup button, so changes to backup state appear without
        /// reopening the screen.
        /// </summary>
        private DispatcherTimer _timer;

        public Home()
        {
            InitializeComponent();
            // Replaces App.CurrentUser with a fresh copy loaded by its username, so role changes
            // saved since login decide the start page and the menu. App.CurrentUser must already
            // be set when Home is constructed, because its Username is read here.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The start page depends on role. CanSell puts pre-sales in the panel. If the user
                // also has CanSellPOS or CanSellRetail, the next block clears that page and puts
                // Index in its place, so the retail page wins when both apply. A user with none of
                // these roles sees an empty panel until a menu item is clicked.
                if (App.CurrentUser.HasRole(Roles.CanSell))
                {
                    // The page height is copied from this control's ActualHeight. this_SizeChanged
                    // keeps it in step when the window is resized later.
                    var sales = new PreSales { Height = ActualHeight };
                    iFrame.Children.Clear();
                    iFrame.Children.Add(sales);
                }

                if (App.CurrentUser.HasRole(Roles.CanSellPOS) || App.CurrentUser.HasRole(Roles.CanSellRetail))
                {
                    var sales = new Index { Height = ActualHeight };
                    iFrame.Children.Clear();
                    iFrame.Children.Add(sales);
                }

                // Create and start the timer for periodic backup health check
                _timer = new DispatcherTimer();
                _timer.Tick += ReloadBackupHealth;
                // TimeSpan(days, hours, minutes, seconds) with 0, 0, 5, 0 gives a tick every five
                // minutes. The first tick comes only five minutes after Start, which is why the
                // status is also checked directly on the next step.
                _timer.Interval = new TimeSpan(0, 0, 5, 0);
                _timer.Start();

                // Runs before EnforceBackup and BuildMenu so that App.Config is freshly loaded
                // when they read it. Passing false paints the button without a popup; the detailed
                // popup is kept for when the user clicks the button.
                CheckBackupHealth(false);

                // Must come before BuildMenu. EnforceBackup can cut the user's roles down, and the
                // menu is built from the roles as they stand at that moment, so the lockout shows
                // in the menu too.
                if (App.Config.EnforceBackup)
                {
                    EnforceBackup();
                }

                // Built from App.CurrentUser after any role trimming. If an earlier step throws,
                // control jumps to the catch and the menu is not built on this load.
                BuildMenu(App.CurrentUser);
                // Awaited, so the notification dialog has been closed before the infraction alerts
                // start. The two never appear at the same time.
                await ShowNotifications();
                ShowInfractionNotifications();
            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack included. Any steps after the failing one
                // are skipped.
                App.Alert(ex.ToString());
            }
        }

        private void EnforceBackup()
        {
            // A null backup date is replaced by DateTime.MinValue in App.Config itself, so "never"
            // compares as older than any real date. Example: the cloud backup was five days ago
            // and there is no external backup. External becomes MinValue, the later of the two is
            // the cloud date, and five days ago is before Now minus three days, so the lockout
            // applies.
            var max = DateTime.MinValue;
            App.Config.LastCloudBackup ??= max;
            App.Config.LastExternalBackup ??= max;
            var lastBackup = App.Config.LastExternalBackup > App.Config.LastCloudBackup ? App.Config.LastExternalBackup : App.Config.LastCloudBackup;

            // Only external and cloud backups count toward the three-day limit; the local
            // LastBackup date plays no part here.
            if (lastBackup < Shared.Now.AddDays(-3))
            {
                // The alert shows for every user. Host users only see the message and keep all
                // their roles.
                App.Alert(
                    "Its been more than 3 days since your data was backed up to an external drive or the cloud,\nAll other functions except sales has been temporarily disabled until backup is completed.");

                // Remove all access except if admin
                if (!App.CurrentUser.IsHost)
                {
                    // Non-host users keep only the CanSellPOS role when the backup is overdue.
                    // This changes the in-memory user only; the constructor reloads the user the
                    // next time a Home is created. A user in a group has the group's roles
                    // (UserRoleString): they are taken as the user's own and the group let go, so
                    // the lockout holds for that user too.
                    App.CurrentUser.RoleString = App.CurrentUser.UserRoleString;
                    App.CurrentUser.UserGroup = null;
                    // The Roles list is filtered down to entries whose RoleId equals CanSellPOS.
                    // If the user held no such entry, the result is an empty list and no role
                    // remains.
                    App.CurrentUser.Roles = App.CurrentUser.Roles.Where(x => x.RoleId == (int)Roles.CanSellPOS).ToList();
                }
            }
        }

        /// <summary>
        /// Tick handler for _timer. It passes no alert, so the periodic refresh never pops up a
        /// message.
        /// </summary>
        private void ReloadBackupHealth(object sender, EventArgs e)
        {
            CheckBackupHealth();
        }

        /// <summary>
        /// Check the health of the backup setting, also display the last backup done by user
        /// </summary>
        public void CheckBackupHealth(bool alert = false)
        {
            // Every failure is swallowed by the empty catch, from loading the config to styling
            // the button, so the button keeps whatever it showed last. App.Config is replaced on
            // each call, which also discards any MinValue dates that EnforceBackup wrote into the
            // previous copy.
            try
            {
                App.Config = Shared.GetConfig();
                string desc = "";
                switch (App.Config.BackupHealth)
                {
                    case BackupHealth.Red:
                    // default shares the Red branch, so any BackupHealth value not listed here is
                    // shown as data at risk with the danger style.
                    default:
                        btnBackupHealth.Content = "DATA AT RISK!!!";
                        btnBackupHealth.Style = App.DangerButtonStyle;
                        desc =
                            "Data At Risk\n\n" +
                            "Either backup is not running or you have not configured the\n" +
                            "system to backup to other drives, network path or the cloud.\n\n" +
                            "As long as the primary hard disk is your only backup destination,\n" +
                            "your data is still at risk.Please configure other backup location\n" +
                            "other than you primary drive.\n\n" +
                            "To update backup settings click General Setting from the top Menu\n" +
                            "and select Backup Settings under Database Backup.";
                        break;
                    case BackupHealth.Yellow:
                        btnBackupHealth.Content = "DATA WARNING";
                        btnBackupHealth.Style = App.WarningButtonStyle;
                        desc =
                            "Data Warning\n\n" +
                            "You are getting this because one or more of your backup\n" +
                            "locations is not working, please ensure that the system\n" +
                            "is backing up your data to all of your location.\n\n" +
                            "To update backup settings click General Setting from the top Menu\n" +
                            "and select Backup Settings under Database Backup.";
                        break;
                    case BackupHealth.Green:
                        btnBackupHealth.Content = "DATA IS SAFE";
                        btnBackupHealth.Style = App.SuccessButtonStyle;
                        desc =
                            "Data is Safe\n\n" +
                            "Backup is running and is being replicated to all\n" +
                            "other backup locations.";
                        break;
                }

                // The comparison of nullable dates is false whenever either side is null. The
                // cloud line shows only when the cloud backup is newer than the local one.
                // Otherwise the external line shows whenever it has a value, even an older one,
                // and the local line shows only when neither applies. Example: local yesterday,
                // cloud a week ago, external null: the cloud test fails, external is null, so the
                // local line is shown.
                if (App.Config.LastCloudBackup > App.Config.LastBackup)
                    txLastBackup.Text = "Cloud Backup: " + Shared.TimeAgo(App.Config.LastCloudBackup.Value);
                else if (App.Config.LastExternalBackup != null)
                    txLastBackup.Text = "External Backup: " + Shared.TimeAgo(App.Config.LastExternalBackup.Value);
                else if (App.Config.LastBackup != null)
                    txLastBackup.Text = "Local Backup: " + Shared.TimeAgo(App.Config.LastBackup.Value);
                else
                    txLastBackup.Text = "Backup: NEVER!";

                // With alert true, the popup follows the status text with all three dates listed
                // separately. Each appears as TimeAgo text, or NEVER when it is null.
                if (alert)
                    App.Alert(desc + "\n\nLocal Backup: " + (App.Config.LastBackup != null ? Shared.TimeAgo(App.Config.LastBackup.Value) : "NEVER") +
                              "\nExternal Backup: " + (App.Config.LastExternalBackup != null
                                  ? Shared.TimeAgo(App.Config.LastExternalBackup.Value)
                                  : "NEVER") + "\nCloud Backup: " + (App.Config.LastCloudBackup != null
                                  ? Shared.TimeAgo(App.Config.LastCloudBackup.Value)
                                  : "NEVER"));
            }
            catch
            {
                // ignored
            }
        }

        private void ViewBackupHealth(object sender, RoutedEventArgs e)
        {
            // Click handler of the status button. It does the same refresh as the timer and adds
            // the detailed popup.
            CheckBackupHealth(true);
        }

        /// <summary>
        /// Show and notification items that are expired or expiring
        /// </summary>
        public async Task ShowNotifications()
        {
            try
            {
                // One timestamp is taken up front. It serves both as the reference date for the
                // expiry query and as the recorded DailyNotificationDate, so the two agree
                // exactly.
                var cdate = Shared.Now;
                // Each query runs on a thread-pool thread and is awaited before the next one
                // starts. They run one after another rather than in parallel, and the UI thread
                // stays free while each runs.
                var expiringItems = await Task.Run(() => Misc.GetExpiringProducts(cdate, App.Config.NotifyMonthsToExpiry));
                var reorderItems = await Task.Run(() => Misc.GetReorderItemsCount());
                var paymentSchedules = await Task.Run(() => Misc.GetOverduePaymentsCount());
                var pendingRefunds = await Task.Run(() => Misc.GetPendingRefundsCount());
                var pendingTransfers = await Task.Run(() => Misc.GetPendingTransfersCount());
                var appointments = await Task.Run(() => Misc.GetAppointmentsCount());
                var fraudtranxs = await Task.Run(() => Misc.GetFraudTransactionsCount());
                var newprices = await Task.Run(() => Misc.GetNewPriceCount());
                var refills = await Task.Run(() => Misc.GetRefillCount());

                // The dialog opens if expiring items exist, any count is positive, or the
                // pendingRefunds entries sum to more than zero. pendingRefunds is a collection
                // whose Values are added up rather than a single count.
                if (expiringItems.HasItems || reorderItems > 0 || paymentSchedules > 0 || pendingTransfers > 0 || pendingRefunds.Sum(x => x.Value) > 0 || appointments > 0 || fraudtranxs > 0 || newprices > 0)
                {
                    // Every fetched result, refills included, is handed to the dialog. The dialog
                    // is modal, so the method waits here until the user closes it.
                    var dlg = new NotificationDialog(expiringItems, reorderItems, paymentSchedules, pendingRefunds, pendingTransfers, appointments, fraudtranxs, newprices, refills);
                    dlg.ShowDialog();

                    // Recorded only after the dialog has actually been shown. When there is
                    // nothing to report, the stored date stays as it was.
                    App.DailyNotificationDate = cdate;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown. A failure in any one query stops the
                // remaining queries and the dialog.
                App.Alert("Could not display notification because " + ex.Message);
            }
        }

        /// <summary>
        /// Show infraction notifications for the current user
        /// </summary>
        public void ShowInfractionNotifications()
        {
            try
            {
                // Infractions are fetched for the current user's id only, so each user sees just
                // their own pending items on login.
                var infractions = Shared.GetPendingInfractions(App.CurrentUser.UserId);

                if (infractions.Any())
                {
                    foreach (var infraction in infractions)
                    {
                        // Monetary infractions show the value with two decimals as a cash
                        // deduction; any other type shows it with no decimals as a point
                        // deduction. The alert blocks until it is dismissed, and only then is the
                        // infraction passed on.
                        App.Alert($"ATTENTION {infraction.Staff.ToUpper()}!!!\n\nAn inquiry has been logged against you by {infraction.User} that will cause a {(infraction.Type == InfractionType.Monetary ? $"cash deduction of {infraction.Value:N2}" : $"point deduction {infraction.Value:N0}") }. Kindly review the details below:\n\n{infraction.Description}\n\nClick OK below to confirm and accept this inquiry.");
                        // Each infraction is handed to UpdateInfractionNotified right after its
                        // own alert. If an exception stops the loop, the infractions after it have
                        // not been passed and are still pending on the next load.
                        new Staffs().UpdateInfractionNotified(infraction);
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Could not display infraction notification because " + ex.Message);
            }
        }

        /// <summary>
        /// Handle the control when the page size changes
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Pages are always added alone after Clear, so the first child is the page on screen.
            // The cast requires that child to be a UserControl. With an empty panel nothing
            // happens.
            if (iFrame.Children.Count > 0) ((UserControl)iFrame.Children[0]).Height = ActualHeight;
        }

        /// <summary>
        /// Build the main menu
        /// </summary>
        public void BuildMenu(User user)
        {
            // Clearing first lets the method be called again to rebuild the menu, for example
            // after roles change, without duplicating items.
            Menu.Items.Clear();

            // The Home item's Uid is a page type name that MenuItem_Click places under its
            // namespace prefix: Dashboard for users who can switch profile, Index for everyone
            // else. Because the menu was just cleared, this item is at index 0, which the next
            // line relies on.
            Menu.Items.Add(new MenuItem
            {
                Cursor = Cursors.Hand,
                Header = "Home",
                Uid = user.HasRole(Roles.CanSwitchProfile) ? "Dashboard" : "Index"
            });

            ((MenuItem)Menu.Items[0]).Click += MenuItem_Click;

            // Top-level menus come from MenuProvider for this user, licence and App.Config.Streak,
            // ordered by Index, and each group inside them is ordered the same way. Sales and
            // Document groups are laid out by hand below. Support groups are skipped, and a fixed
            // Support menu is added at the end. Every other group becomes a submenu with one item
            // per role.
            foreach (var parent in MenuProvider.GetMenu(user, App.Licence, App.Config.Streak).OrderBy(x => x.Index))
            {
                var menuItem = new MenuItem { Cursor = Cursors.Hand, Header = parent.Description, Height = 28 };
                foreach (var child in parent.Groups.OrderBy(x => x.Index))
                {
                    // The Sales group renames its parent menu to Point of Sales. Its items are
                    // chosen from roles and config flags, not from child.Items.
                    if (child.Id == RoleGroups.Sales)
                    {
                        menuItem.Header = "Point of Sales";

                        // The Retail submenu appears if the user holds any of the four selling
                        // roles. Each entry inside it then checks its own role, so the submenu
                        // always has at least one entry.
                        if (user.HasRole(Roles.CanSellPOS) || user.HasRole(Roles.CanSellRetail) || user.HasRole(Roles.CanSell) || user.HasRole(Roles.CanSellProforma))
                        {
                            var subMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Retail" };

                            if (user.HasRole(Roles.CanSellPOS) || user.HasRole(Roles.CanSellRetail))
                            {
                                // Opens the same Index page used as the retail start page, through
                                // Sales_Click, which shows full exception text on failure.
                                var subMenuItem = new MenuItem
                                    { Cursor = Cursors.Hand, Header = "Sales", Uid = "Sales.Sales.Index" };
                                subMenuItem.Click += Sales_Click;
                                subMenu.Items.Add(subMenuItem);
                            }

                            if (user.HasRole(Roles.CanSell))
                            {
                                var subMenuItem = new MenuItem
                                    { Cursor = Cursors.Hand, Header = "Pre-sales / Order", Uid = "Sales.Sales.PreSales" };
                                subMenuItem.Click += Sales_Click;
                                subMenu.Items.Add(subMenuItem);
                            }

                            if (user.HasRole(Roles.CanSellProforma))
                            {
                                // The ToolTip does two jobs: it is what the user sees on hover,
                                // and it is the enum name that Proforma_Click parses into
                                // App.ProformaSource before opening the page.
                                var subMenuItem = new MenuItem
                                {
                                    Cursor = Cursors.Hand,
                                    Header = "Generate Proforma",
                                    Uid = "Sales.Sales.Proforma",
                                    ToolTip = ProformaSource.Retail.ToString()
                                };
                                subMenuItem.Click += Proforma_Click;
                                subMenu.Items.Add(subMenuItem);
                            }

                            menuItem.Items.Add(subMenu);
                        }

                        // Wholesale needs both the EnableWholeSale config flag and the
                        // CanSellWholesale role. Its proforma entry also needs CanSellProforma.
                        if (App.Config.EnableWholeSale && user.HasRole(Roles.CanSellWholesale))
                        {
                            var subMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Wholesale" };
                            var subMenuItem = new MenuItem
                                { Cursor = Cursors.Hand, Header = "Wholesales", Uid = "Sales.Sales.Wholesale" };
                            subMenuItem.Click += Sales_Click;
                            subMenu.Items.Add(subMenuItem);

                            if (user.HasRole(Roles.CanSellProforma))
                            {
                                var proformaMenuItem = new MenuItem
                                {
                                    Cursor = Cursors.Hand,
                                    Header = "Generate Proforma",
                                    Uid = "Sales.Sales.Proforma",
                                    ToolTip = ProformaSource.Wholesale.GetName()
                                };
                                proformaMenuItem.Click += Proforma_Click;
                                subMenu.Items.Add(proformaMenuItem);
                            }

                            menuItem.Items.Add(subMenu);
                        }

                        // Hospitality appears when at least one of its two entries will be added.
                        // Each entry then repeats its own condition, so the submenu never ends up
                        // empty.
                        if ((App.Licence.Options.HotelManagement && user.HasRole(Roles.HotelManagement)) ||
                            (App.Config.EnableTableWaiting && user.HasRole(Roles.SalesTableWaiting)))
                        {
                            var subMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Hospitality" };

                            if (App.Licence.Options.HotelManagement && user.HasRole(Roles.HotelManagement))
                            {
                                var subMenuItem = new MenuItem
                                {
                                    Cursor = Cursors.Hand,
                                    Header = "Reservations",
                                    Uid = "Hotel.FrontDesk.Reservations"
                                };
                                subMenuItem.Click += Sales_Click;
                                subMenu.Items.Add(subMenuItem);
                            }

                            if (App.Config.EnableTableWaiting && user.HasRole(Roles.SalesTableWaiting))
                            {
                                var subMenuItem = new MenuItem
                                {
                                    Cursor = Cursors.Hand,
                                    Header = "Restaurant & Bar",
                                    Uid = "Sales.Sales.Tables"
                                };
                                subMenuItem.Click += Sales_Click;
                                subMenu.Items.Add(subMenuItem);
                            }

                            menuItem.Items.Add(subMenu);
                        }

                        // Medical needs the hospital or medical-history licence option plus one of
                        // two roles. The lab entry points at the retail Index page but goes
                        // through LabSales_Click, which sets App.LabMode first.
                        if (App.Licence.Options.HospitalManagement || App.Licence.Options.MedicalHistory)
                        {
                            if (user.HasRole(Roles.MedicalClinic) || user.HasRole(Roles.MedicalLaboratory))
                            {
                                var subMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Medical" };

                                if (user.HasRole(Roles.MedicalClinic))
                                {
                                    var subMenuItem = new MenuItem
                                    {
                                        Cursor = Cursors.Hand,
                                        Header = "Front Desk",
                                        Uid = "Medical.Clinic.FrontDesk"
                                    };
                                    subMenuItem.Click += Sales_Click;
                                    subMenu.Items.Add(subMenuItem);
                                }

                                if (user.HasRole(Roles.MedicalLaboratory))
                                {
                                    var subMenuItem = new MenuItem
                                    {
                                        Cursor = Cursors.Hand,
                                        Header = "Sell Lab Tests",
                                        Uid = "Sales.Sales.Index"
                                    };
                                    subMenuItem.Click += LabSales_Click;
                                    subMenu.Items.Add(subMenuItem);
                                }

                                menuItem.Items.Add(subMenu);
                            }
                        }

                        // This separator is added for every Sales group, whatever the roles,
                        // before the invoice and cashier sections.
                        menuItem.Items.Add(new Separator());

                        // Invoice management is tied to CanSellProforma. Update Packed invoice
                        // also needs MonitorPackedInvoices, and it opens a dialog rather than a
                        // page.
                        if (user.HasRole(Roles.CanSellProforma))
                        {
                            var manageInvMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Manage Invoices" };

                            var profInv = new MenuItem
                                { Cursor = Cursors.Hand, Header = "Proforma Invoices", Uid = "Reports.Inventory.Proformas" };
                            profInv.Click += Sales_Click;
                            manageInvMenu.Items.Add(profInv);

                            var recount = new MenuItem
                                { Cursor = Cursors.Hand, Header = "Check Sales - Recount", Uid = "Sales.Sales.Recount" };
                            recount.Click += Sales_Click;
                            manageInvMenu.Items.Add(recount);

                            if (App.Config.MonitorPackedInvoices)
                            {
                                var packInvoice = new MenuItem { Cursor = Cursors.Hand, Header = "Update Packed invoice" };
                                packInvoice.Click += PackInvoice;
                                manageInvMenu.Items.Add(packInvoice);
                            }

                            menuItem.Items.Add(manageInvMenu);
                            menuItem.Items.Add(new Separator());
                        }

                        // Cashier tools (deposit, refund, recall, cash evacuation) are tied to POS
                        // or retail selling. All of them open dialogs or load a sale into the
                        // sales pages rather than using a Uid.
                        if (user.HasRole(Roles.CanSellPOS) || user.HasRole(Roles.CanSellRetail))
                        {
                            var deposit = new MenuItem { Cursor = Cursors.Hand, Header = "Customer Deposit" };
                            deposit.Click += CustomerDeposit;
                            menuItem.Items.Add(deposit);

                            var refund = new MenuItem { Cursor = Cursors.Hand, Header = "Refund" };
                            var makeRefund = new MenuItem { Cursor = Cursors.Hand, Header = "Make Refund" };
                            makeRefund.Click += ProcessRefund;
                            refund.Items.Add(makeRefund);

                            var payRefund = new MenuItem { Cursor = Cursors.Hand, Header = "Confirm Payment" };
                            payRefund.Click += PayRefund;
                            refund.Items.Add(payRefund);

                            menuItem.Items.Add(refund);

                            var resale = new MenuItem { Cursor = Cursors.Hand, Header = "Recall" };

                            var recallLayaway = new MenuItem { Cursor = Cursors.Hand, Header = "Recall Layaway" };
                            recallLayaway.Click += GetLayAway;
                            resale.Items.Add(recallLayaway);

                            var recallTransaction = new MenuItem { Cursor = Cursors.Hand, Header = "Recall Receipt" };
                            recallTransaction.Click += RecallReceipt;
                            resale.Items.Add(recallTransaction);

                            // The F9 in the header refers to the same GetProforma handler that
                            // CatchFNKeys calls when F9 is released.
                            var recallPresale = new MenuItem { Cursor = Cursors.Hand, Header = "Recall Presale / Invoice - F9" };
                            recallPresale.Click += GetProforma;
                            resale.Items.Add(recallPresale);

                            var recallPresaleList = new MenuItem { Cursor = Cursors.Hand, Header = "Recall Presale Listing" };
                            recallPresaleList.Click += GetProformaList;
                            resale.Items.Add(recallPresaleList);
                            menuItem.Items.Add(resale);

                            var evacuate = new MenuItem { Cursor = Cursors.Hand, Header = "Evacuate Cash" };
                            evacuate.Click += EvacuateCash;
                            menuItem.Items.Add(evacuate);
                        }

                        menuItem.Items.Add(new Separator());
                        // Receiving stocks and viewing pending requests both need CanSendRequest.
                        // They are added after a separator that is always present.
                        if (user.HasRole(Roles.CanSendRequest))
                        {
                            var receiveItem = new MenuItem { Cursor = Cursors.Hand, Header = "Receive Stocks" };
                            receiveItem.Click += ReceiveStocks_Click;
                            menuItem.Items.Add(receiveItem);

                            var reqItem = new MenuItem { Cursor = Cursors.Hand, Header = "Pending Requests" };
                            reqItem.Click += PendingRequests_Click;
                            menuItem.Items.Add(reqItem);
                        }

                        // This entry has no role or config check, so it appears in every Sales
                        // group.
                        var itemsSoldItem = new MenuItem { Cursor = Cursors.Hand, Header = "View Items sold Today" };
                        itemsSoldItem.Click += ViewItemsSold;
                        menuItem.Items.Add(itemsSoldItem);

                        if (App.Config.TrackDelivery)
                        {
                            var deliveryItem = new MenuItem { Cursor = Cursors.Hand, Header = "Update Delivery" };
                            deliveryItem.Click += UpdateDelivery;
                            menuItem.Items.Add(deliveryItem);
                        }

                        // Change Price Profile is shown to any of the three selling roles, after
                        // its own separator.
                        if (user.HasRole(Roles.CanSellRetail) || user.HasRole(Roles.CanSellPOS) || user.HasRole(Roles.CanSell))
                        {
                            menuItem.Items.Add(new Separator());
                            var profileItem = new MenuItem { Cursor = Cursors.Hand, Header = "Change Price Profile" };
                            profileItem.Click += ChangePriceProfile;
                            menuItem.Items.Add(profileItem);
                        }
                    }
                    else if (child.Id == RoleGroups.Document)
                    {
                        // Document entries are added straight onto the parent menu, after a
                        // leading separator, each gated by its own role.
                        var subMenu = new MenuItem();
                        subMenu.Cursor = Cursors.Hand;
                        subMenu.Header = child.Description;

                        menuItem.Items.Add(new Separator());

                        if (user.HasRole(Roles.ManageCreditCards))
                        {
                            var manageCardsItem = new MenuItem { Cursor = Cursors.Hand, Header = "Manage Cards" };
                            manageCardsItem.Click += ManageCards;
                            menuItem.Items.Add(manageCardsItem);
                        }

                        if (user.HasRole(Roles.ReprintReceipt))
                        {
                            var reprintItem = new MenuItem { Cursor = Cursors.Hand, Header = "Reprint Receipt" };
                            reprintItem.Click += ReprintReceipt;
                            menuItem.Items.Add(reprintItem);
                        }

                        if (user.HasRole(Roles.ViewReceiptInfo))
                        {
                            var receiptItem = new MenuItem { Cursor = Cursors.Hand, Header = "POS Details" };
                            receiptItem.Click += POSDetails;
                            menuItem.Items.Add(receiptItem);
                        }

                        // The separator is added only if at least one of the two entries below
                        // will follow it, so the menu never ends on a bare separator from this
                        // block.
                        if (user.HasRole(Roles.ResolveCostErrors) || user.HasRole(Roles.CanGenerateReorderLevels))
                        {
                            menuItem.Items.Add(new Separator());
                        }

                        if (user.HasRole(Roles.ResolveCostErrors))
                        {
                            // Opened by Uid through MenuItem_Click, as a page under the
                            // Admin.Stocks namespace.
                            var resolveItem = new MenuItem { Cursor = Cursors.Hand, Header = "Resolve Cost Errors", Uid = "Admin.Stocks.UpdateMarginCost" };
                            resolveItem.Click += MenuItem_Click;
                            menuItem.Items.Add(resolveItem);
                        }

                        if (user.HasRole(Roles.CanGenerateReorderLevels))
                        {
                            var orderItem = new MenuItem
                                { Cursor = Cursors.Hand, Header = "Generate Reorder Levels", Uid = "Admin.Products.GenerateReorder" };
                            orderItem.Click += MenuItem_Click;
                            menuItem.Items.Add(orderItem);
                        }
                    }
                    else if (child.Id != RoleGroups.Support)
                    {
                        // Every other group becomes a padded submenu titled with the group's
                        // description and filled from child.Items in Index order.
                        var subMenu = new MenuItem { Cursor = Cursors.Hand, Header = child.Description, Padding = new Thickness(10) };
                        // The Uid for each role joins parent, group and role names with dots, and
                        // MenuItem_Click prefixes the namespace root. For example, a parent named
                        // Admin, a group named Stocks and a role named Posting give
                        // Admin.Stocks.Posting.
                        foreach (var func in child.Items.OrderBy(x => x.Index))
                        {
                            // Roles whose feature is switched off in App.Config are skipped. No
                            // entry is created for them, even when the user holds the role.
                            if (func.Id == Roles.CanViewItemSetup && !App.Config.EnableWholeSale)
                            {
                                continue;
                            }

                            if (func.Id == Roles.ViewWholesaleSaleReports && !App.Config.EnableWholeSale)
                            {
                                continue;
                            }

                            if (func.Id == Roles.CanManageLocations && !App.Config.EnableProductLocation)
                            {
                                continue;
                            }

                            if (func.Id == Roles.CanPostAccounts && !App.Config.EnableAccountPosting)
                            {
                                continue;
                            }

                            if (func.Id == Roles.CanPostAccounts && !App.Config.EnableAccountPosting)
                            {
                                continue;
                            }

                            if (func.Id == Roles.ChangeAndAuthoriseTransfer && !App.Config.EnableBankPaymentControl)
                            {
                                continue;
                            }

                            // A role's separator is added only when the submenu already has an
                            // entry, so no submenu starts with a separator.
                            if (func.InsertSeparator && subMenu.HasItems)
                            {
                                subMenu.Items.Add(new Separator());
                            }

                            // The Orders report role shows the orders list of Admin.Stocks.
                            var menuItemSetup = new MenuItem
                            {
                                Cursor = Cursors.Hand, Header = func.Description,
                                Uid = func.Id == Roles.Orders ? "Admin.Stocks.Orders" : parent.Name + "." + child.Name + "." + func.Name
                            };
                            // Roles whose screen is a dialog of this window open it through its handler.
                            if (func.Id == Roles.PaymentSchedules) menuItemSetup.Click += PaymentSchedules;
                            else if (func.Id == Roles.AttendanceManagement) menuItemSetup.Click += UploadAttendanceLogs;
                            else menuItemSetup.Click += MenuItem_Click;
                            subMenu.Items.Add(menuItemSetup);

                            // Either transfer role gets an extra Pending Transfers entry right
                            // after its own, built with the same parent.group prefix.
                            if (func.Id == Roles.NotifyForTransfers || func.Id == Roles.AcknowledgeTransfer)
                            {
                                var menuItemTransfers = new MenuItem
                                {
                                    Cursor = Cursors.Hand, Header = "Pending Transfers",
                                    Uid = parent.Name + "." + child.Name + ".PendingTransfers"
                                };
                                menuItemTransfers.Click += MenuItem_Click;
                                subMenu.Items.Add(menuItemTransfers);
                            }

                            // The stock-order role gets an extra Generate & Preview Order entry,
                            // whose Uid ends in GenerateOrder.
                            if (func.Id == Roles.CanGenerateStockOrder)
                            {
                                var menuPreview = new MenuItem
                                {
                                    Cursor = Cursors.Hand, Header = "Generate & Preview Order",
                                    Uid = parent.Name + "." + child.Name + ".GenerateOrder"
                                };
                                menuPreview.Click += MenuItem_Click;
                                subMenu.Items.Add(menuPreview);
                            }
                        }

                        menuItem.Items.Add(subMenu);
                    }
                }

                // The menu is added even when none of its groups produced any entries.
                Menu.Items.Add(menuItem);
            }

            // General Settings is shown to every user. Connection Settings inside it has no role
            // check.
            var generalSettingsMenu = new MenuItem { Cursor = Cursors.Hand, Header = "General Settings" };
            var menuItemConnection = new MenuItem { Cursor = Cursors.Hand, Header = "Connection Settings" };
            menuItemConnection.Click += ConnectionSettings;
            generalSettingsMenu.Items.Add(menuItemConnection);

            generalSettingsMenu.Items.Add(new Separator());
            // Store Settings needs ViewReceiptInfo or admin rights. Inside it, Outlet Details also
            // needs ViewOutletInfo, and the loyalty and promo entries need EditReceiptInfo; the
            // rest are shown to anyone who can see the submenu.
            if (user.HasRole(Roles.ViewReceiptInfo) || user.IsAdmin)
            {
                var storesMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Store Settings" };
                if (user.HasRole(Roles.ViewOutletInfo))
                {
                    var menuItemOutlet = new MenuItem { Cursor = Cursors.Hand, Header = "Outlet Details" };
                    menuItemOutlet.Click += ReceiptDetails;
                    storesMenu.Items.Add(menuItemOutlet);
                }

                storesMenu.Items.Add(new Separator());
                var menuItemConfig = new MenuItem { Cursor = Cursors.Hand, Header = "Update All Settings" };
                menuItemConfig.Click += UpdateStoreSettings;
                storesMenu.Items.Add(menuItemConfig);

                var menuItemSales = new MenuItem { Cursor = Cursors.Hand, Header = "Update Sales Settings" };
                menuItemSales.Click += SalesSetup;
                storesMenu.Items.Add(menuItemSales);

                var menuItemPayment = new MenuItem { Cursor = Cursors.Hand, Header = "Update Payment Settings" };
                menuItemPayment.Click += PaymentSetup;
                storesMenu.Items.Add(menuItemPayment);

                var menuItemPayroll = new MenuItem { Cursor = Cursors.Hand, Header = "Update Payroll Settings" };
                menuItemPayroll.Click += PayrollSetup;
                storesMenu.Items.Add(menuItemPayroll);

                var menuItemOutlets = new MenuItem { Cursor = Cursors.Hand, Header = "Update Outlet Settings" };
                menuItemOutlets.Click += OutletSetup;
                storesMenu.Items.Add(menuItemOutlets);

                var menuItemSecurity = new MenuItem { Cursor = Cursors.Hand, Header = "Update Security Settings" };
                menuItemSecurity.Click += UpdateSecuritySettings;
                storesMenu.Items.Add(menuItemSecurity);

                var streak = new MenuItem { Cursor = Cursors.Hand, Header = "Update Streak" };
                streak.Click += UpdateStreak;
                storesMenu.Items.Add(streak);

                if (user.HasRole(Roles.EditReceiptInfo))
                {
                    var menuItemLoyalty = new MenuItem { Cursor = Cursors.Hand, Header = "Update Loyalty Settings" };
                    menuItemLoyalty.Click += LoyaltySetup;
                    storesMenu.Items.Add(menuItemLoyalty);

                    var promoItem = new MenuItem { Cursor = Cursors.Hand, Header = "Update Promo Settings" };
                    promoItem.Click += PromoSetup;
                    storesMenu.Items.Add(promoItem);
                }

                generalSettingsMenu.Items.Add(storesMenu);
            }

            // System Settings and most of its entries have no role check. Only the default price
            // profile entry needs SyncProfileProducts.
            var systemsMenu = new MenuItem { Cursor = Cursors.Hand, Header = "System Settings" };
            var storeSetup = new MenuItem { Cursor = Cursors.Hand, Header = "Store Setup" };
            storeSetup.Click += StoreSetup;
            systemsMenu.Items.Add(storeSetup);

            var defaultExport = new MenuItem { Cursor = Cursors.Hand, Header = "Default Export Size" };
            defaultExport.Click += DefaultPrintSize;
            systemsMenu.Items.Add(defaultExport);

            if (user.HasRole(Roles.SyncProfileProducts))
            {
                var profile = new MenuItem { Cursor = Cursors.Hand, Header = "Set Default Price Profile" };
                profile.Click += DefaultPriceProfile;
                systemsMenu.Items.Add(profile);
            }

            var stores = new MenuItem { Cursor = Cursors.Hand, Header = "Set Default Store for Posting" };
            stores.Click += DefaultSupplyStore;
            systemsMenu.Items.Add(stores);

            var dept = new MenuItem { Cursor = Cursors.Hand, Header = "Set Default Department" };
            dept.Click += DefaultDepartment;
            systemsMenu.Items.Add(dept);

            var source = new MenuItem { Cursor = Cursors.Hand, Header = "Set Proforma Source" };
            source.Click += SetProformaSource;
            systemsMenu.Items.Add(source);

            systemsMenu.Items.Add(new Separator());
            // The header shows the mode as it was when the menu was built. SetPriceCheckerMode
            // ends by calling App.Restart, so the label is built again after the toggle.
            var priceChecker = new MenuItem
                { Cursor = Cursors.Hand, Header = "Price Checker Mode: " + (App.PriceChecker ? "ON" : "OFF") };
            priceChecker.Click += SetPriceCheckerMode;
            systemsMenu.Items.Add(priceChecker);

            generalSettingsMenu.Items.Add(systemsMenu);

            var deviceMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Device Settings" };

            var printerSetup = new MenuItem { Cursor = Cursors.Hand, Header = "Receipt Printer Settings" };
            printerSetup.Click += ReceiptPrinterSettings;
            deviceMenu.Items.Add(printerSetup);

            var barcodePrinter = new MenuItem { Cursor = Cursors.Hand, Header = "Barcode Printer Settings" };
            barcodePrinter.Click += BarcodePrinterSettings;
            deviceMenu.Items.Add(barcodePrinter);

            var loginPrinter = new MenuItem { Cursor = Cursors.Hand, Header = "Set Login Printer" };
            loginPrinter.Click += SetLoginPrinter;
            deviceMenu.Items.Add(loginPrinter);

            deviceMenu.Items.Add(new Separator());
            var posTerminal = new MenuItem { Cursor = Cursors.Hand, Header = "POS Terminal Settings" };
            posTerminal.Click += POSTerminalSettings;
            deviceMenu.Items.Add(posTerminal);

            var proxyServer = new MenuItem { Cursor = Cursors.Hand, Header = "Proxy Server Settings" };
            proxyServer.Click += ProxyServerSettings;
            deviceMenu.Items.Add(proxyServer);

            var pole = new MenuItem { Cursor = Cursors.Hand, Header = "Pole Display Port" };
            pole.Click += DisplayPolePortSettings;
            deviceMenu.Items.Add(pole);

            generalSettingsMenu.Items.Add(deviceMenu);

            // System Admin appears when the licence serial contains App.DevKey or the user is
            // admin. The inner block asks for DevKey or IsHost instead, so an admin who is not
            // host sees only the first group of entries.
            if (App.Licence.Serial.Contains(App.DevKey) || user.IsAdmin)
            {
                generalSettingsMenu.Items.Add(new Separator());
                var adminMenu = new MenuItem { Cursor = Cursors.Hand, Header = "System Admin" };

                var syncItem = new MenuItem { Cursor = Cursors.Hand, Header = "Synchronization Settings" };
                syncItem.Click += UpdateSyncSettings;
                adminMenu.Items.Add(syncItem);

                var viewsItem = new MenuItem { Cursor = Cursors.Hand, Header = "Reset Views" };
                viewsItem.Click += ResetViews;
                adminMenu.Items.Add(viewsItem);

                var stockItem = new MenuItem { Cursor = Cursors.Hand, Header = "Reset Stocks" };
                stockItem.Click += ResetStocks;
                adminMenu.Items.Add(stockItem);

                var profilePricesItem = new MenuItem { Cursor = Cursors.Hand, Header = "Reset Profile Prices" };
                profilePricesItem.Click += ResetProfilePrices;
                adminMenu.Items.Add(profilePricesItem);

                var outlets = new MenuItem { Cursor = Cursors.Hand, Header = "Download Outlets" };
                outlets.Click += DownloadOutlets;
                adminMenu.Items.Add(outlets);

                var universalProductsItem = new MenuItem { Cursor = Cursors.Hand, Header = "Universal Products" };
                universalProductsItem.Click += UniversalProducts_Click;
                adminMenu.Items.Add(universalProductsItem);

                var batchQueriesItem = new MenuItem { Cursor = Cursors.Hand, Header = "Batch Queries" };
                batchQueriesItem.Click += BatchQueries_Click;
                adminMenu.Items.Add(batchQueriesItem);

                var clearInactiveCustomersItem = new MenuItem { Cursor = Cursors.Hand, Header = "Clear Inactive Customers" };
                clearInactiveCustomersItem.Click += ClearInactiveCustomers_Click;
                adminMenu.Items.Add(clearInactiveCustomersItem);

                if (App.Licence.Serial.Contains(App.DevKey) || user.IsHost)
                {
                    adminMenu.Items.Add(new Separator());
                    var syncQueueItem = new MenuItem { Cursor = Cursors.Hand, Header = "Set Auto Margin Resolve Limit" };
                    syncQueueItem.Click += SetAutoMarginResolveLimit;
                    adminMenu.Items.Add(syncQueueItem);

                    var resetDailyTaskDate = new MenuItem { Cursor = Cursors.Hand, Header = "Reset Daily Task Date" };
                    resetDailyTaskDate.Click += ResetDailyTaskDate;
                    adminMenu.Items.Add(resetDailyTaskDate);

                    var resetSyncDate = new MenuItem { Cursor = Cursors.Hand, Header = "Reset Last Sync Date" };
                    resetSyncDate.Click += ResetLastSyncDate;
                    adminMenu.Items.Add(resetSyncDate);

                    var extendBackupReq = new MenuItem { Cursor = Cursors.Hand, Header = "Extend Backup" };
                    extendBackupReq.Click += ExtendBackupReqByOneDay;
                    adminMenu.Items.Add(extendBackupReq);

                    var backfillInfractionsItem = new MenuItem { Cursor = Cursors.Hand, Header = "Backfill Infractions (Last 1 Year)" };
                    backfillInfractionsItem.Click += BackfillInfractions;
                    adminMenu.Items.Add(backfillInfractionsItem);

                    adminMenu.Items.Add(new Separator());
                    var exportMigrationDataItem = new MenuItem { Cursor = Cursors.Hand, Header = "Export Migration Data" };
                    exportMigrationDataItem.Click += ExportMigrationData_Click;
                    adminMenu.Items.Add(exportMigrationDataItem);
                }

                generalSettingsMenu.Items.Add(adminMenu);
            }

            generalSettingsMenu.Items.Add(new Separator());
            // Backup settings and manual backup are offered to every user, whatever their roles.
            var backupMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Database Backup" };
            var backupSetupMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Backup Settings" };
            backupSetupMenu.Click += SetupBackup;
            backupMenu.Items.Add(backupSetupMenu);

            var backupNowMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Backup Now" };
            backupNowMenu.Click += BackupDatabase;
            backupMenu.Items.Add(backupNowMenu);

            generalSettingsMenu.Items.Add(backupMenu);

            var licenseItem = new MenuItem { Cursor = Cursors.Hand, Header = "Update License" };
            licenseItem.Click += UpdateLicense;
            generalSettingsMenu.Items.Add(licenseItem);

            Menu.Items.Add(generalSettingsMenu);

            var assistance = new MenuItem { Cursor = Cursors.Hand, Header = "Support" };

            var helpMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Get Help" };

            // Help and document entries store their target in Uid, and GoToLink passes it to the
            // web view page. Local documents resolve through Common.GetDocPath.
            var guide = new MenuItem { Cursor = Cursors.Hand, Header = "View Quick Guide", Uid = Common.GetDocPath("manual.html") };
            guide.Click += GoToLink;
            helpMenu.Items.Add(guide);

            var releases = new MenuItem { Cursor = Cursors.Hand, Header = "Online Manual", Uid = "http://kb.vendor.example/" };
            releases.Click += GoToLink;
            helpMenu.Items.Add(releases);

            var links = new MenuItem { Cursor = Cursors.Hand, Header = "How to Update", Uid = "http://kb.vendor.example/knowledge-base/updating-valbevan/" };
            links.Click += GoToLink;
            helpMenu.Items.Add(links);

            var blog = new MenuItem { Cursor = Cursors.Hand, Header = "ValbeVan Blog", Uid = "http://kb.vendor.example/blog/" };
            blog.Click += GoToLink;
            helpMenu.Items.Add(blog);

            var getpage = new MenuItem { Cursor = Cursors.Hand, Header = "Download Page", Uid = "http://app.vendor.example/downloads/" };
            getpage.Click += GoToLink;
            helpMenu.Items.Add(getpage);

            assistance.Items.Add(helpMenu);

            var useful = new MenuItem { Cursor = Cursors.Hand, Header = "Useful Links" };

            var office = new MenuItem { Cursor = Cursors.Hand, Header = "Web Office", Uid = "http://office.vendor.example/" };
            office.Click += GoToLink;
            useful.Items.Add(office);

            var app = new MenuItem { Cursor = Cursors.Hand, Header = "ValbeVan Website", Uid = "http://app.vendor.example/" };
            app.Click += GoToLink;
            useful.Items.Add(app);

            var sales = new MenuItem { Cursor = Cursors.Hand, Header = "Talvolor Website", Uid = "http://www.vendor.example/" };
            sales.Click += GoToLink;
            useful.Items.Add(sales);

            assistance.Items.Add(useful);

            var docs = new MenuItem { Cursor = Cursors.Hand, Header = "Docs" };

            var gettingStarted = new MenuItem
            {
                Cursor = Cursors.Hand,
                Header = "Getting Started Document",
                Uid = Common.GetDocPath("getting-started.pdf")
            };
            gettingStarted.Click += GoToLink;
            docs.Items.Add(gettingStarted);

            var usermanual = new MenuItem { Cursor = Cursors.Hand, Header = "Terms of Use", Uid = Common.GetDocPath("terms.pdf") };
            usermanual.Click += GoToLink;
            docs.Items.Add(usermanual);

            assistance.Items.Add(docs);

            assistance.Items.Add(new Separator());
            // Runs the same notification check as the load sequence, on demand.
            var notifications = new MenuItem { Cursor = Cursors.Hand, Header = "Notifications" };
            notifications.Click += DisplayNotifications;
            assistance.Items.Add(notifications);

            Menu.Items.Add(assistance);

            // The security menu is shown to every user and comes last, after Support.
            var securityMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Security" };

            var changePassword = new MenuItem { Cursor = Cursors.Hand, Header = "Change Password" };
            changePassword.Click += ChangePassword;
            securityMenu.Items.Add(changePassword);

            var generateLoginCode = new MenuItem { Cursor = Cursors.Hand, Header = "Generate Login Code" };
            generateLoginCode.Click += GenerateLoginCode;
            securityMenu.Items.Add(generateLoginCode);

            securityMenu.Items.Add(new Separator());
            var logOffMenu = new MenuItem { Cursor = Cursors.Hand, Header = "Log Off" };
            logOffMenu.Click += LogOff;
            securityMenu.Items.Add(logOffMenu);

            Menu.Items.Add(securityMenu);
        }

        private void SetAutoMarginResolveLimit(object sender, RoutedEventArgs e)
        {
            try
            {
                // The first argument is the current limit and the rest are the choices offered, 0
                // to 100 in steps of 10. The chosen item's Id is the number stored.
                var dlg = new SelectDialog(App.Config.AutoMarginResolveLimit, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100)
                    { Title = "Set Auto Margin Resolve Limit" };

                dlg.lbl.Content = "Select Limit";
                dlg.txDescription.Text =
                    "The system tries to resolve margin errors automatically when you have them. Use this form to set how many items gets resolved at start-up";

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // The value is written by its setting key, and the whole config is then
                    // reloaded so App.Config holds the saved value.
                    Shared.UpdateConfigSetting("AutoMarginResolveLimit", dlg.Item.Id);
                    App.Config = Shared.GetAppConfig();
                    App.Alert("System was successfully updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GenerateLoginCode(object sender, RoutedEventArgs e)
        {
            try
            {
                // The user must confirm the credentials of the current account, with the username
                // prefilled, before a login code is printed.
                var dlg = new UserDialog(false) { txtUser = { Text = App.CurrentUser.Username } };
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // A LoginPrinter of Label sends the code to the barcode printer by name. Any
                    // other value sends it to the receipt printer.
                    Shared.GenerateAuthBarcode(App.CurrentUser.Username, App.CurrentUser.Password,
                        App.AppSettings.LoginPrinter,
                        App.AppSettings.LoginPrinter == Printer.Label
                            ? App.AppSettings.BarcodePrinter.Name
                            : App.AppSettings.ReceiptPrinter.Name);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ExtendBackupReqByOneDay(object sender, RoutedEventArgs e)
        {
            try
            {
                // Admin shortcut: calls the shared routine and confirms with a message; failures
                // show the exception message.
                Shared.ExtendBackupReqByOneDay();
                App.Alert(
                    "Backup requirement extended for another day,\nplease ensure you are compliant with backup requirements\nto avoid LOSS OF DATA.");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ResetLastSyncDate(object sender, RoutedEventArgs e)
        {
            try
            {
                // Admin shortcut with no confirmation step. It runs immediately on click.
                Shared.ResetLastSyncDate();
                App.Alert("Update was successful");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ResetDailyTaskDate(object sender, RoutedEventArgs e)
        {
            try
            {
                // Admin shortcut with no confirmation step, like the sync-date reset.
                Shared.ResetDailyTaskDate();
                App.Alert("Update was successful");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        
        private async void DisplayNotifications(object sender, RoutedEventArgs e)
        {
            // Awaited from an async void handler. ShowNotifications catches its own errors, so
            // nothing escapes here.
            await ShowNotifications();
        }

        private void StockItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.CheckLicense();
                // Requires the menu item's Name to end in an underscore and an integer. For
                // example, Name stock_12 sets App.StockOutletId to 12 before the page is created.
                // A Name without a number makes Convert throw, and the catch reports the Uid as
                // not found.
                App.StockOutletId = Convert.ToInt32(((MenuItem)sender).Name.Split('_').Last());
                var page = (UserControl)Activator.CreateInstance(Type.GetType("ValbeVan.WPF." + ((MenuItem)sender).Uid));
                page.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(page);
            }
            catch (Exception)
            {
                App.Alert($"The object {((MenuItem)sender).Uid} was not found!");
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.CheckLicense();
                // The page type name is the root namespace plus the Uid. Type.GetType returns null
                // for an unknown name, CreateInstance then throws, and the catch reports the Uid
                // as not found. The old page is removed only after the new one exists, so a
                // failure keeps the current page on screen. Any other exception, from the licence
                // check or the page's constructor, ends in the same message.
                var page = (UserControl)Activator.CreateInstance(Type.GetType("ValbeVan.WPF." + ((MenuItem)sender).Uid));
                page.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(page);
            }
            catch (Exception)
            {
                App.Alert($"The object {((MenuItem)sender).Uid} was not found!");
            }
        }

        private void Proforma_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Enum.Parse turns the ToolTip text back into a ProformaSource and throws for a
                // name it does not know. App.ProformaSource is set before Sales_Click creates the
                // page.
                App.ProformaSource = (ProformaSource)Enum.Parse(typeof(ProformaSource), ((MenuItem)sender).ToolTip.ToString());
                Sales_Click(sender, e);
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void LabSales_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // LabMode is set on App before Sales_Click creates the page from the entry's Uid.
                App.LabMode = true;
                Sales_Click(sender, e);
            }
            catch(Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void Sales_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.CheckLicense();
                // Same reflection path as MenuItem_Click, but a failure shows the full exception
                // text instead of a "not found" message.
                var page = (UserControl)Activator.CreateInstance(Type.GetType("ValbeVan.WPF." + ((MenuItem)sender).Uid));
                page.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(page);
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void GetProforma(object sender, RoutedEventArgs e)
        {
            try
            {
                // Also reached through F9 by CatchFNKeys with a null event argument, which this
                // method never reads. At least one selling role is needed before the dialog even
                // opens.
                bool cansellretail = App.CurrentUser.HasRole(Roles.CanSellRetail);
                bool cansellpos = App.CurrentUser.HasRole(Roles.CanSellPOS);
                bool cansellwholesale = App.CurrentUser.HasRole(Roles.CanSellWholesale);

                if (!cansellretail && !cansellpos && !cansellwholesale)
                    throw new UnauthorizedAccessException(
                        "You do not have access to sales, please contact the administrator for access.");

                var repo = new Repository.Stocks();
                var dlg = new ReceiptDialog { Title = "Enter Sales Code" };
                dlg.txHeader.Text = "Enter the number on the invoice generated";
                dlg.lbl.ContentStringFormat = "Sales Code";

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // The invoice id and its price profile id are stored on App before Refresh
                    // creates the sales page.
                    var pro = repo.GetInvoice(dlg.ReceiptNo);

                    App.InvoiceId = pro.InvoiceId;
                    App.PriceProfileId = pro.ProfileId;

                    // If any item has a WholeSaleId, the invoice is treated as wholesale and needs
                    // CanSellWholesale. Otherwise retail or POS selling is required.
                    if (pro.InvoiceItems.Any(x => x.WholeSaleId != null))
                    {
                        if (!cansellwholesale)
                            throw new UnauthorizedAccessException(
                                "You do not have access to wholesales, please contact the administrator for access.");

                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Wholesale")));
                    }
                    else
                    {
                        if (!cansellretail && !cansellpos)
                            throw new UnauthorizedAccessException(
                                "You do not have access to sales, please contact the administrator for access.");

                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GetProformaList(object sender, RoutedEventArgs e)
        {
            try
            {
                // The listing opens with the Retail invoice type. The dialog's IsWholesale result
                // then decides which sales page is shown.
                var dlg = new ValbeVan.WPF.Sales.PresaleListDialog(InvoiceTypes.Retail);

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    if (dlg.IsWholesale)
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Wholesale")));
                    }
                    else
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PackInvoice(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Stocks();
                // Unpacked proformas are turned into Id and Description list items for the dialog.
                // The chosen invoice id and the location entered are then passed to PackInvoice.
                var dlg = new ValbeVan.WPF.Sales.PackInvoiceDialog(repo.GetUnpackedProformas().Select(x => new ListItem { Id = x.InvoiceId, Description = x.Description}).ToList());

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    repo.PackInvoice(dlg.InvoiceId, dlg.Location);
                    App.Alert("The invoice was successfully updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private async void ChangePriceProfile(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new PriceProfileDialog(true, true, App.PriceProfileId);
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // Authorisation is asked for only when the setting is on and the chosen
                    // profile differs from the current one, so picking the same profile skips it.
                    // A refused or cancelled authorisation throws, and the profile stays as it
                    // was.
                    if (App.Config.AuthorizeProfileChange && App.PriceProfileId != dlg.Profile.ProfileId)
                    {
                        Window authDlg = new UserDialog(Roles.SyncProfileProducts, false);
                        authDlg.ShowDialog();
                        if (authDlg.DialogResult != true)
                            throw new InvalidOperationException("Profile change could not be authorized.");
                    }

                    App.PriceProfileId = dlg.Profile.ProfileId;

                    // Profile prices are rebuilt on a background thread before the sales pages are
                    // recreated. When both role checks below pass, the second Refresh replaces the
                    // first and leaves Index on screen.
                    await Task.Run(() => Shared.InsertProfilePrices());

                    if (App.CurrentUser.HasRole(Roles.CanSell))
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.PreSales")));
                    }

                    if (App.CurrentUser.HasRole(Roles.CanSellPOS) || App.CurrentUser.HasRole(Roles.CanSellRetail))
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RecallReceipt(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Stocks();
                var dlg = new ReceiptDialog();

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    var jnl = repo.GetJournal(dlg.ReceiptNo);
                    // The recalled journal's id is stored on App, and the retail Index page is
                    // then created fresh.
                    App.TransactionId = jnl.JournalId;
                    Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GetLayAway(object sender, RoutedEventArgs e)
        {
            try
            {
                // new() passes a newly constructed instance of the parameter's type.
                var dlg = new LayAwayDialog(new());

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    App.LayAwayId = dlg.LayAway.LayAwayId;
                    // The layaway's source picks the page that resumes it. A source not listed
                    // here leaves the current page as it is, although App.LayAwayId has already
                    // been set.
                    switch (dlg.LayAway.Source)
                    {
                        case LayawaySource.Retail:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                            break;
                        case LayawaySource.Wholesale:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Wholesale")));
                            break;
                        case LayawaySource.Presale:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.PreSales")));
                            break;
                        case LayawaySource.Proforma:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Proforma")));
                            break;
                        case LayawaySource.Posting:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Admin.Stocks.Posting")));
                            break;
                        case LayawaySource.Transfer:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Admin.Stocks.StoreTransfer")));
                            break;
                        case LayawaySource.CashTransfer:
                            Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Admin.Stocks.OutletTransfer")));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void EvacuateCash(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Account();
                var date = Shared.Now;

                // The dialog gets an Account repository, the current user's id and the current
                // time from Shared.Now.
                var dlg = new ValbeVan.WPF.Dialogs.EvacuateDialog(repo, App.CurrentUser.UserId, date);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateDelivery(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Stocks();
                var dlg = new UpdateDeliveryDialog();

                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


        private void ProcessRefund(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Stocks();
                var dlg = new ReceiptDialog();

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    try
                    {
                        // The inner try reports any failure while loading the journal or running
                        // the refund dialog as an invalid receipt number. The outer catch only
                        // sees errors from the receipt entry dialog.
                        var dialog = new ProcessRefundDialog();
                        var jnl = repo.GetJournal(dlg.ReceiptNo);

                        // Compares calendar dates only. A sale from earlier today passes silently;
                        // an older one asks for confirmation, and No returns without opening the
                        // refund dialog.
                        if (jnl.Date.Date != DateTime.Now.Date)
                        {
                            if (App.Alert("This transaction was not done today, would you like to continue with the refund?",
                                    MessageBoxButton.YesNo) == MessageBoxResult.No)
                            {
                                return;
                            }
                        }

                        dialog.Journal = jnl;
                        dialog.Title = "Process Refund on " + dlg.ReceiptNo;
                        dialog.ShowDialog();
                    }
                    catch (Exception)
                    {
                        App.Alert("The receipt is invalid, please check the receipt number.");
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PayRefund(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Account();
                var dlg = new PayRefundDialog(new());

                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReceiveStocks_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new ReceiveStocksDialog();
                dialog.ShowDialog();

                // A confirmed receipt recreates the retail Index page. A cancelled dialog leaves
                // the screen untouched.
                if (dialog.DialogResult == true)
                    Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PendingRequests_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Stocks();
                var dlg = new StoreRequestsDialog(repo);

                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ViewItemsSold(object sender, RoutedEventArgs e)
        {
            try
            {
                var repo = new Repository.Stocks();
                var dlg = new ItemsSoldDialog(repo);

                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void CustomerDeposit(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new DepositDialog(new());

                dialog.ShowDialog();

                if (dialog.DialogResult == true)
                {
                    App.Alert("Account was successfully credited");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ConnectionSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new SelectConnectionDialog();
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void LogOff(object sender, RoutedEventArgs e)
        {
            try
            {
                // The logout is logged before App.Restart.
                App.Log("User logout: " + App.CurrentUser.Username, LogType.System);
                App.Restart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ChangePassword(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new PasswordDialog(App.CurrentUser.UserId);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void POSTerminalSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new POSSettingDialog();
                window.ShowDialog();

                if (window.DialogResult == true)
                    App.Alert("POS Terminal settings have been updated successfully.");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ProxyServerSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new ProxyServerSettingsDialog();
                window.ShowDialog();

                if (window.DialogResult == true)
                    App.Alert("Proxy server settings have been updated successfully.");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DisplayPolePortSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new SerialPortDialog();

                dlg.txDesc.Text = "Enter the serial port used for the pole display below and click the Submit button.";
                // The current port is prefilled. App.PoleDisplayPort changes only when the dialog
                // is confirmed.
                dlg.cmbPort.Text = App.PoleDisplayPort;
                dlg.ShowDialog();

                if (dlg.DialogResult == true)
                    App.PoleDisplayPort = dlg.SerialPort;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private async void DefaultPriceProfile(object sender, RoutedEventArgs e)
        {
            try
            {
                // This SelectDialog takes a role (SyncProfileProducts) and a title along with the
                // profile list from GetPriceProfiles(false).
                var dlg = new SelectDialog(
                    Shared.GetPriceProfiles(false).Select(x => new ListItem
                        { Id = x.ProfileId, Description = x.Description }), Roles.SyncProfileProducts,
                    "Set Default Price Profile")
                {
                    txDescription =
                    {
                        Text =
                            "Please select from the list of profile the default price profile for this system."
                    },
                    lbl = {Content = "Select Profile"}
                };

                try
                {
                    // First throws when no profile matches the saved id. The empty catch then
                    // leaves the combo unselected instead of failing the whole handler.
                    dlg.cmb.SelectedItem = ((IEnumerable<ListItem>)dlg.cmb.ItemsSource).First(x => x.Id == App.AppSettings.DefaultPriceProfileId);
                }
                catch
                {
                    // ignored
                }

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    App.AppSettings.DefaultPriceProfileId = dlg.Item.Id;
                    // Saved to the settings file, then profile prices are rebuilt off the UI
                    // thread. The pages refresh in the same way as in ChangePriceProfile.
                    Shared.SettingsFile.Save(App.AppSettings);
                    await Task.Run(() => Shared.InsertProfilePrices());

                    if (App.CurrentUser.HasRole(Roles.CanSell))
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.PreSales")));
                    }

                    if (App.CurrentUser.HasRole(Roles.CanSellPOS) || App.CurrentUser.HasRole(Roles.CanSellRetail))
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DefaultSupplyStore(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new SelectDialog(
                        Report.GetStores().Where(x => x.Id >= 0).ToList())
                    { Title = "Set Default Store" };
                dlg.txDescription.Text =
                    "Please select from the list of stores the default store for stock posting on this system.";
                dlg.lbl.Content = "Select Store";

                try
                {
                    // Preselection works like the one in DefaultPriceProfile: a saved id missing
                    // from the list leaves the combo unselected.
                    dlg.cmb.SelectedItem = ((IEnumerable<ListItem>)dlg.cmb.ItemsSource).First(x => x.Id == App.AppSettings.DefaultSupplyStoreId);
                }
                catch
                {
                    // ignored
                }

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    App.AppSettings.DefaultSupplyStoreId = dlg.Item.Id;
                    Shared.SettingsFile.Save(App.AppSettings);
                    App.Alert(dlg.Item.Description + " has now been set as the default stores for stock posting");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DefaultDepartment(object sender, RoutedEventArgs e)
        {
            try
            {
                // Departments are listed with "All Departments" passed to GetDepartments, and the
                // chosen Id is saved as the default.
                var dlg = new SelectDialog(Report.GetDepartments("All Departments"))
                    { Title = "Set Default Department" };

                dlg.txDescription.Text =
                    "Please select from the list of departments the default department for this system.";
                dlg.lbl.Content = "Select Dept";

                try
                {
                    dlg.cmb.SelectedItem = ((IEnumerable<ListItem>)dlg.cmb.ItemsSource).First(x => x.Id == App.AppSettings.DefaultDepartmentId);
                }
                catch
                {
                    // ignored
                }

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    App.AppSettings.DefaultDepartmentId = dlg.Item.Id;
                    Shared.SettingsFile.Save(App.AppSettings);
                    Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetProformaSource(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new SelectDialog(Report.GetProformaSources())
                    { Title = "Set Proforma Source" };


                dlg.txDescription.Text = "Please select the source for the proforma sales page from the list below.";
                dlg.lbl.Content = "Select Source";

                try
                {
                    // ProformaSource is kept as an enum, and the list item Ids are its integer
                    // values, so the cast runs in both directions.
                    dlg.cmb.SelectedItem = ((IEnumerable<ListItem>)dlg.cmb.ItemsSource).First(x => x.Id == (int)App.AppSettings.ProformaSource);
                }
                catch
                {
                    // ignored
                }

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    App.AppSettings.ProformaSource = (ProformaSource)dlg.Item.Id;
                    Shared.SettingsFile.Save(App.AppSettings);
                    // After saving, the Proforma page is recreated so it uses the new source.
                    Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Proforma")));
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetPriceCheckerMode(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is toggled before the restart, and the menu label built later reflects
                // the new value.
                App.PriceChecker = !App.PriceChecker;
                App.Alert("ValbeVan needs to restart to complete setup");
                App.Restart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void StoreSetup(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new StoreSetupDialog(false) {cmbStores = {ItemsSource = Shared.GetStores()}};
                // Preselection runs only for a positive saved store Id. Here First sits outside
                // any inner try, so a saved Id missing from the list throws to the outer catch and
                // the dialog never opens.
                if (App.AppSettings.Store.Id > 0)
                {
                    dlg.cmbStores.SelectedItem = ((IEnumerable<Store>)dlg.cmbStores.ItemsSource).First(x => x.StoreId == App.AppSettings.Store.Id);
                }

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // A new SalesStore is built from the chosen store's id and name, saved, and
                    // the application restarts to apply it.
                    App.AppSettings.Store = new SalesStore(dlg.Store.StoreId, dlg.Store.Name);
                    Shared.SettingsFile.Save(App.AppSettings);
                    App.Alert("ValbeVan needs to restart to complete setup");
                    App.Restart();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateLicense(object sender, RoutedEventArgs e)
        {
            try
            {
                // The licensing helper is created with the current time from Shared.Now. A
                // confirmed update restarts the application.
                Window window = new LicenseDialog(new Shared.Licensing(Shared.Now));
                window.ShowDialog();

                if (window.DialogResult == true)
                {
                    App.Alert("ValbeVan needs to restart to complete setup");
                    App.Restart();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetupBackup(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new BackupSettingsDialog();
                window.ShowDialog();

                if (window.DialogResult == true)
                {
                    // The backup button is refreshed right after the settings change, without
                    // waiting for the next timer tick.
                    CheckBackupHealth();
                    App.Alert("Backup settings updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private async void BackupDatabase(object sender, RoutedEventArgs e)
        {
            // The async backup is awaited from the click handler.
            await BackupDatabaseNow();
        }

        private async Task BackupDatabaseNow()
        {
            try
            {
                // Uses the Windows Forms folder picker. Nothing happens unless a folder is
                // confirmed.
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The wait cursor is set on this control around the awaited backup and
                    // restored once it completes.
                    Cursor = System.Windows.Input.Cursors.Wait;
                    var status = await new Backup.BackupTool(Shared.ConfigFile.Get()).BackupToDisk(folderDialog.SelectedPath);
                    Cursor = System.Windows.Input.Cursors.Arrow;

                    // The status lines from BackupToDisk are shown from the thirteenth onward,
                    // joined by newlines; the first twelve are dropped.
                    var dlg = new MessageWithLinkDialog(string.Join("\n", status.Skip(12)));
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReceiptPrinterSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog gets the installed printers and the current receipt printer setting.
                var dlg = new PrinterDialog(Shared.GetPrinters(), App.AppSettings.ReceiptPrinter);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateStoreSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new ConfigDialog
                {
                    Title = "Set Store Settings"
                };
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateSyncSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new SyncSettingsDialog();
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private async void ResetViews(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new BlockingProgressDialog();
                // ExecuteAsync runs the reset under a blocking progress dialog. Each status string
                // reported through Progress is passed to dialog.UpdateStatus, and the success
                // alert appears only after the reset finishes.
                await dialog.ExecuteAsync(async () => 
                {
                    await Shared.ResetDBViewsAndFunctionsAsync(new Progress<string>(status => dialog.UpdateStatus(status)));
                }, "Resetting database views and functions...");
                App.Alert("ValbeVan successfully restored the views & functions");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ResetStocks(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs on the UI thread. The screen is unresponsive until the balances have been
                // rebuilt.
                Shared.CreateTodayStockBalance();
                App.Alert("ValbeVan successfully reset the stock balances");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ResetProfilePrices(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs InsertProfilePrices on the UI thread, while the profile-change handlers run
                // the same call through Task.Run.
                Shared.InsertProfilePrices();
                App.Alert("ValbeVan successfully reset all profile prices");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private async void DownloadOutlets(object sender, RoutedEventArgs e)
        {
            try
            {
                // Syncing outlets needs a business id. A missing one is asked for first, and a
                // cancelled dialog throws so the alert explains why nothing was downloaded.
                if (App.Config.BusinessId == null)
                {
                    var setupDlg = new BusinessIdDialog { ShowInTaskbar = true };
                    setupDlg.ShowDialog();
                    if (setupDlg.DialogResult == true)
                    {
                        // The id is stored and the updated config is returned in one call,
                        // replacing App.Config.
                        App.Config = Shared.UpdateBusinessIdGetConfig(setupDlg.BusinessId);
                    }
                    else
                        throw new InvalidOperationException("Please setup your business first!");
                }

                await Shared.SyncOutlets();
                App.Alert("ValbeVan successfully download outlet list");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UniversalProducts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.CheckLicense();
                // Created directly by type rather than by Uid. The licence check runs first, as in
                // MenuItem_Click.
                var page = new ValbeVan.WPF.Admin.Products.UniversalProductsList();
                page.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(page);
            }
            catch (Exception ex)
            {
                App.Alert("Failed to open Universal Products: " + ex.Message);
            }
        }

        private void BatchQueries_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.CheckLicense();
                // Same direct page creation as Universal Products, with its own failure message.
                var page = new ValbeVan.WPF.Admin.Misc.BatchQueryList();
                page.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(page);
            }
            catch (Exception ex)
            {
                App.Alert("Failed to open Batch Queries: " + ex.Message);
            }
        }

        private void ClearInactiveCustomers_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation states the TransactorValidityDays value, and any answer other
                // than Yes returns without changes.
                if (App.Alert($"This action will archive all inactive customers based on the configured validity period.\n\n" +
                              $"Customers with no activity for more than {App.Config.TransactorValidityDays} days will be moved to the archive.\n\n" +
                              $"Do you want to continue?", System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
                    return;

                // Runs the shared task routine at daily frequency with only the
                // clearInactiveCustomers flag set.
                Shared.RunTask(App.Config, TaskFrequency.Daily, clearInactiveCustomers: true);
                App.Alert("Inactive customers have been successfully cleared and archived.");
            }
            catch (Exception ex)
            {
                App.Alert("Failed to clear inactive customers: " + ex.Message);
            }
        }

        private void QueCloudData(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exports with the default arguments, unlike UploadData, which passes true and a
                // chosen folder.
                Shared.SyncGenerator.Export();
                App.Alert("ValbeVan successfully all data for the cloud");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DefaultPrintSize(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new SelectDialog(Shared.GetPrintSizes())
                    { Title = "Set Default Export Size" };

                dlg.txDescription.Text =
                    "Please select from the list of sizes the default print size for this system.";
                dlg.lbl.Content = "Select Size";

                // Preselection runs only when a size has been set (non-negative). A stored size
                // missing from the list makes First throw to the outer catch, and the dialog does
                // not open.
                if (App.DefaultPrintSize >= 0)
                    dlg.cmb.SelectedItem = ((IEnumerable<ListItem>)dlg.cmb.ItemsSource).First(x => x.Id == App.DefaultPrintSize);

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // Kept in App.DefaultPrintSize only. Unlike the other defaults, this one has
                    // no SettingsFile.Save call.
                    App.DefaultPrintSize = dlg.Item.Id;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetLoginPrinter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current LoginPrinter value is passed to the dialog, and the chosen Id is
                // cast back to the Printer enum and saved.
                var dlg = new SelectDialog(Shared.GetPrinterTypes(), App.AppSettings.LoginPrinter);


                dlg.txDescription.Text = "Please select how you wll like to print login code below.";
                dlg.lbl.Content = "Select Printer";

                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    App.AppSettings.LoginPrinter = (Printer)dlg.Item.Id;
                    Shared.SettingsFile.Save(App.AppSettings);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BarcodePrinterSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same printer dialog as for receipts, given the barcode printer setting and a
                // true flag.
                var dlg = new PrinterDialog(Shared.GetPrinters(), App.AppSettings.BarcodePrinter, true);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SalesSetup(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new SalesSettingsDialog();
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PaymentSetup(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new PaymentSettingsDialog();
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PayrollSetup(object sender, RoutedEventArgs e)
        {
            try
            {
                // Payroll settings open the tax configuration dialog.
                Window window = new TaxConfigurationDialog();
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void OutletSetup(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new OutletSettingsDialog();
                window.ShowDialog();

                // A confirmed change recreates the sales pages the same way the profile handlers
                // do, so Index wins when both role checks pass.
                if (window.DialogResult == true)
                {
                    if (App.CurrentUser.HasRole(Roles.CanSell))
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.PreSales")));
                    }

                    if (App.CurrentUser.HasRole(Roles.CanSellPOS) || App.CurrentUser.HasRole(Roles.CanSellRetail))
                    {
                        Refresh(this, new RefreshEventArgs(Type.GetType("ValbeVan.WPF.Sales.Sales.Index")));
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateSecuritySettings(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new SecuritySettingsDialog();
                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    App.Alert("Settings was successfully updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateStreak(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current streak is shown as text. Convert.ToInt32 throws on non-numeric
                // input, and the alert then shows the error with the setting unchanged.
                var dlg = new TextDialog(App.Config.Streak.ToString(), true);
                dlg.ShowDialog();

                if (dlg.DialogResult == true)
                {
                    Shared.UpdateConfigSetting("Streak", Convert.ToInt32(dlg.Text));
                    App.Config = Shared.GetAppConfig();
                    App.Alert("System was successfully updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void LoyaltySetup(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new LoyaltySetupDialog();
                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    App.Alert("Settings was successfully updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PromoSetup(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new SelectPromoDialog(new Repository.Products());
                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    // The window is cast back to SelectPromoDialog to read the promo the user
                    // chose.
                    App.Alert("The current promo is now set to \n" + ((SelectPromoDialog)window).SelectedPromo.Description +
                              ".\n\nYou may need to restart ValbeVan on all your systems for it to take effect.");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReceiptDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new ReceiptDetailsDialog();
                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    App.Alert("Settings was successfully updated");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void POSDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new ValbeVan.WPF.Dialogs.PointOfSaleDialog();
                dlg.txtDescription.Text = App.CurrentPOS.Description;
                dlg.ShowDialog();

                if (dlg.DialogResult == true)
                {
                    // The renamed point of sale returned by UpdatedPOSName replaces App.CurrentPOS
                    // in memory.
                    App.CurrentPOS = Shared.UpdatedPOSName(App.CurrentPOS.PointOfSaleId, dlg.Model.Description);
                    App.Alert("Successful! The new name will take effect when you restart the application");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReprintReceipt(object sender, RoutedEventArgs e)
        {
            try
            {
                // The print combo starts at the index stored in App.Config.DefaultReceipt.
                Window win = new ReprintDialog { cmbPrint = { SelectedIndex = App.Config.DefaultReceipt } };
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PaymentSchedules(object sender, RoutedEventArgs e)
        {
            try
            {
                // The payment schedules that are due, as the notification list shows them.
                Window win = new NotiSchedulesDialog(Misc.GetOverduePayments());
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UploadAttendanceLogs(object sender, RoutedEventArgs e)
        {
            try
            {
                // As the payroll screen's Upload Logs button does.
                var dlg = new HR.Payroll.AttendanceLogsDialog();
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // The chosen file and device are passed to the payroll repository only when
                    // the dialog is confirmed.
                    new Repository.Payrolls().UploadAttendanceLogs(dlg.FileName, dlg.Device);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ManageCards(object sender, RoutedEventArgs e)
        {
            try
            {
                // Card management runs against the Hotel repository.
                var dlg = new ManageCardsDialog(new Repository.Hotel());
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UploadData(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new System.Windows.Forms.FolderBrowserDialog();
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Exports to the chosen folder, with true as the first argument.
                    Shared.SyncGenerator.Export(true, dlg.SelectedPath);
                    App.Alert("Data was successfully exported to the cloud");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// go to a web link
        /// </summary>
        private void GoToLink(object sender, RoutedEventArgs e)
        {
            try
            {
                // The web view page is created by reflection with no constructor arguments, so the
                // link from the entry's Uid is passed through App.WebViewLink.
                App.WebViewLink = ((MenuItem)sender).Uid;
                var webView = (UserControl)Activator.CreateInstance(Type.GetType("ValbeVan.WPF.WebView"));
                webView.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(webView);
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void ExportMigrationData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new DataMigrationExportDialog();
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert("Failed to open Export Migration Data: " + ex.Message);
            }
        }

        private void BackfillInfractions(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation comes before any query, and any answer other than Yes ends the
                // handler.
                if (App.Alert("This will sync all infractions from the last year to other outlets. Continue?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;

                var repo = new Staffs();
                var infractions = repo.GetRecentInfractions();

                if (!infractions.Any())
                {
                    App.Alert("No infractions found in the last year.");
                    return;
                }

                int count = 0;
                foreach (var infraction in infractions)
                {
                    // Each infraction is queued with SyncFunctions.AddInfraction, so count ends
                    // equal to the number of infractions returned.
                    Shared.SyncGenerator.Generate(infraction, SyncFunctions.AddInfraction);
                    count++;
                }

                App.Alert($"Successfully queued {count} infractions for synchronization to other outlets.");
            }
            catch (Exception ex)
            {
                App.Alert("Error backfilling infractions: " + ex.Message);
            }
        }

        public void Refresh(object sender, RefreshEventArgs e)
        {
            try
            {
                // Public so other pages can ask Home to swap the content panel. A null type makes
                // CreateInstance throw before Clear, so the current page stays and nothing is
                // reported; a failing constructor has the same silent outcome.
                var page = (UserControl)Activator.CreateInstance(e.Type);
                page.Height = iFrame.ActualHeight;
                iFrame.Children.Clear();
                iFrame.Children.Add(page);
            }
            catch
            {
                // ignore
            }
        }

        private void CatchFNKeys(string key)
        {
            // Key.ToString gives the enum name, such as F9, and lower-casing it matches "f9". No
            // other key does anything.
            if (key.ToLower() == "f9")
            {
                // Passes null for the event arguments, which GetProforma never reads.
                GetProforma(this, null);
            }
        }

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            CatchFNKeys(e.Key.ToString());
        }

        private void this_unloaded(object sender, RoutedEventArgs e)
        {
            // Stops ticks once the control unloads. A later Loaded creates and starts a new timer
            // rather than restarting this one.
            _timer.Stop();
        }
    }
}
