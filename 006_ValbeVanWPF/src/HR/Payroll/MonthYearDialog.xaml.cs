using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class MonthYearDialog : ModernDialog
    {
        public MonthYearDialog()
        {
            InitializeComponent();
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public DateTime Model
        {
            // The day is fixed at 28 so every month, February included, gives a valid date, e.g.
            // month 2 and year 2024 give 28/2/2024. Parsing uses a fixed day-first culture, so the
            // string is read the same way whatever the current culture is.
            get { return Convert.ToDateTime(string.Format("28/{0}/{1}", cmbMonths.Text, cmbYears.Text), CultureInfo.GetCultureInfo("en-GB")); }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // Both checks run before failing so the user sees every missing choice in one
                // message.
                if (cmbMonths.SelectedIndex < 0) errors.Add("Please select a month from the list");
                if (cmbYears.SelectedIndex < 0) errors.Add("Please select a year from the list");
                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                DialogResult = true;

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
