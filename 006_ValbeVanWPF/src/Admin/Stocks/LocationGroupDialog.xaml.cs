/*
 * Modal ModernUI dialog for a location group's description and store. Submit checks both fields,
 * reports every problem in a single alert, and only when there are none sets DialogResult to true.
 * Model then returns a new LocationGroup built from Id, the trimmed description and the selected
 * store's StoreId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class LocationGroupDialog : ModernDialog
    {
        public LocationGroupDialog()
        {
            InitializeComponent();

            // define buttons
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            
            // Enter triggers Submit because the button is IsDefault; the Cancel button is the
            // dialog's own CancelButton.
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// No control sets this value; Model copies it exactly as the caller set it.
        /// </summary>
        public int Id { get; set; }

        public LocationGroup Model
        {
            get
            {
                return new LocationGroup()
                {
                    Id = Id,
                    Description = txtName.Text.Trim(),
                    StoreId = ((Store)cmbStores.SelectedItem).StoreId
                };
            }
        }

        /// <summary>
        /// Errors are gathered and raised together so that one alert lists them all. If there is
        /// any error, DialogResult stays unset and the dialog remains open.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errs = new List<string>();
                if (String.IsNullOrEmpty(txtName.Text))
                {
                    errs.Add("you must enter a description");
                }
                if (cmbStores.SelectedIndex < 0)
                {
                    errs.Add("Please select a store from the list");
                }

                if(errs.Count >0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errs));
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
