/*
 * Lets the user pick one or more staff members who checked a stock recount. The caller passes the
 * candidates, shows the dialog and reads CheckerIds after a true DialogResult. CheckerIds is
 * computed from the list box's current selection each time and is not stored.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class RecountDialog : ModernDialog
    {
        public RecountDialog(System.Collections.Generic.List<ListItem> staffs)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            lstStaffs.ItemsSource = staffs;
        }

        /// <summary>
        /// Lazily evaluated on each enumeration, so it reflects the selection at the moment it is
        /// read. The cast expects every selected item to be a ListItem.
        /// </summary>
        public System.Collections.Generic.IEnumerable<int> CheckerIds => lstStaffs.SelectedItems.Cast<ListItem>().Select(x => x.Id);

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty selection is refused, so a true DialogResult always comes with at least
                // one checker id.
                if (lstStaffs.SelectedItems.Count == 0)
                    throw new InvalidOperationException("Please select who checked the count");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
