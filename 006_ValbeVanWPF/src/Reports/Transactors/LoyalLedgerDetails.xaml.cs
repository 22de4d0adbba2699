/*
 * Dialog showing sale lines that a caller places in its list, with one print action that sends
 * them as landscape rows.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for LoyalLedgerDetails.xaml
    /// </summary>
    public partial class LoyalLedgerDetails
    {
        public LoyalLedgerDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A caller may set this text; the print below uses its own fixed report name.
        /// </summary>
        public string ReportTilte { get; set; }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cast requires Sale items in ItemsSource, or it throws into the alert. Each
                // row's filter text pairs its receipt number with its entry time, and the mode is
                // always Print.
                Common.Print("LoyalLedgerDetails", ((IEnumerable<Sale>)this.lst.ItemsSource).Select(x => new ReportData()
                {
                    Product = x.Description,
                    Quantity = x.Quantity,
                    Price = x.Price,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    Filter = $"{x.ReceiptNo} on {x.EnteredOn:dd MMM yyy HH:mm}"
                }), PrintMode.Print, PrintOrientations.Landscape, PrintSize.Continous);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


    }
}
