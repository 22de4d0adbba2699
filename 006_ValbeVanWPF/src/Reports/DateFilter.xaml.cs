/*
 * A modal dialog that collects one optional date under a title supplied by the caller. The caller
 * presets or reads txtDate directly, because Submit only closes the dialog with a true result.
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
    /// Interaction logic for DateFilter.xaml
    /// </summary>
    public partial class DateFilter : ModernDialog
    {
        public DateFilter(string title, DateTime? date = null)
        {
            InitializeComponent();

            this.Title = title;
            txtDate.SelectedDate = date;
            // Replaces the dialog's buttons. Submit comes first and IsDefault makes Enter trigger
            // it; the stock cancel button comes second.
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }
        public IEnumerable<ListItem> Types { get; set; }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
