/*
 * Edits the sync mode and the number of transactions per sync. Both are loaded from App.Config. On
 * Submit they are validated, written through Shared.UpdateConfigSetting, then copied into
 * App.Config so the running app uses the new values.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    public partial class SyncSettingsDialog : ModernDialog
    {
        public SyncSettingsDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            // The items are boxed SyncModes values, so the selection is set and read back as the
            // enum.
            cmbSyncModes.ItemsSource = Enum.GetValues(typeof(SyncModes));
            // App.Config holds the mode as an int and the cast lets it match a combo item. An int
            // that matches no member selects nothing, and Submit then asks for a mode.
            cmbSyncModes.SelectedItem = (SyncModes)App.Config.SyncMode;
            txtTranxCount.Text = App.Config.SyncTranxCount.ToString();
        }


        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int count;
                if (cmbSyncModes.SelectedItem == null)
                    throw new InvalidOperationException("Please select the sync mode");
                // The count must parse as an int of at least 1, so "0", "-5" and "2.5" are all
                // refused.
                if (!int.TryParse(txtTranxCount.Text, out count) || count <= 0)
                    throw new InvalidOperationException("Please enter a valid number of transactions");
                // The values are written before App.Config changes. If either call throws, neither
                // in-memory value is updated. If the second call throws, the mode has already been
                // written.
                Shared.UpdateConfigSetting("SyncMode", (int)(SyncModes)cmbSyncModes.SelectedItem);
                Shared.UpdateConfigSetting("SyncTranxCount", count);
                App.Config.SyncMode = (int)(SyncModes)cmbSyncModes.SelectedItem;
                App.Config.SyncTranxCount = count;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
