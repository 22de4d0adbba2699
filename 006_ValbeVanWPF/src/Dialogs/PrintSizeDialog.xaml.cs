/*
 * Lets the user choose a print size from a combo box, with an optional No Print choice, and
 * exposes the choice as a PrintSize value. Items are matched to enum values through their Uid
 * text, both when the default is preselected and when the result is read.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Dialogs
{
    public partial class PrintSizeDialog : ModernDialog
    {
        /// <summary>
        /// If no item's Uid equals the number of printSize, nothing is preselected.
        /// </summary>
        public PrintSizeDialog(string message = "Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer", PrintSize printSize = PrintSize.Receipt, bool showNoPrint = false)
        {
            InitializeComponent();

            // Each ComboBoxItem's Uid is the PrintSize it stands for.
            cmbSize.SelectedItem = cmbSize.Items.Cast<ComboBoxItem>().FirstOrDefault(x => x.Uid == ((int)printSize).ToString());

            // The message block is shown only for a non-empty message; null or an empty string
            // leaves its visibility unchanged.
            if (!string.IsNullOrEmpty(message))
            {
                txMessage.Visibility = Visibility.Visible;
                txMessage.Text = message;
            }

            if (showNoPrint)
            {
                // The No Print item stays in the list when hidden; here it is shown.
                itmNoPrint.Visibility = Visibility.Visible;
            }

            // Submit is the default button, so Enter confirms the current choice.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += new RoutedEventHandler(this.Submit_Click);
        }

        public PrintSize PrintSize
        {
            get
            {
                // The selected item's Uid is parsed as an int and cast, so Uid 1 gives
                // (PrintSize)1; with no selection, the -1 fallback yields (PrintSize)-1.
                return (PrintSize)System.Convert.ToInt32(((ComboBoxItem)cmbSize.SelectedItem)?.Uid ?? "-1");
            }
        }

        /// <summary>
        /// There is no validation: Submit always closes with a true result, even when nothing is
        /// selected.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
