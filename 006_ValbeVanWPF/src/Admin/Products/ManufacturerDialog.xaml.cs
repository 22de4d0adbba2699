/*
 * Modal dialog that takes a manufacturer name, builds a Manufacturer from it together with the
 * current user and time, and saves it through the repository the caller passes in. To edit, the
 * caller sets ManufacturerId and the name box before showing it; to add, it leaves the id at 0.
 * Success is reported through DialogResult.
 */
using ValbeVan.Entities;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for ManufacturerDialog.xaml
    /// </summary>
    public partial class ManufacturerDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        private Repository.Products _rep;

        public ManufacturerDialog(Repository.Products rep)
        {
            _rep = rep;
            InitializeComponent();
            // define buttons
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // handle submit
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Stays 0 unless the caller sets it; Manufacturers sets it from the selected row when
        /// editing.
        /// </summary>
        public int ManufacturerId { get; set; }

        protected Manufacturer Model
        {
            get
            {
                // Built fresh on each read, so it reflects the text box at the moment Submit_Click
                // saves it.
                return new Manufacturer
                {
                    ManufacturerId = ManufacturerId,
                    Name = txtName.Text.Trim(),
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now,
                    UniversalId = ""
                };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtName.Text))
                    throw new InvalidOperationException("you must enter a description");

                _rep.Save(Model);

                // Setting DialogResult closes the modal window and ends ShowDialog; after an
                // exception the dialog stays open behind the alert.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
