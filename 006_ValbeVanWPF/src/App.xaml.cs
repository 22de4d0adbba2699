using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;
using WinForms = System.Windows.Forms;
using ValbeVan.Entities;
using ValbeVan.Models;
using Newtonsoft.Json;
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Forms;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Presentation;
using ValbeVan.Common.Desktop.Models;
using System.Data.SqlClient;
using System.Net.Http;
using System.Net.NetworkInformation;
using Microsoft.Web.WebView2.Wpf;
using System.Windows.Controls;
using ValbeVan.Common.Desktop;

namespace ValbeVan.WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Only the exception message is shown. e.Handled is not set here, so this handler
            // alone does not stop WPF's default handling of the exception.
            Alert("An error just occurred, " + e.Exception.Message);
        }

        public static DataService DataService { get; set; }

        public static string LogFolder
        {
            get
            {
                // Logs go under the all-users application data folder, so every Windows account on
                // the machine writes to the same folder.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ValbeVan\Logs";
            }
        }
        public static string GuestIdFolder
        {
            get
            {
                // The guests' ID files go beside the logs unless AppConfig.GuestIdUploadPath names
                // another folder.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ValbeVan\GuestIds";
            }
        }
        public static string LogPath
        {
            get
            {
                return LogFolder + @"\log-{0}.txt";
            }
        }


        internal static void CheckSettings()
        {
            // This copies user settings saved by the previous installed version into this
            // version's settings. The flag is cleared and saved straight away, so the copy runs
            // only while UpgradeNow reads true and later values are not overwritten on the next
            // start.
            if (WPF.Properties.Settings.Default.UpgradeNow)
            {
                WPF.Properties.Settings.Default.Upgrade();
                WPF.Properties.Settings.Default.UpgradeNow = false;
                WPF.Properties.Settings.Default.Save();
            }
        }

        /// <summary> Setting key for the selling proforma, non-Moniepoint or Moniepoint
        /// <para>key: "proformasource"</para>
        /// </summary>
        public static ProformaSource ProformaSource
        {
            // Values in Current.Properties live only for this run of the program and are never
            // written to disk. Casting to an enum or any other value type throws if the key was
            // never set, so set this before the first read.
            get { return (ProformaSource)(Current.Properties["proformasource"]); }
            set { Current.Properties["proformasource"] = value; }
        }

        /// <summary> The AppSettings
        /// <para>key: "appsettings"</para>
        /// </summary>
        public static AppSettings AppSettings
        {
            get { return (AppSettings)(Current.Properties["appsettings"]); }
            set { Current.Properties["appsettings"] = value; }
        }

        /// <summary> The AppConfig
        /// <para>key: "config"</para>
        /// </summary>
        public static AppConfig Config
        {
            // The getters for reference types, like this one, return null if the key was never
            // set, because casting null to a class type succeeds.
            get { return (AppConfig)(Current.Properties["config"]); }
            set { Current.Properties["config"] = value; }
        }

        /// <summary> The current logged in user. key: "user"
        /// <para>key: "user"</para>
        /// </summary>
        public static User CurrentUser
        {
            get { return (User)(Current.Properties["user"]); }
            set { Current.Properties["user"] = value; }
        }

        /// <summary> The current POS
        /// <para>key: "pos"</para>
        /// </summary>
        public static PointOfSale CurrentPOS
        {
            get { return (PointOfSale)(Current.Properties["pos"]); }
            set { Current.Properties["pos"] = value; }
        }

        /// <summary> The current outlet
        /// <para>key: "currentoutlet"</para>
        /// </summary>
        public static Outlet CurrentOutlet
        {
            get { return (Outlet)(Current.Properties["currentoutlet"]); }
            set { Current.Properties["currentoutlet"] = value; }
        }

        /// <summary> The executing assembly version
        /// </summary>
        public static Version Version
        {
            // This is the version of the assembly holding App, which is the program's main
            // assembly.
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary> The receipt printer
        /// <para>key: "Printer"</para>
        /// </summary>
        public static PrintSettings ReceiptPrinterOld
        {
            get
            {
                // This builds a new PrintSettings on every read, so changing its fields does not
                // store anything. Assign the whole object back to the property to save it.
                return new PrintSettings { Name = WPF.Properties.Settings.Default.Printer, PageWidth = WPF.Properties.Settings.Default.PageWidth, Copies = WPF.Properties.Settings.Default.ReceiptCopies };
            }
            set
            {
                // Each setter that writes to Properties.Settings calls Save at once, so the value
                // is kept across restarts.
                WPF.Properties.Settings.Default.Printer = value.Name;
                WPF.Properties.Settings.Default.PageWidth = value.PageWidth;
                WPF.Properties.Settings.Default.ReceiptCopies = value.Copies;

                WPF.Properties.Settings.Default.Save();
            }
        }

        /// <summary> The barcode printer
        /// <para>key: "BarcodePrinter"</para>
        /// </summary>
        public static string BarcodePrinterNameOld
        {
            get { return WPF.Properties.Settings.Default.BarcodePrinter; }
            set { WPF.Properties.Settings.Default.BarcodePrinter = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The POSTerminal provider
        /// <para>key: "POSTerminalProvider"</para>
        /// </summary>
        public static PosTerminalSettings PosTerminalSettings
        {
            get
            {
                // The provider and connection mode are stored as ints and cast back to enums here.
                // A stored number with no matching enum member still casts without error.
                return new PosTerminalSettings
                {
                    Provider = (POSTerminalProviders)WPF.Properties.Settings.Default.POSTerminalProvider,
                    BankAccount = WPF.Properties.Settings.Default.POSDefaultBank,
                    TerminalSerialNo = WPF.Properties.Settings.Default.TerminalSerialNo,
                    CommPort = WPF.Properties.Settings.Default.SerialPort,
                    ConnectionMode = (POSTerminalConnection)WPF.Properties.Settings.Default.ConnectionMode,
                    TcpSettings = new TcpSettings(WPF.Properties.Settings.Default.TerminalTcpHost, WPF.Properties.Settings.Default.TerminalTcpPort),
                };
            }
            set
            {
                WPF.Properties.Settings.Default.POSTerminalProvider = (int)value.Provider;
                WPF.Properties.Settings.Default.POSDefaultBank = value.BankAccount;
                WPF.Properties.Settings.Default.TerminalSerialNo = value.TerminalSerialNo;
                WPF.Properties.Settings.Default.SerialPort = value.CommPort;
                WPF.Properties.Settings.Default.ConnectionMode = (int)value.ConnectionMode;

                //Tcp Settings
                WPF.Properties.Settings.Default.TerminalTcpHost = value.TcpSettings.Host;
                WPF.Properties.Settings.Default.TerminalTcpPort = value.TcpSettings.Port;

                WPF.Properties.Settings.Default.Save();
            }
        }

        public static ProxyServerSettings ProxyServerSettings
        {
            get
            {
                // Defaults cover unset settings. A null proxy URL becomes empty, a null probe URL
                // becomes the Google home page, and a TTL of zero or less becomes 30 minutes. The
                // setter writes values as given, so a stored TTL of 0 still reads back as 30.
                return new ProxyServerSettings()
                {
                    ProxyServerUrl = WPF.Properties.Settings.Default.ProxyServerUrl ?? "",
                    InternetProbeUrl = WPF.Properties.Settings.Default.InternetProbeUrl ?? "https://www.google.com",
                    InternetCheckMode = (InternetCheckMode)WPF.Properties.Settings.Default.InternetCheckMode,
                    InternetCacheTtlMinutes = WPF.Properties.Settings.Default.InternetCacheTtlMinutes > 0 ? WPF.Properties.Settings.Default.InternetCacheTtlMinutes : 30,
                };
            }
            set
            {
                WPF.Properties.Settings.Default.ProxyServerUrl = value.ProxyServerUrl;
                WPF.Properties.Settings.Default.InternetProbeUrl = value.InternetProbeUrl;
                WPF.Properties.Settings.Default.InternetCheckMode = (int)value.InternetCheckMode;
                WPF.Properties.Settings.Default.InternetCacheTtlMinutes = value.InternetCacheTtlMinutes;
                WPF.Properties.Settings.Default.Save();
            }
        }

        /// <summary> The pole display port
        /// <para>key: "PoleDisplayPort"</para>
        /// </summary>
        public static string PoleDisplayPort
        {
            get { return WPF.Properties.Settings.Default.PoleDisplayPort; }
            set { WPF.Properties.Settings.Default.PoleDisplayPort = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The default pricing profile
        /// <para>key: "DefaultPriceProfileId"</para>
        /// </summary>
        public static int DefaultPriceProfileIdOld
        {
            get { return WPF.Properties.Settings.Default.DefaultPriceProfileId; }
            set { WPF.Properties.Settings.Default.DefaultPriceProfileId = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The default print size
        /// <para>key: "DefaultPrintSize"</para>
        /// </summary>
        public static int DefaultPrintSize
        {
            get
            {
                return WPF.Properties.Settings.Default.DefaultPrintSize;
            }
            set { WPF.Properties.Settings.Default.DefaultPrintSize = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The default supply store
        /// <para>key: "DefaultSupplyStore"</para>
        /// </summary>
        public static int DefaultSupplyStoreOld
        {
            get { return WPF.Properties.Settings.Default.DefaultSupplyStore; }
            set { WPF.Properties.Settings.Default.DefaultSupplyStore = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The default department
        /// <para>key: "DefaultDepartment"</para>
        /// </summary>
        public static int DefaultDepartmentOld
        {
            get { return WPF.Properties.Settings.Default.DefaultDepartment; }
            set { WPF.Properties.Settings.Default.DefaultDepartment = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The number of days to be used in getting item history
        /// <para>key: "PurchaseHistoryDays"</para>
        /// </summary>
        public static int PurchaseHistoryDays
        {
            get { return WPF.Properties.Settings.Default.PurchaseHistoryDays; }
            set { WPF.Properties.Settings.Default.PurchaseHistoryDays = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> True if the price-checker mode is on
        /// <para>key: "PriceChecker"</para>
        /// </summary>
        public static bool PriceChecker
        {
            get { return WPF.Properties.Settings.Default.PriceChecker; }
            set { WPF.Properties.Settings.Default.PriceChecker = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The stock minimum delay
        /// <para>key: "StockNotificationDelay"</para>
        /// </summary>
        public static DateTime StockNotificationDelay
        {
            get { return WPF.Properties.Settings.Default.StockNotificationDelay; }
            set { WPF.Properties.Settings.Default.StockNotificationDelay = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The outlet id - mainly for people that have stock but do not access the foundation level screens
        /// <para>key: "StockOutletId"</para>
        /// </summary>
        public static int StockOutletId
        {
            // This, and every int or bool property backed by Current.Properties below, throws on
            // read until a value has been assigned in this run. Assign 0 or false first where
            // there is no real value yet.
            get { return (int)(Current.Properties["StockOutletId"]); }
            set { Current.Properties["StockOutletId"] = value; }
        }

        //---> These next values are editable <--- //
        /// <summary> The current software licence
        /// <para>key: "licence"</para>
        /// </summary>
        public static ValbeVan.Permit.Models.License Licence
        {
            get { return (ValbeVan.Permit.Models.License)(Current.Properties["licence"]); }
            set { Current.Properties["licence"] = value; }
        }

        /// <summary> The value is true if we have a prefered profile
        /// <para>key: "priceprofileactive"</para>
        /// </summary>
        public static bool PriceProfileIsActive
        {
            // Unlike the settings-backed properties, these keys are not saved, so they start unset
            // again after a restart.
            get { return (bool)(Current.Properties["priceprofileactive"]); }
            set { Current.Properties["priceprofileactive"] = value; }
        }

        /// <summary> Company brand
        /// <para>key: "brandid"</para>
        /// </summary>
        public static int BrandId
        {
            get { return (int)Current.Properties["brandid"]; }
            set { Current.Properties["brandid"] = value; }
        }

        /// <summary> Payroll id
        /// <para>key: "payrollid"</para>
        /// </summary>
        public static int PayrollId
        {
            get { return (int)Current.Properties["payrollid"]; }
            set { Current.Properties["payrollid"] = value; }
        }

        /// <summary> Request Store Id
        /// <para>key: "requeststoreid"</para>
        /// </summary>
        public static int RequestStoreId
        {
            get { return (int)Current.Properties["requeststoreid"]; }
            set { Current.Properties["requeststoreid"] = value; }
        }

        /// <summary> Current lay-away id
        /// <para>key: "layawayid"</para>
        /// </summary>
        public static int LayAwayId
        {
            get { return (int)Current.Properties["layawayid"]; }
            set { Current.Properties["layawayid"] = value; }
        }
        /// <summary> Store movement transaction id
        /// <para>key: "transactionid"</para>
        /// </summary>
        public static int TransactionId
        {
            get { return (int)Current.Properties["transactionid"]; }
            set { Current.Properties["transactionid"] = value; }
        }

        /// <summary> Current invoice id
        /// <para>key: "invoiceid"</para>
        /// </summary>
        public static int InvoiceId
        {
            get { return (int)Current.Properties["invoiceid"]; }
            set { Current.Properties["invoiceid"] = value; }
        }

        /// <summary> Current order id
        /// <para>key: "orderid"</para>
        /// </summary>
        public static int OrderId
        {
            get { return (int)Current.Properties["orderid"]; }
            set { Current.Properties["orderid"] = value; }
        }

        /// <summary> Current price profile id
        /// <para>key: "priceprofileid"</para>
        /// </summary>
        public static int PriceProfileId
        {
            get { return (int)Current.Properties["priceprofileid"]; }
            set { Current.Properties["priceprofileid"] = value; }
        }

        /// <summary> Current Appointment id
        /// <para>key: "appointmentid"</para>
        /// </summary>
        public static int AppointmentId
        {
            get { return (int)Current.Properties["appointmentid"]; }
            set { Current.Properties["appointmentid"] = value; }
        }

        /// <summary> After this sale, if it is for appointments (services) (session started from appointment screen), go back to the appointment screen with this true
        /// <para>key: "back2appointment"</para>
        /// </summary>
        public static bool BackToAppointment
        {
            // This cast throws if the key is unset, so code that reads it after every sale needs
            // it set to false when the sale does not start from the appointment screen.
            get { return (bool)Current.Properties["back2appointment"]; }
            set { Current.Properties["back2appointment"] = value; }
        }

        /// <summary> The last past due notification message
        /// <para>key: "DailyNotificationDate"</para>
        /// </summary>
        public static DateTime DailyNotificationDate
        {
            get { return WPF.Properties.Settings.Default.DailyNotificationDate; }
            set { WPF.Properties.Settings.Default.DailyNotificationDate = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The last opened/used purchase store
        /// <para>key: "LastPurchaseStore"</para>
        /// </summary>
        public static int LastPurchaseStore
        {
            get { return WPF.Properties.Settings.Default.LastPurchaseStore; }
            set { WPF.Properties.Settings.Default.LastPurchaseStore = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The last opened/used store transfer from-store
        /// <para>key: "LastStoreTransferFromStore"</para>
        /// </summary>
        public static int LastStoreTransferFromStore
        {
            get { return WPF.Properties.Settings.Default.LastStoreTransferFromStore; }
            set { WPF.Properties.Settings.Default.LastStoreTransferFromStore = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The last opened/used store transfer to-store
        /// <para>key: "LastStoreTransferToStore"</para>
        /// </summary>
        public static int LastStoreTransferToStore
        {
            get { return WPF.Properties.Settings.Default.LastStoreTransferToStore; }
            set { WPF.Properties.Settings.Default.LastStoreTransferToStore = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The last opened/used outlet transfer store
        /// <para>key: "LastOutletTransferStore"</para>
        /// </summary>
        public static int LastOutletTransferStore
        {
            get { return WPF.Properties.Settings.Default.LastOutletTransferStore; }
            set { WPF.Properties.Settings.Default.LastOutletTransferStore = value; WPF.Properties.Settings.Default.Save(); }
        }

        /// <summary> The pending stock transfer to another store
        /// <para>key: "move"</para>
        /// </summary>
        public static Move Move
        {
            get { return (Move)(Current.Properties["move"]); }
            set { Current.Properties["move"] = value; }
        }

        /// <summary> The currently reprinted invoice
        /// <para>key: "invoice"</para>
        /// </summary>
        public static Invoice Invoice
        {
            get { return (Invoice)(Current.Properties["invoice"]); }
            set { Current.Properties["invoice"] = value; }
        }

        public static string DevKey { get { return "DEV_KEY_PLACEHOLDER"; } }
        public static bool LabMode { get; internal set; }
        public static string WebViewLink { get; set; }

        /// <summary>
        /// FindResource throws if no resource with this key can be found. The "as" cast returns
        /// null if the resource exists but is not a Style.
        /// </summary>
        public static Style SuccessButtonStyle { get { return Current.FindResource("btnSuccess") as Style; } }
        public static Style WarningButtonStyle { get { return Current.FindResource("btnWarning") as Style; } }
        public static Style DangerButtonStyle { get { return Current.FindResource("btnDanger") as Style; } }
        public static Style InfoButtonStyle { get { return Current.FindResource("btnInfo") as Style; } }
        public static Style LightButtonStyle { get { return Current.FindResource("btnLight") as Style; } }
        public static Style CheckoutButtonStyle { get { return Current.FindResource("btnCheckout") as Style; } }
        public static Style CheckoutInfoButtonStyle { get { return Current.FindResource("btnCheckoutInfo") as Style; } }

        /// <summary>
        /// Only the message text is shown; the stack trace and inner exceptions are dropped.
        /// </summary>
        public static MessageBoxResult Alert(Exception ex)
        {
            return Alert(ex.Message);
        }
        public static MessageBoxResult Alert(string message)
        {
            // This overload returns None instead of throwing when the dialog cannot be shown. The
            // other overloads let such exceptions reach the caller.
            try
            {
                return ModernDialog.ShowMessage(message, "ValbeVan Biz", MessageBoxButton.OK, null);
            }
            catch (Exception)
            {
            }

            return MessageBoxResult.None;
        }

        public static MessageBoxResult Alert(string message, string title)
        {
            // " - ValbeVan Biz" is added after the caller's title. For example, "Stock" is shown
            // as "Stock - ValbeVan Biz".
            return ModernDialog.ShowMessage(message, title + " - ValbeVan Biz", MessageBoxButton.OK, null);
        }

        public static MessageBoxResult Alert(string message, MessageBoxButton buttons)
        {
            return ModernDialog.ShowMessage(message, "ValbeVan Biz", buttons, null);
        }

        public static MessageBoxResult Alert(string message, string title, MessageBoxButton buttons)
        {
            return ModernDialog.ShowMessage(message, title + " - ValbeVan Biz", buttons, null);
        }

        /// <summary>
        /// Checks if the given string is a formattable number
        /// </summary>
        /// <param name="text">The text to check</param>
        /// <returns>False if the string cannot be formatted to a number</returns>
        public static bool IsNumeric(string text)
        {
            decimal num;
            // Parsing uses the current culture, so the decimal separator depends on the machine's
            // regional settings. Null or empty text returns false.
            return Decimal.TryParse(text, out num);
        }

        public static int ConvertInt(string txt)
        {
            try
            {
                // A null string gives 0 without an exception. Text that is not a whole number,
                // such as "12.5", or is out of int range also gives 0, so a result of 0 does not
                // show whether the input was valid.
                return Convert.ToInt32(txt);
            }
            catch
            {
                return 0;
            }
        }

        public static decimal ConvertDecimal(string txt)
        {
            try
            {
                // As with ConvertInt, null, unparsable or overflowing text all give 0, and the
                // current culture decides the separators.
                return Convert.ToDecimal(txt);
            }
            catch { return 0M; }
        }

        public static double ConvertDouble(string txt)
        {
            try
            {
                // Null or unparsable text gives 0.0, and parsing follows the current culture.
                return Convert.ToDouble(txt);
            }
            catch
            {
                return 0.0;
            }
        }

        public static bool IsDate(string text)
        {
            try
            {
                DateTime date;
                // TryParse does not throw on bad input, including null. It returns false, and the
                // result depends on the current culture's date formats.
                return DateTime.TryParse(text, out date);
            }
            catch
            {
                return false;
            }
        }

        public static void Log<T>(string text, T model, LogType type = LogType.Info)
        {
            // The model is turned into text with Shared.ObjectToString and added after the
            // message, separated by one space.
            Log(text + " " + Shared.ObjectToString(model), type);
        }

        public static void Log(string text, LogType type = LogType.Info)
        {
            // The same time value is used for the entry's timestamp and for picking the day's
            // file, so an entry written just before midnight still goes into the file for the day
            // in its own timestamp.
            var time = Shared.Now;
            // One file per day: the {0} in LogPath takes six digits, two each for year, month and
            // day, so every entry written on the same day goes to the same file. The last argument
            // appends to that file instead of replacing it.
            Shared.WriteToFile($"{time:yyy-MM-dd HH:mm:ss} [{type}] {text}", string.Format(LogPath, time.ToString("yyMMdd")), true);
        }

        public static void Restart()
        {
            Current.Shutdown();
            // The order matters. Shutdown asks WPF to close this instance, then Windows Forms
            // starts a new copy of the program with the same command line.
            System.Windows.Forms.Application.Restart();
        }
    }

    public class RefreshEventArgs : EventArgs
    {
        private Type type;
        public Type Type { get { return type; } }
        /// <summary>
        /// Type.GetType returns null when the name cannot be resolved. A name without assembly
        /// qualification is only looked up in the calling assembly and mscorlib, so Type can be
        /// null here.
        /// </summary>
        public RefreshEventArgs(string type) { this.type = Type.GetType(type); }
        public RefreshEventArgs(Type type) { this.type = type; }
    }
}
