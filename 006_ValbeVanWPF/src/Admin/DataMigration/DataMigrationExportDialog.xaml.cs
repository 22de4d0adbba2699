/*
 * Shows migration types filtered by a mode combo box and exports SQL scripts for them to a chosen
 * folder. The mode decides both what the list shows and what is exported; the list is display only
 * and its selection is not used by the export. Export generates every script on a background task,
 * then writes one file per script while a progress bar counts them. Failures are shown in the
 * status text, and the dialog is re-enabled afterwards.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.DataMigration;
using ValbeVan.DataMigration.Generators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace ValbeVan.WPF.Admin.DataMigration
{
    public partial class DataMigrationExportDialog : ModernDialog
    {
        /// <summary>
        /// True only when the selected item's Tag reads "Transactional"; no selection or no tag
        /// means all types.
        /// </summary>
        private bool TransactionalOnly => (cmbMode.SelectedItem as ComboBoxItem)?.Tag?.ToString() == "Transactional";

        public DataMigrationExportDialog()
        {
            InitializeComponent();
            cmbMode.SelectedIndex = 0;
            RefreshList();
            Buttons = new[] { new Button { Content = "Export", IsDefault = true }, CancelButton };
            // First() is the Export button created on the line above; the Cancel button keeps its
            // own behavior.
            Buttons.First().Click += Export_Click;
        }

        private void Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler can run while the window is still being built, before lst exists, so the
            // list is only refreshed once it is available.
            if (lst != null) RefreshList();
        }

        private void RefreshList()
        {
            lst.ItemsSource = DataMigrationType.List()
                .Where(t => !TransactionalOnly || t.IsTransactional)
                .OrderBy(t => t.Group.ToString())
                .ThenBy(t => t.Name);
        }

        private async void Export_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = "Select a folder to save the SQL export files" };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            var folder = dialog.SelectedPath;
            IsEnabled = false;
            pbExport.IsIndeterminate = true;
            pbExport.Visibility = Visibility.Visible;
            txtStatus.Text = "Generating migration data...";

            // The mode is copied into a local here because the background task must not touch the
            // combo box, which belongs to the UI thread.
            bool transactionalOnly = TransactionalOnly;
            List<DataMigrationScript> scripts;
            try
            {
                scripts = await Task.Run(() => DataMigrationOrchestrator.GenerateAll(transactionalOnly));
            }
            catch (Exception ex)
            {
                pbExport.Visibility = Visibility.Collapsed;
                txtStatus.Text = "Generation failed: " + ex.Message;
                // This path re-enables the dialog itself because the later finally only covers the
                // writing stage.
                IsEnabled = true;
                return;
            }

            pbExport.IsIndeterminate = false;
            // Each written file adds one to the bar, so with 5 scripts it fills in 5 steps.
            pbExport.Maximum = scripts.Count;
            pbExport.Value = 0;

            try
            {
                foreach (var script in scripts)
                {
                    txtStatus.Text = "Writing: " + script.Type.Name + "...";
                    string filePath = Path.Combine(folder, script.GetFileName());
                    string content = script.GetSqlFileHeader() + script.GetDownloadScript();
                    // Passing false overwrites any existing file of the same name; the await
                    // resumes on the UI thread, so the progress update below can touch the
                    // control.
                    await Task.Run(() => { using (var writer = new StreamWriter(filePath, false)) writer.Write(content); });
                    pbExport.Value++;
                }
                pbExport.Visibility = Visibility.Collapsed;
                txtStatus.Text = $"{scripts.Count} file(s) exported to: {folder}";
            }
            catch (Exception ex)
            {
                pbExport.Visibility = Visibility.Collapsed;
                txtStatus.Text = "Export failed: " + ex.Message;
            }
            finally { IsEnabled = true; }
        }
    }
}
