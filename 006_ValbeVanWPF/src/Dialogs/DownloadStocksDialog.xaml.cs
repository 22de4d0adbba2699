/*
 * Lets the user pick or type a printer name in a dialog whose default Submit button responds to
 * Enter. Submit accepts only a non-empty name, and the caller then reads Model, which wraps the
 * current combo text in a new PrintSettings.
 */
#region

using System;
using System.Linq;
using System.Windows;
using ValbeVan.Entities;
using Button = System.Windows.Controls.Button;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    public partial class DownloadStocksDialog
    {
        public DownloadStocksDialog()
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
            // A new object is built on every read from the combo box text, so it reflects a typed
            // name as well as a list entry.
            get { return new PrintSettings { Name = cmbPrinters.Text }; }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(cmbPrinters.Text))
                {
                    throw new InvalidOperationException("Please select or enter a printer name");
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
