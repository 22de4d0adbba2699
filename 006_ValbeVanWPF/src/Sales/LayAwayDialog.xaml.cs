/*
 * Lists the saved lay-away entries for the current staff member, optionally only those from one
 * LayawaySource. It returns the chosen entry through LayAway once Submit confirms that a row is
 * selected.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales
{
    public partial class LayAwayDialog : ModernDialog
    {
        public LayAwayDialog(Repository.Stocks rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            // ToList runs the query once, so the list is a snapshot taken when the dialog opens.
            lst.ItemsSource = rep.GetLayAways(App.CurrentUser.StaffId).ToList();
        }

        public LayAwayDialog(Repository.Stocks rep, LayawaySource source)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            lst.ItemsSource = rep.GetLayAways(App.CurrentUser.StaffId, source).ToList();
        }

        /// <summary>
        /// This is null until a row is selected. Callers read it after a true result, by which
        /// point Submit has checked the selection.
        /// </summary>
        public LayAway LayAway => (LayAway)lst.SelectedItem;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a saved list");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
