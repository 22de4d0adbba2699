/*
 * Collects a building's number and description in a modal dialog and saves them through the Hotel
 * repository passed in by the caller. The one-argument constructor builds the Submit and Cancel
 * buttons. The two-argument one chains to it first, then fills the text boxes from an existing
 * building.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Properties
{
    public partial class BuildingDialog
    {
        private readonly int _id;

        private readonly Repository.Hotel _rep;

        public BuildingDialog(Repository.Hotel rep)
        {
            InitializeComponent();
            _rep = rep;
            Title = "Add New Building";

            this.Buttons = new[]
            {
                new Button { Content = "Submit", IsDefault = true }, this.CancelButton
            };

            // Buttons.First() is the Submit button created just above, so its click runs the
            // validation and the save.
            Buttons.First().Click += Submit_Click;
        }

        public BuildingDialog(Repository.Hotel rep, Building building):this(rep)
        {
            Title = "Update Building";
            // _id stays 0 on the add path; only this constructor sets it, and Submit passes it to
            // Save with the fields.
            _id = building.Id;
            txtDescription.Text = building.Description;
            txtNo.Text = building.No.ToString();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtDescription.Text)) { throw new InvalidOperationException("you must enter a description"); }
                if (!App.IsNumeric(txtNo.Text)) { throw new InvalidOperationException("You have entered an invalid building no, must be numeric"); }

                _rep.Save(new Building { Id = _id, No = Convert.ToInt32(txtNo.Text), Description = txtDescription.Text });

                // DialogResult is set only after Save returns, which closes the dialog as
                // accepted. Any thrown error is shown instead, and the dialog stays open for
                // correction.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
