/*
 * Lets the user pick a store in a modal dialog. Submit closes it with a true DialogResult without
 * any check, and Model returns the selected item cast to Store.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    
    public partial class RequestStoreDialog : ModernDialog
    {
        public RequestStoreDialog()
        {
             InitializeComponent();
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };

            Buttons.First().Click += Submit_Click; 
        }


        /// <summary>
        /// Null when nothing is selected, because Submit does not require a choice.
        /// </summary>
        public Store Model
        { get { return (Store)cmbStores.SelectedItem; } }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {  this.DialogResult = true; }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
