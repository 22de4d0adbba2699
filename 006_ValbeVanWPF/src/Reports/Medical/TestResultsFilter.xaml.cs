/*
 * A modal dialog for a numeric from/to pair entered as text. On Submit, entries that are not
 * numeric are replaced with defaults instead of being rejected, so the dialog closes with a true
 * result either way.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Medical
{
    /// <summary>
    /// Interaction logic for TestResultsFilter.xaml
    /// </summary>
    public partial class TestResultsFilter : ModernDialog
    {
        public TestResultsFilter()
        {
            InitializeComponent();
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When a box is blank or not numeric, the defaults give a span of 0 to 200.
                if (!App.IsNumeric(txtFrom.Text))
                {
                    txtFrom.Text ="0";
                }
                if (!App.IsNumeric(txtTo.Text))
                {
                    txtTo.Text = "200";
                }
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
