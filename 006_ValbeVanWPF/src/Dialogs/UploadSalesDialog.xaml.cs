/*
 * Collects a printer name and a page width, and returns them through Model once Submit has checked
 * both. Model converts the width text each time it is read, so it relies on the check that Submit
 * makes.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ValbeVan.Entities;
using Button = System.Windows.Controls.Button;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    public partial class UploadSalesDialog
    {
        public UploadSalesDialog()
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
            Buttons.First().Click += Submit_Click;
        }

        public PrintSettings Model
        {
            get
            {
                // Each read builds a new PrintSettings from the current control text, and
                // Convert.ToInt16 throws if the width text is not a valid Int16.
                return new PrintSettings
                       {
                           Name = cmbPrinters.Text,
                           PageWidth = Convert.ToInt16(txtPageWidth.Text)
                       };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(cmbPrinters.Text))
                {
                    errors.Add("Please select or enter a printer name");
                }

                // The width must also parse as a whole number in the Int16 range so Model can
                // convert it.
                short pageWidth;
                // For example, 80 passes, while 80.5 or 40000 fail TryParse (the Int16 maximum is
                // 32767) and add the page width message.
                if (!App.IsNumeric(txtPageWidth.Text) || !short.TryParse(txtPageWidth.Text, out pageWidth))
                {
                    errors.Add("Please enter a valid page width");
                }

                if (errors.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
