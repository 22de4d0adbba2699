/*
 * A modal dialog that shows a list of choices in a combo box, preselects the first one and exposes
 * the pick through SelectedItem. Submit will not close the dialog until both txtFrom and txtTo
 * hold text; otherwise it shows the reason through App.Alert.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports
{
    /// <summary>
    /// Interaction logic for DateSelectFilter.xaml
    /// </summary>
    public partial class DateSelectFilter : ModernDialog
    {
        public DateSelectFilter(string title, IEnumerable<ListItem> list)
        {
            InitializeComponent();
            this.Title = title;
            // ToList gives the combo box a materialized list rather than a lazy sequence, and
            // SelectedIndex 0 preselects the first entry.
            cmb.ItemsSource = list.ToList();
            cmb.SelectedIndex = 0;
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }

        /// <summary>
        /// The cast assumes the combo holds ListItem instances; a combo with nothing selected
        /// yields null.
        /// </summary>
        public ListItem SelectedItem { get { return (ListItem)cmb.SelectedItem; } }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text)) throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text)) throw new InvalidOperationException("Please enter an end date");
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
