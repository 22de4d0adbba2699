/*
 * Edits a floor's number, description and owning building in a modal dialog and saves it through
 * the caller's Hotel repository. The building combo box is filled from the repository on
 * construction. A nested BuildingDialog, sharing the same repository, can add a building on the
 * spot, after which the list is reloaded and the new entry selected.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Properties
{
    /// <summary>
    /// Interaction logic for FloorDialog.xaml
    /// </summary>
    public partial class FloorDialog
    {
        private readonly int _id;

        private readonly Repository.Hotel _rep;

        public FloorDialog(Repository.Hotel rep)
        {
            InitializeComponent();
            _rep = rep;
            Title = "Add New Floor";

            cmbBuilding.ItemsSource = _rep.GetBuildings();
            // With exactly one building there is nothing to choose, so it is preselected. With
            // none or several, the user must pick.
            if (cmbBuilding.Items.Count == 1) { cmbBuilding.SelectedIndex = 0; }

            this.Buttons = new[]
            {
                new Button { Content = "Submit", IsDefault = true }, this.CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        public FloorDialog(Repository.Hotel rep, Floor floor) : this(rep)
        {
            Title = "Update Floor";
            this._id = floor.Id;
            txtDescription.Text = floor.Description;
            txtNo.Text = floor.No.ToString();
            // The cast expects GetBuildings to have returned a List<Building>. First throws when
            // no building has the floor's BuildingId, and that exception leaves the constructor
            // unhandled.
            cmbBuilding.SelectedItem = ((List<Building>) cmbBuilding.ItemsSource).First(x => x.Id == floor.BuildingId);
        }

        private void btnAddBuilding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new BuildingDialog(_rep);
                diag.ShowDialog();

                if (diag.DialogResult.Value)
                {
                    cmbBuilding.ItemsSource = _rep.GetBuildings();
                    // The new building is found by a case-insensitive match on the description
                    // typed in the nested dialog. If several buildings share that text, the first
                    // in the reloaded list is chosen.
                    cmbBuilding.SelectedItem = ((List<Building>)cmbBuilding.ItemsSource).First(x => x.Description.ToLower() == diag.txtDescription.Text.ToLower());
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtDescription.Text)) { throw new InvalidOperationException("you must enter a description"); }
                if (!App.IsNumeric(txtNo.Text)) { throw new InvalidOperationException("You have entered an invalid floor no, must be numeric"); }
                // SelectedIndex is -1 when nothing is picked, which would make the cast to
                // Building below yield null.
                if (cmbBuilding.SelectedIndex < 0) { throw new InvalidOperationException("Please select a building from the list"); }

                _rep.Save(new Floor { Id = _id, No = Convert.ToInt32(txtNo.Text), Description = txtDescription.Text, BuildingId = ((Building)cmbBuilding.SelectedItem).Id });

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
