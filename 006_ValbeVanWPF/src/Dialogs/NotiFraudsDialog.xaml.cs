/*
 * Shows the transactions it is given in a list and closes with a true result on Submit. NewCount
 * reports how many were passed in.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class NotiFraudsDialog : ModernDialog
    {
        public NotiFraudsDialog(System.Collections.Generic.List<Transaction> items)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            lst.ItemsSource = items;
        }

        /// <summary>
        /// Casts ItemsSource back to the list the constructor set, so the count is of all items
        /// given, not of any selection.
        /// </summary>
        public int NewCount => ((System.Collections.Generic.List<Transaction>)lst.ItemsSource).Count;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
