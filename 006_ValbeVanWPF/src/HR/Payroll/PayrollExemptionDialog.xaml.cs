/*
 * Dialog for entering a payroll exemption for one staff member or for every staff member in its
 * combo box. The caller fills cmbStaffs. Submit checks the staff, remarks, type and date and sets
 * DialogResult true. The caller then reads Models to get one PayrollExemption per affected staff
 * member, all sharing the same remarks, type, date and entry stamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows.Controls;
using System.Windows;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for ExemptionDialog.xaml
    /// </summary>
    public partial class PayrollExemptionDialog : ModernDialog
    {
        public PayrollExemptionDialog()
        {
            InitializeComponent();

            this.Buttons = new Button[] { new Button{Content="Submit",IsDefault=true}, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Zero for a new exemption and the existing Id when editing. It is copied into every
        /// generated record.
        /// </summary>
        public int ExemptionId { get; set; }

        public IEnumerable<PayrollExemption> Models
        {
            get {
                // Index 0 means all staff. With the list from PayrollExemptions.GetStaffs, the
                // first entry is the StaffId -1 placeholder, so the filter drops it and yields one
                // record per real staff member. In edit mode the combo holds only the exemption's
                // own staff member, so the same branch yields exactly one record.
                if (cmbStaffs.SelectedIndex == 0) {
                    // The Select is lazy, so the controls and Shared.Now are read when the result
                    // is enumerated, not when Models is read.
                    return ((IEnumerable<PayrollStaff>)cmbStaffs.ItemsSource).Where(x => x.StaffId > 0)
                        .Select(x => new PayrollExemption {
                            Id = ExemptionId,
                            StaffId = x.StaffId,
                            Description = txtRemarks.Text,
                            TypeId = cmbType.SelectedIndex,
                            Date = txtDate.SelectedDate.Value,
                            EnteredBy = App.CurrentUser.Username,
                            EnteredOn = Shared.Now,
                        });
                }

                return new[] {
                    new PayrollExemption {
                        Id = ExemptionId,
                        StaffId = ((PayrollStaff)cmbStaffs.SelectedItem).StaffId,
                        Description = txtRemarks.Text,
                        TypeId = cmbType.SelectedIndex,
                        Date = txtDate.SelectedDate.Value,
                        EnteredBy = App.CurrentUser.Username,
                        EnteredOn = Shared.Now,
                    }
                };
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                var message = new List<string>();
                if (cmbStaffs.SelectedIndex < 0) {
                    message.Add("Please select a staff from the list");
                }

                if (string.IsNullOrEmpty(txtRemarks.Text)) {
                    message.Add("please enter some remarks");
                }

                if (cmbType.SelectedIndex < 0) {
                    message.Add("Please select a type from the list");
                }

                if (string.IsNullOrEmpty(txtDate.Text)) {
                    message.Add("please select an effective date");
                }

                if (message.Count > 0) {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, message));
                }

                DialogResult = true;
            } catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
