/*
 * Builds a checkbox for each application setting, grouped and sorted by description. Each click
 * saves that one setting at once and reloads App.Config. The Close button then shows a restart
 * advice message if anything was saved. It sets DialogResult to say whether any setting changed.
 * The _somethingChanged flag is the only state passed between the click handlers.
 */
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using ValbeVan.Common.Desktop.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfigDialog.xaml
    /// </summary>
    public partial class ConfigDialog : ModernDialog
    {
        /// <summary>
        /// Set by ChangeSetting only after a setting has been saved and reloaded; read by
        /// Submit_Click for the message and the DialogResult.
        /// </summary>
        private bool _somethingChanged = false;

        public ConfigDialog()
        {
            InitializeComponent();

            Buttons = new Button[] {
                new Button { Content = "Close", IsDefault = false, IsCancel = true}
            };

            // The single Close button is wired to Submit_Click, which sets the DialogResult.
            Buttons.First().Click += Submit_Click;
        }

        private void ModernDialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (SettingGroup g in App.Config.GetGroups().OrderBy(x => x.Description))
                {
                    var panel = new WrapPanel { Margin = new Thickness(0, 0, 0, 10) };
                    panel.Children.Add(new Label
                    {
                        Content = g.Description + " settings",
                        FontWeight = FontWeights.Bold,
                        Margin = new Thickness(0, 0, 0, 7),
                        Width = 500
                    });
                    foreach (SettingItem s in g.SettingItems.OrderBy(x => x.Description))
                    {
                        // The checkbox Name carries the setting's Item as text; ChangeSetting
                        // passes it back as the key to save.
                        var cb = new CheckBox
                        {
                            Name = s.Item.ToString(),
                            Content = s.Description,
                            IsChecked = s.Value,
                            Margin = new Thickness(0, 0, 0, 4),
                            Width = 250
                        };
                        cb.Click += ChangeSetting;
                        panel.Children.Add(cb);
                    }

                    pnRoles.Children.Add(panel);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ChangeSetting(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkBox = (CheckBox)sender;
                // Checkboxes here are two-state, so IsChecked has a value after a click.
                Shared.UpdateConfigSetting(checkBox.Name, checkBox.IsChecked.Value);
                // Reloads the shared config so later reads of App.Config see the value just saved.
                App.Config = Shared.GetAppConfig();
                _somethingChanged = true;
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
                if (_somethingChanged)
                    App.Alert("Your changes have been saved, we recommend that you restart ValbeVan\non other systems for changes to fully take effect.");

                // True when at least one setting was saved and false otherwise; either value
                // closes a dialog opened with ShowDialog.
                DialogResult = _somethingChanged;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
