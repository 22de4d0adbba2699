/*
 * Edits backup settings: the local and cloud intervals, the primary backup drive and a list of
 * backup folders. The constructor fills the three combo boxes, loads the stored config into
 * _config, and pushes its values into the controls through the private properties, which read and
 * write the combos' selections. The folder handlers change _config.Locations directly and
 * redisplay it through the Locations setter. Only Submit passes the collected values to
 * ConfigFile.Update, and it closes the dialog only when that call succeeds; any error is shown
 * with App.Alert and the dialog stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static ValbeVan.Shared;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for BackupSettingsDialog.xaml
    /// </summary>
    public partial class BackupSettingsDialog : ModernDialog
    {
        /// <summary>
        /// Working copy of the stored config: the add, remove and clear handlers change its
        /// Locations list, and Submit passes its connection and database names on unchanged.
        /// </summary>
        private readonly StoreConfig _config;

        public BackupSettingsDialog()
        {
            InitializeComponent();
            // ItemsSource must be set before the property setters below run, because each setter
            // searches its combo's ItemsSource for a matching item.
            cmbLocalInterval.ItemsSource = GetLocalBackupIntervals();
            cmbCloudInterval.ItemsSource = GetCloudBackupIntervals();
            cmbPrimaryDrive.ItemsSource = GetAvailableDrives();
            _config = ConfigFile.Get();
            LocalInterval = _config.BackupInterval;
            CloudInterval = _config.CloudInterval;
            PrimaryDrive = _config.PrimaryBackupDrive;
            Locations = _config.Locations;
            // Submit is the default button, so Enter triggers it; CancelButton comes from
            // ModernDialog.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private int LocalInterval
        {
            get => ((ListItem)cmbLocalInterval.SelectedItem).Id;
            // First throws when no item has the stored Id, so a config interval that is not in the
            // list makes construction fail.
            set => cmbLocalInterval.SelectedItem = ((List<ListItem>)cmbLocalInterval.ItemsSource).First(x => x.Id == value);
        }

        private int CloudInterval
        {
            get => ((ListItem)cmbCloudInterval.SelectedItem).Id;
            set => cmbCloudInterval.SelectedItem = ((List<ListItem>)cmbCloudInterval.ItemsSource).First(x => x.Id == value);
        }

        private char PrimaryDrive
        {
            // ListItem.Id holds the drive letter's character code; with nothing selected the
            // getter falls back to 'c'.
            get => cmbPrimaryDrive.SelectedItem == null ? 'c' : (char)((ListItem)cmbPrimaryDrive.SelectedItem).Id;
            set
            {
                var items = (List<ListItem>)cmbPrimaryDrive.ItemsSource;
                if (items != null && items.Any())
                {
                    // The stored letter is upper-cased before matching, so a saved 'd' finds the
                    // item whose Id is 'D' (68).
                    var result = items.FirstOrDefault(x => (char)x.Id == char.ToUpper(value));
                    if (result != null)
                    {
                        cmbPrimaryDrive.SelectedItem = result;
                    }
                    else
                    {
                        // An unknown stored drive disables the combo and shows the first drive;
                        // Submit then ignores the combo and saves 'c'.
                        cmbPrimaryDrive.IsEnabled = false;
                        if (items.Any())
                        {
                            cmbPrimaryDrive.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    cmbPrimaryDrive.IsEnabled = false;
                }
            }
        }

        protected List<string> Locations
        {
            get => ((List<ListItem>)lstProducts.ItemsSource).Select(x => x.Description).ToList();
            set
            {
                // Nulling ItemsSource first forces the list to rebind even when the same Locations
                // list is passed back in; each path becomes a ListItem with Id 0 and the path as
                // its Description.
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value.Select(x => new ListItem(0, x));
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
                lstProducts.SelectedIndex = 0;
            }
        }

        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A timestamp is written to text.txt in the chosen folder before the path is
                    // added, so a folder where the write throws ends in the catch and is never
                    // listed.
                    var message = DateTime.Now.ToString();
                    Shared.WriteToFile(message, System.IO.Path.Combine(dialog.SelectedPath, "text.txt"), false);
                    _config.Locations.Add(dialog.SelectedPath);
                    Locations = _config.Locations;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAddNetwork_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new TextDialog();
                dialog.ShowDialog();
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    var message = DateTime.Now.ToString();
                    // Runs the same write test as for local folders, against the typed network
                    // path.
                    Shared.WriteToFile(message, System.IO.Path.Combine(dialog.Text, "text.txt"), false);
                    _config.Locations.Add(dialog.Text);
                    Locations = _config.Locations;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    // Removes the path by its text; List.Remove drops only the first match if a
                    // path appears twice.
                    _config.Locations.Remove(((ListItem)lstProducts.SelectedItem).Description);
                    Locations = _config.Locations;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Replaces the list rather than clearing it, so _config gets a fresh, empty
                // Locations.
                _config.Locations = new List<string>();
                Locations = _config.Locations;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var message = new List<string>();
                // Both interval checks run before anything throws, so one alert can name both
                // problems.
                if (cmbLocalInterval.SelectedIndex < 0)
                {
                    message.Add("please select a valid interval for local backup");
                }
                if (cmbCloudInterval.SelectedIndex < 0)
                {
                    message.Add("please select a valid interval for cloud backup");
                }

                if (message.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, message));
                }
                // 'c' is the fallback drive when the combo is disabled or has no selection.
                char drive = 'c';
                if (cmbPrimaryDrive.IsEnabled && cmbPrimaryDrive.SelectedItem != null)
                {
                    drive = PrimaryDrive;
                }
                ConfigFile.Update(_config.LocalConnection, _config.DatabaseNames, _config.Locations, LocalInterval, CloudInterval, drive);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
