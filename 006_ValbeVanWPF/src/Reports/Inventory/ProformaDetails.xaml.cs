/*
 * Shows the line items of one proforma invoice in a list and prints them. The constructor builds
 * the window title and a report caption from the first item's invoice number, customer, entry date
 * and author, keeps a list copy of the items for printing, and binds the list to them. Print turns
 * each kept item into a ReportData row that carries that caption.
 */
namespace ValbeVan.WPF.Reports.Inventory
{
    #region NAMESPACES

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.Data;
    using ValbeVan.Common;
    using ValbeVan.Entities;
    using FirstFloor.ModernUI.Windows.Controls;

    #endregion

    /// <summary>
    ///     Interaction logic for ProformaDetails.xaml
    /// </summary>
    public partial class ProformaDetails
    {
        #region DECLARATIONS

        private readonly string _reportTitle;
        private readonly List<InvoiceItemView> _items;

        #endregion

        #region CONSTRUCTORS

        public ProformaDetails(IEnumerable<InvoiceItemView> items)
        {
            InitializeComponent();
            // First throws on an empty sequence, so callers must pass at least one item; only the
            // first item supplies the header details.
            var view = items.First();
            Title = "Proforma Invoice Details - " + view.InvoiceNo;
            _reportTitle =
                $"Invoice generated for {view.Customer} on {view.EnteredOn:dd MMM yyy} by {view.EnteredBy}";
            _items = items.ToList();
            lst.ItemsSource = items;
        }

        #endregion

        #region METHODS

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked menu item's Uid holds the numeric print mode; a non-numeric Uid
                // throws and the message is shown through App.Alert.
                Common.Print("ProformaDetails", _items.Select(x => new ReportData
                {
                    Product = x.Description,
                    Quantity = (double) x.Quantity,
                    Price = x.Price,
                    Gross = x.Amount,
                    Filter = _reportTitle,
                    Title = Title
                }), (ValbeVan.Common.Enums.PrintMode) Convert.ToInt16(((MenuItem) sender).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }
}
