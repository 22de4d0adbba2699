/*
 * Shows a dialog that prints a barcode ticket for one product. The constructor keeps the
 * description, price and barcode image. The Export Barcode button passes them to a
 * BarcodeDocument, which prints to the barcode printer named in App.AppSettings. A successful
 * print closes the dialog with DialogResult true; any failure is shown through App.Alert and
 * leaves the dialog open.
 */
using System;
using System.Linq;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class BarcodeDialog : ModernDialog
    {
        private readonly string _description;
        private readonly decimal _price;
        private readonly System.Drawing.Bitmap _barcodeImage;

        public BarcodeDialog(string title, string description, decimal price, System.Drawing.Bitmap barcodeImage)
        {
            InitializeComponent();
            Title = title;
            _description = description;
            _price = price;
            _barcodeImage = barcodeImage;

            Buttons = new[]
            {
                new System.Windows.Controls.Button
                {
                    Content = "Export Barcode",
                    IsDefault = true
                },
                CancelButton
            };
            // The Export Barcode button is the first entry of Buttons, so this wires that button
            // and not the cancel button.
            Buttons.First()
                .Click += Submit_Click;
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                using (var doc = new BarcodeDocument
                {
                    BarcodeData = _barcodeImage,
                    Data = new BarcodeData
                    {
                        Price = _price,
                        Product = _description
                    },
                    Pagewidth = 24,
                    PrinterName = App.AppSettings.BarcodePrinter.Name,
                    PrintMode = BarcodePrintMode.TicketBarcode
                })
                {
                    // Copies is set only when the copies box validates; a quantity outside the
                    // Int16 range makes Convert.ToInt16 throw, and the catch reports it.
                    if (txtCopies.IsValid)
                        doc.Copies = Convert.ToInt16(txtCopies.Quantity);
                    doc.Print();
                    doc.Dispose();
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
