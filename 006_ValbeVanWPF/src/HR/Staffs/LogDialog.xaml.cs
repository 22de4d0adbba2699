/*
 * Collects a new staff log entry in a modal dialog and saves it through the repository the caller
 * passes in. The caller fills the staff and category lists. On Submit, all fields are checked and
 * every problem is reported at once. Only a valid entry is saved, and then the dialog closes with
 * a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class LogDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Staffs _rep;

        public LogDialog(ValbeVan.Repository.Staffs rep)
        {
            InitializeComponent();
            _rep = rep;
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // Submit is first in the array, which this line relies on to attach its handler.
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var issues = new List<string>();
                if (cmbStaffs.SelectedIndex < 0)
                    issues.Add("please select a staff");

                if (cmbCategories.SelectedIndex < 0)
                    issues.Add("please select a category");

                if (string.IsNullOrEmpty(txtDescription.Text))
                    issues.Add("please enter a description");

                if (string.IsNullOrEmpty(txtDate.Text))
                    issues.Add("please select a date");

                // Problems are joined one per line. For example, no staff and no date give a
                // two-line message. Throwing sends them to the same alert as save errors.
                if (issues.Count != 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, issues));

                var model = new StaffLog
                {
                    StaffId = ((Staff) cmbStaffs.SelectedItem).StaffId,
                    CategoryId = ((StaffLogCategory) cmbCategories.SelectedItem).CategoryId,
                    Description = txtDescription.Text,
                    Date = txtDate.SelectedDate.Value,
                    EnteredBy = App.CurrentUser.Username,
                    EnteredOn = Shared.Now
                };
                _rep.Save(model);
                // This runs only after Save succeeds, so a failed save leaves the dialog open with
                // the error shown.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
