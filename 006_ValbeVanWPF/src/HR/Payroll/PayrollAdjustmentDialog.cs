/*
 * Builds bonus or deduction records from a dialog for one staff member or, when index 0 is
 * selected, for every listed staff member with a positive StaffId. Submit_Click checks each input
 * and sets DialogResult only when all checks pass. The caller then reads Models and saves the
 * list. When editing, the caller sets AdjustmentId first, and that id is copied into every
 * generated record.
 */
using ValbeVan.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for AdjustmentDialog.xaml
    /// </summary>
    public partial class PayrollAdjustmentDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public PayrollAdjustmentDialog()
        {
            InitializeComponent();
            Buttons = new[]
            {
                new Button {Content = "Submit", IsDefault = true},
                CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Stays 0 for new records unless the caller assigns the edited record's id.
        /// </summary>
        public int AdjustmentId { get; set; }

        public List<ValbeVan.Entities.PayrollAdjustment> Models
        {
            get
            {
                // A selection of 0 takes all staff with StaffId > 0. In the edit path the list
                // holds only the edited staff member, so this yields just that person. Type index
                // 0 fills Credit and index 1 fills Debit. For example, "250" with type 1 gives
                // Credit 0 and Debit 250. The list is built eagerly, and ItemsSource must be a
                // List.
                return (cmbStaffs.SelectedIndex == 0 ? ((List<ValbeVan.Entities.PayrollStaff>)cmbStaffs.ItemsSource).Where(x => x.StaffId > 0).ToList() : new[] { (ValbeVan.Entities.PayrollStaff)cmbStaffs.SelectedItem }.ToList())
                    .Select(x => new ValbeVan.Entities.PayrollAdjustment
                    {
                        AdjustmentId = AdjustmentId,
                        StaffId = x.StaffId,
                        Remarks = txtRemarks.Text,
                        Credit = cmbType.SelectedIndex == 0 ? Convert.ToDecimal(txtAmount.Text) : 0,
                        Debit = cmbType.SelectedIndex == 1 ? Convert.ToDecimal(txtAmount.Text) : 0,
                        Date = txtDate.SelectedDate.Value,
                        EnteredBy = App.CurrentUser.Username,
                        EnteredOn = Shared.Now
                    }).ToList();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (cmbStaffs.SelectedIndex < 0)
                {
                    errors.Add("Please select a staff from the list");
                }
                if (string.IsNullOrEmpty(txtRemarks.Text))
                {
                    errors.Add("please enter some remarks");
                }
                if (cmbType.SelectedIndex < 0)
                {
                    errors.Add("Please select a type from the list");
                }
                // Only the numeric form of the amount is checked. There is no sign or range check
                // here.
                if (!App.IsNumeric(txtAmount.Text))
                {
                    errors.Add("please enter a valid no of days");
                }
                // Tests the picker's Text, while Models reads SelectedDate.Value.
                if (string.IsNullOrEmpty(txtDate.Text))
                {
                    errors.Add("please select an effective date");
                }

                // All messages are joined into one alert. The dialog stays open because
                // DialogResult is not set.
                if (errors.Any())
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
