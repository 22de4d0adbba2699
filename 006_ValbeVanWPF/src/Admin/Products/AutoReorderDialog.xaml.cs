/*
 * Dialog that edits three whole-number settings, an end date and a category. The caller sets its
 * properties before ShowDialog and reads them back once DialogResult is true. Each property reads
 * and writes its control directly, with no backing field. Submit stays open and shows an alert on
 * the first failed check, and sets DialogResult only when every check passes.
 */
namespace ValbeVan.WPF.Admin.Products
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using ValbeVan.Common;
    using ValbeVan.Entities;

    using FirstFloor.ModernUI.Windows.Controls;

    public partial class AutoReorderDialog
    {
        public AutoReorderDialog(List<ListItem> categories)
        {
            InitializeComponent();
            cmbCategories.ItemsSource = categories;
            // Selecting index 0 gives CategoryId a value even if the caller never sets it.
            cmbCategories.SelectedIndex = 0;

            // Submit is the default button, so Enter triggers it, and it sits next to the window's
            // own CancelButton.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public int Threshold
        {
            // Convert.ToInt32 throws on non-numeric text, which is why Submit_Click checks
            // IsNumeric before reading these getters.
            get { return Convert.ToInt32(txtThreshold.Text); }
            set { txtThreshold.Text = value.ToString(); }
        }

        public DateTime EndDate
        {
            // An empty picker falls back to Shared.Now with its time part, while the reset button
            // sets the date without one.
            get { return txtReorderDate.SelectedDate ?? Shared.Now; }
            set { txtReorderDate.SelectedDate = value; }
        }

        public int ReorderPeriod
        {
            get { return Convert.ToInt32(txtReorderPeriod.Text); }
            set { txtReorderPeriod.Text = value.ToString(); }
        }

        public int OrderPeriod
        {
            get { return Convert.ToInt32(txtOrderPeriod.Text); }
            set { txtOrderPeriod.Text = value.ToString(); }
        }

        public int CategoryId
        {
            get { return ((ListItem)cmbCategories.SelectedItem).Id; }
            // First throws when no category has the given Id, and the cast assumes ItemsSource is
            // still the list passed to the constructor.
            set { cmbCategories.SelectedItem = ((List<ListItem>)cmbCategories.ItemsSource).First(x => x.Id == value); }
        }

        private void btnResetDate_Click(object sender, RoutedEventArgs e)
        {
            txtReorderDate.SelectedDate = Shared.Now.Date;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The numeric checks must come first, because the <= 0 checks below call the
                // converting getters.
                if (!App.IsNumeric(txtThreshold.Text)) throw new InvalidOperationException("Re-order threshold must be numeric");
                if (!App.IsNumeric(txtReorderPeriod.Text)) throw new InvalidOperationException("Re-order period must be numeric");
                if (!App.IsNumeric(txtOrderPeriod.Text)) throw new InvalidOperationException("Order period must be numeric");
                if (Threshold <= 0) throw new InvalidOperationException("Re-order threshold cannot be less than 1");
                if (ReorderPeriod <= 0) throw new InvalidOperationException("Re-order period cannot be less than 1");
                if (OrderPeriod <= 0) throw new InvalidOperationException("Order period cannot be less than 1");
                // Setting DialogResult to true closes the dialog and signals the caller to apply
                // the values.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
