/*
 * Shown after an order has been saved. It states how many items the order has and who receives it,
 * and offers buttons to print, export or email the order. The print, PDF and Excel buttons all go
 * through one Print(PrintMode) method, which flattens the order's items into report rows. The
 * email button builds a MailMessage to the recipient's address and sends it through SmtpClient.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for OrderConfirmDialog.xaml
    /// </summary>
    public partial class OrderConfirmDialog : ModernDialog
    {
        /// <summary>
        /// Supplied by the caller; its Recipient and OrderItems must be loaded because the
        /// constructor and Print read them directly.
        /// </summary>
        private readonly Order _order;

        public OrderConfirmDialog(Order order)
        {
            InitializeComponent();
            _order = order;

            // For example, an order with 3 items for a recipient named Acme reads "An order of 3
            // items was successfully saved for Acme."
            txMessage.Text = "An order of " + _order.OrderItems.Count() + " items was successfully saved for " + _order.Recipient.Name + ".\n\n"
                + "Use any of the buttons below to either print, export to pdf or send directly to the store by mail.";

            var printButton = GetButton("Export");
            var pdfButton = GetButton("PDF");
            var xlsButton = GetButton("Excel");
            var emailButton = GetButton("Email");

            printButton.Click += Print;
            pdfButton.Click += ExportPDF;
            xlsButton.Click += ExportExcel;
            emailButton.Click += SendEmail;

            CancelButton.Content = "Close";
            // Replaces the dialog's default buttons; this array sets the display order, with Close
            // last.
            Buttons = new[] { printButton, pdfButton, xlsButton, emailButton, CancelButton };
        }

        /// <summary>
        /// The left margin of 2 keeps a small gap between the buttons.
        /// </summary>
        private Button GetButton(string text)
        {
            return new Button
            {
                Content = text,
                Margin = new System.Windows.Thickness(2, 0, 0, 0)
            };
        }

        /// <summary>
        /// Builds one ReportData row per order item, sorted by product description. Each row
        /// repeats the recipient and order header fields, and the rows go to the "Order" report in
        /// portrait on A4, with the given mode.
        /// </summary>
        private void Print(PrintMode action)
        {
            try
            {
                Common.Print("Order", _order.OrderItems.OrderBy(x => x.Product.Description).Select(x => new ReportData
                {
                    Supplier = x.Order.Recipient.Name,
                    Address = x.Order.Recipient.Address,
                    EmailAddress = x.Order.Recipient.Email,
                    MobileNo = x.Order.Recipient.Phone,
                    Code = x.Product.Code,
                    Unit = x.Product.Unit,
                    Product = x.Product.Description,
                    Quantity = x.Quantity,
                    Date = x.Order.EnteredOn,
                    Username = x.Order.EnteredBy,
                    ReceiptNo = x.Order.OrderNo,
                    AgreedPriceString = x.AgreedPriceString,
                    Filter = x.Order.Remarks

                }), action, PrintOrientations.Portrait,
                PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// These three handlers differ only in the PrintMode they pass.
        /// </summary>
        private void Print(object sender, System.Windows.RoutedEventArgs e) => Print(PrintMode.Direct);

        private void ExportPDF(object sender, System.Windows.RoutedEventArgs e) => Print(PrintMode.ToPDF);

        private void ExportExcel(object sender, System.Windows.RoutedEventArgs e) => Print(PrintMode.ToExcel);

        private void SendEmail(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var email = new MailMessage
                {
                    From = new MailAddress("valbevan@vendor.example", App.Config.CompanyName),
                    IsBodyHtml = true
                };

                // MailAddress throws if the recipient's email is null, empty or malformed; the
                // catch below shows that message instead of sending.
                email.To.Add(new MailAddress(_order.Recipient.Email, _order.Recipient.Name));
                email.Subject = "Order #" + _order.OrderNo + " from " + App.Config.CompanyName;
                email.Body = "Here's a new order from " + App.Config.CompanyName;
                email.IsBodyHtml = true;

                var mailClient = new SmtpClient("valbevan@vendor.example")
                {
                    Credentials = new NetworkCredential("valbevan@vendor.example", "<SMTP_PASSWORD>")
                };
                // Send is synchronous, so the dialog is blocked until the server accepts the
                // message or fails.
                mailClient.Send(email);

                // Reached only when Send returns without throwing.
                App.Alert("Email sent!");
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
