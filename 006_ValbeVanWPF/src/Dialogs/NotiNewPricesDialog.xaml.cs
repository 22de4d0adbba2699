/*
 * Lists products whose prices changed and lets the user sort the list by column, mark selected
 * entries as resolved, or print a price tag for one entry. Every list change goes through the
 * Models property, which stores the list in the models field and rebinds the ListView. Resolving
 * sends the selected Ids to the repository, stores the new-price count in NewCount, and closes the
 * dialog as accepted. The two print handlers use the single selected item: one prints a barcode
 * label and the other a receipt-sized tag.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static ValbeVan.Shared;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for NotiNewPricesDialog.xaml
    /// </summary>
    public partial class NotiNewPricesDialog : ModernDialog
    {
        /// <summary>
        /// Holds the current sort direction between header clicks; _path below holds the sort
        /// column.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;
        protected List<LastPriceDateView> models;

        public NotiNewPricesDialog(List<LastPriceDateView> models)
        {
            InitializeComponent();
            Models = models;
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Both fields are passed by ref so the sorting helper can update the column and
            // direction it was given on each click.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        /// <summary>
        /// Filled from the repository after a resolve; it stays 0 if the dialog closes without one.
        /// </summary>
        public int NewCount { get; private set; }

        protected List<LastPriceDateView> Models
        {
            get => models;
            set
            {
                models = value;
                // Clearing ItemsSource first forces a rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void lResolve_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // This local models is the selected subset and hides the field of the same
                    // name; every selected row is resolved, not only the focused one.
                    var models = lst.SelectedItems.Cast<LastPriceDateView>();
                    if (App.Alert("Are you sure you want to remove the selected product(s)", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Repository.Misc.ResolvePriceNotifications(models.Select(x => x.Id).ToArray());
                        // The count is read again after resolving, so NewCount reflects what the
                        // repository holds after the change.
                        NewCount = ValbeVan.Repository.Misc.GetNewPriceCount();
                        DialogResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Selected transactions could not be resolved, " + ex.Message);
            }
        }

        private void PrintPriceTag(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (LastPriceDateView)lst.SelectedItem;
                    // The menu item's Uid carries the print mode as a number, which is parsed and
                    // cast to BarcodePrintMode.
                    var mode = (ValbeVan.Common.Enums.BarcodePrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                    decimal price = model.Price;
                    short copies = 1;
                    // Price profiles are offered in the picker as ListItems built from each
                    // profile's Id and description.
                    var profiles = GetPriceProfiles(true).Select(x => new ListItem() { Id = x.ProfileId, Description = x.Description }).ToList();
                    var picker = new Admin.Products.BarcodePrintDialog(mode, profiles);
                    picker.ShowDialog();
                    if (picker.DialogResult.GetValueOrDefault())
                    {
                        copies = picker.Copies;
                        // A chosen profile (Id above 0) replaces the list price with the first
                        // price returned for this product under that profile; if none is returned,
                        // the list price stays. For example, profile 2 returning 4.50 then 5.00
                        // prints 4.50.
                        if (picker.ProfileId > 0)
                        {
                            var profilePrices = GetProfilePriceByProfile(model.ProductId, picker.ProfileId).ToList();
                            if (profilePrices.Count() > 0)
                            {
                                price = profilePrices.First().Price;
                            }
                        }
                        using (var document = new BarcodeDocument()
                        {
                            BarcodeData = new System.Drawing.Bitmap(Shared.GenerateBarcode(model.Code, true)),
                            Pagewidth = 24,
                            PrinterName = App.AppSettings.BarcodePrinter.Name,
                            PrintMode = mode,
                            Data = new BarcodeData()
                            {
                                Product = model.Description,
                                Price = price,
                            }
                        })
                        {
                            document.Copies = copies;
                            document.Print();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void PrintPriceTagReceipt(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (LastPriceDateView)lst.SelectedItem;
                    var document = new ReportDocument("ReceiptPriceTag",
                        "".Split(',').Select(x => new ReportData()
                        {
                            Product = model.Description,
                            Price = model.Price,
                            BarcodeImage = ImageToByte(new System.Drawing.Bitmap(GenerateBarcode(model.Code, true))),
                        }))
                    {
                        // The receipt printer's settings supply the printer name and page width;
                        // this tag always uses the list price, with no profile lookup.
                        Action = ValbeVan.Common.Enums.PrintMode.Print,
                        Orientation = ValbeVan.Common.Enums.PrintOrientations.Auto,
                        Size = ValbeVan.Common.Enums.PrintSize.Small,
                        PrinterName = App.AppSettings.ReceiptPrinter.Name,
                        PageWidth = App.AppSettings.ReceiptPrinter.PageWidth
                    };
                    document.Print();
                    document.Dispose();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
