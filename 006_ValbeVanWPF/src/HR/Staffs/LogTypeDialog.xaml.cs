/*
 * Asks for a staff log category description in a modal dialog. On Submit it only checks that the
 * description is not empty, then closes with a true result. The caller then reads Model, which
 * builds a category from TypeId and the typed text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class LogTypeDialog
    {
        public LogTypeDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public int TypeId { get; set; }

        public StaffLogCategory Model
        {
            get
            {
                // A new object is built on each read, so it always reflects the current text box
                // content.
                return new StaffLogCategory
                {
                    CategoryId = TypeId, Description = txtDescription.Text
                };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtDescription.Text))
                    throw new InvalidOperationException("you must enter a description");

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
