/*
 * Records an infraction for a chosen staff member through the shared staff repository.
 * Submit_Click gathers every missing selection or field into one message. It then builds the
 * entity with the current user's id, the current time and the entered value, saves it, and closes
 * with a true result. Any exception is shown as an alert and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for InfractionDialog.xaml
    /// </summary>
    public partial class InfractionDialog : ModernDialog
    {
        private readonly Repository.Staffs _rep;
        /// <summary>
        /// Records an infraction for the selected staff member. It starts Pending and not
        /// notified.
        /// </summary>
        public InfractionDialog(Repository.Staffs rep)
        {
            InitializeComponent();
            _rep = rep;

            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // Unlike the drive job dialogs, the text fields here are not trimmed, so a
                // description made only of spaces passes.
                if (cmbStaffs.SelectedIndex<0)
                {
                    errors.Add("please select a staff");
                }
                if (cmbTypes.SelectedIndex < 0)
                {
                    errors.Add("please select a type");
                }
                if(string.IsNullOrEmpty(txtDescription.Text))
                {
                    errors.Add("please enter a description");
                }
                if (string.IsNullOrEmpty(txtDate.Text))
                {
                    errors.Add("please select a date");
                }

                if (errors.Count>0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                // txtValue is not checked above. Empty or non-numeric text makes Convert.ToDecimal
                // throw, and the catch shows that message. The casts expect cmbStaffs to hold
                // Entities.Staff items and cmbTypes to hold Entities.ListItem items.
                var infraction = new Entities.Infraction
                {
                    StaffId = ((Entities.Staff)cmbStaffs.SelectedItem).StaffId,
                    TypeId = ((Entities.ListItem)cmbTypes.SelectedItem).Id,
                    Description = txtDescription.Text,
                    Date = txtDate.SelectedDate.Value,
                    UserId = App.CurrentUser.UserId,
                    EnteredOn = Shared.Now,
                    Notified = false,
                    Status = ValbeVan.Common.Enums.InfractionStatus.Pending,
                    Value = Convert.ToDecimal(txtValue.Text),
                    UniversalId = ""
                };

                _rep.Save(infraction);

                DialogResult = true;
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
