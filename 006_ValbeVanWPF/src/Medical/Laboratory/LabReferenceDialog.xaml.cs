/*
 * Edits one lab reference (a description plus minimum and maximum values) in a dialog and saves it
 * through the repository the caller passes in. Setting LabReference before showing the dialog
 * loads an existing record and switches the title to update mode. Left unset, the id stays 0.
 * Submit validates the three boxes, builds a new entity from them and saves it. The dialog closes
 * with a true result only when the save does not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Medical.Laboratory
{
    public partial class LabReferenceDialog
    {
        private readonly Repository.Medical _rep;
        private int _id = 0;
        public LabReferenceDialog(Repository.Medical rep)
        {
            _rep = rep;
            InitializeComponent();
            // Submit is the default button, so Enter in a text box triggers it, and it sits beside
            // the inherited CancelButton. The handler is attached to the first array entry, which
            // is Submit.
            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        public LabReference LabReference
        {
            private get
            {
                // A new object is built on every read from the current text. Description is
                // trimmed, but MinValue and MaxValue keep any surrounding spaces.
                return new LabReference
                {
                    Id = _id,
                    Description = txtDescription.Text.Trim(),
                    MinValue = txtMin.Text,
                    MaxValue = txtMax.Text
                };
            }
            set
            {
                _id = value.Id;
                txtDescription.Text = value.Description;
                txtMin.Text = value.MinValue;
                txtMax.Text = value.MaxValue;
                Title ="Update Lab Reference"; 
            }
           
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errors = new List<string>();
                if(string.IsNullOrEmpty(txtDescription.Text.Trim()))
                    errors.Add("please describe the service");

                if(string.IsNullOrEmpty(txtMin.Text.Trim()))
                    errors.Add("Please enter a valid min value");

                if(string.IsNullOrEmpty(txtMax.Text.Trim()))
                    errors.Add("Please enter a valid max value");

                // All missing fields are reported together: the messages are joined one per line
                // and thrown, so the catch shows them in a single alert.
                if(errors.Count > 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine,errors));

                _rep.Save(LabReference);
                // Reached only after Save returns. Setting DialogResult closes the dialog and lets
                // the caller's ShowDialog see success.
                this.DialogResult = true;

            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
