/*
 * Lets the user pick a payroll month and year and choose which calculations to run, and returns
 * that month's last day as the payroll date.
 */
namespace ValbeVan.WPF.HR.Payroll
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using FirstFloor.ModernUI.Windows.Controls;

    public partial class PayrollDateDialog
    {
        public PayrollDateDialog()
        {
            InitializeComponent();
            Buttons = new[]
                      {
                          new Button
                              {
                                  Content = "Submit",
                                  IsDefault = true
                              },
                          CancelButton
                      };
            // ReSharper disable once PossibleNullReferenceException
            Buttons.First().Click += Submit_Click;
            // Offers only last year, this year and next year, so index 1 is always the current
            // year.
            cmbYear.Items.Add(DateTime.Now.AddYears(-1).Year);
            cmbYear.Items.Add(DateTime.Now.Year);
            cmbYear.Items.Add(DateTime.Now.AddYears(1).Year);
            // Defaults to the previous month unless today is within 4 days of month end. On 10
            // March it picks February, and on 28 March it picks March; in early January it chooses
            // last December and index 0 for the year.
            var dt = DateTime.Now.AddDays(4).AddMonths(-1);
            cmbMonth.SelectedIndex = dt.Month - 1;
            cmbYear.SelectedIndex = (dt.Year == DateTime.Now.Year ? 1 : 0);
        }

        /// <summary>
        ///   Gets the payroll date.
        /// </summary>
        public DateTime Date
        {
            get
            {
                // Parses the first of the chosen month under the current culture; adding one month
                // and subtracting a day gives the month's end, so February 2024 yields 29 February
                // 2024.
                var dt = Convert.ToDateTime("01/" + cmbMonth.Text + "/" + cmbYear.Text);
                dt = dt.AddMonths(1).AddDays(-1);
                return dt.Date;
            }
        }

        // ReSharper disable once PossibleInvalidOperationException
        public bool CalculateTax => chkCalculateTax.IsChecked.Value;

        public bool CalculatePension => chkCalculatePension.IsChecked.Value;

        public bool CalculateAttendance => chkCalculateAttendance.IsChecked.Value;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
