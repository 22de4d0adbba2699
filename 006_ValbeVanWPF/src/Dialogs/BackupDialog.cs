/*
 * Runs a backup to the given file as soon as the dialog loads, then ends the dialog with
 * DialogResult true on success, or shows the error and returns false.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Backup;
using System;
using System.Windows;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for BackupDialog.xaml
    /// </summary>
    public partial class BackupDialog : ModernDialog
    {
        private string Filename { get; set; }

        public BackupDialog(string filename)
        {
            this.Filename = filename;
            InitializeComponent();
            // Clears the dialog's button row; the load handler ends the dialog by setting
            // DialogResult.
            Buttons = null;
        }

        private void ModernDialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var tool = new BackupTool(Shared.ConfigFile.Get());
                // Waits for the backup task to finish, so DialogResult is set only after the file
                // has been written or the backup has thrown.
                tool.BackupToDisk(Filename).GetAwaiter().GetResult();
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                DialogResult = false;
            }
        }
    }
}
