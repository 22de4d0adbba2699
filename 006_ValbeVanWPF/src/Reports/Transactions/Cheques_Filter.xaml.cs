using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactions;

public partial class ChequesFilter
{
    public ChequesFilter()
    {
        this.InitializeComponent();

        // define the dialog buttons
        this.Buttons = [new Button { Content = "Submit", IsDefault = true }, this.CancelButton];

        // attach click event handler to first button (in this case it's the Submit button)
        this.Buttons.First().Click += this.Submit_Click;
    }

    private void Submit_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Checking Text catches an empty date picker, so the caller can read
            // SelectedDate.Value without a null check.
            if (string.IsNullOrEmpty(this.txtFrom.Text))
                throw new InvalidOperationException("Please enter a start date");

            if (string.IsNullOrEmpty(this.txtTo.Text))
                throw new InvalidOperationException("Please enter an end date");

            // close the dialog and set the according dialog result
            this.DialogResult = true;
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }
}
