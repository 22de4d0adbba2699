/*
 * Edits the printer name, page width and copy count for either the receipt printer or the barcode
 * printer, and saves them into the application settings file on submit. The second constructor
 * unpacks an existing PrintSettings into the first. Submission validates the text fields, builds a
 * fresh PrintSettings through Model, and offers a test print for the receipt printer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for PrinterDialog.xaml
    /// </summary>
    public partial class PrinterDialog
    {
        /// <summary>
        /// Decides which settings slot Submit writes to and whether a test receipt is offered.
        /// </summary>
        private readonly bool _isBarcode;

        public PrinterDialog(IEnumerable<string> printers, string printerName, int pageWidth, int copies = 1, bool isBarcode = false)
        {
            InitializeComponent();
            _isBarcode = isBarcode;
            cmbPrinters.ItemsSource = printers;
            cmbPrinters.Text = printerName;
            txtPageWidth.Text = pageWidth.ToString();
            cmbCopies.Text = copies.ToString();
            // In barcode mode the width and copies panels keep their markup visibility; in receipt
            // mode width is shown, and copies only for owners.
            if (!isBarcode)
            {
                cvWidth.Visibility = Visibility.Visible;
                cvCopies.Visibility = App.CurrentUser.HasRole(Roles.Owner)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            Buttons = new[]
            {
                new Button {Content = "Submit", IsDefault = true},
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// A null receiptPrinter gives a null name, page width 0 and one copy.
        /// </summary>
        public PrinterDialog(IEnumerable<string> printers, PrintSettings receiptPrinter, bool isBarcode = false)
            : this(printers, receiptPrinter?.Name, (int) (receiptPrinter?.PageWidth ?? 0), (int) (receiptPrinter?.Copies ?? 1),
                isBarcode)
        {
        }

        /// <summary>
        /// Builds a new object from the current text on every read; Convert.ToInt16 throws for text
        /// outside the Int16 range, such as 40000, and Submit_Click catches that and shows the
        /// message.
        /// </summary>
        private PrintSettings Model => new PrintSettings
        {
            Name = cmbPrinters.Text,
            PageWidth = Convert.ToInt16(txtPageWidth.Text),
            Copies = Convert.ToInt16(cmbCopies.Text)
        };

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var err = new List<string>();
                // Errors are collected so that all of them appear together, joined by newlines.
                if (string.IsNullOrEmpty(cmbPrinters.Text)) err.Add("Please select or enter a printer name");
                if (!App.IsNumeric(txtPageWidth.Text))
                    err.Add("Please enter a valid page width");

                if (err.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, err));

                // Non-numeric copies text falls back to 1 instead of raising an error.
                if (!App.IsNumeric(cmbCopies.Text)) cmbCopies.Text = "1";

                if (_isBarcode)
                {
                    App.AppSettings.BarcodePrinter = Model;
                    Shared.SettingsFile.Save(App.AppSettings);
                }
                else
                {
                    App.AppSettings.ReceiptPrinter = Model;
                    Shared.SettingsFile.Save(App.AppSettings);

                    if (App.Alert("Settings saved, would you like to print a test receipt?", MessageBoxButton.YesNo) ==
                        MessageBoxResult.Yes)
                    {
                        // Prints with the settings just saved and the current user's name.
                        Shared.PrintTestReceipt(App.AppSettings.ReceiptPrinter, App.CurrentUser.Username);
                    }
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
