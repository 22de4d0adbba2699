/*
 * Edits a payroll tax configuration in a dialog and saves it through TaxConfigurationService. On
 * construction it loads the stored configuration, or builds a default one, and copies its pension,
 * relief, band and minimum-tax sections into the controls. Reliefs are bound straight to the
 * ListView, so relief edits change `_config` in place. Tax bands are kept in `_taxBands` and drawn
 * as rows of controls that are rebuilt after every band change. Validate and Submit first copy the
 * controls back into `_config` through UpdateConfigFromUI, then ask the service to validate it;
 * Submit also saves and closes.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Models.Payroll;
using ValbeVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for TaxConfigurationDialog.xaml
    /// </summary>
    public partial class TaxConfigurationDialog : ModernDialog
    {
        /// <summary>
        /// The working configuration that is shown, edited and saved. It is replaced as a whole
        /// when defaults are loaded.
        /// </summary>
        private TaxConfiguration _config;
        private readonly TaxConfigurationService _service = new TaxConfigurationService();
        /// <summary>
        /// Working list of tax bands. It starts as the same list as `_config.TaxBands`, but
        /// RemoveBand swaps in a new list, so UpdateConfigFromUI must assign it back before
        /// validating or saving.
        /// </summary>
        private List<TaxBand> _taxBands;
        /// <summary>
        /// Width of the up and down arrow buttons in each band row.
        /// </summary>
        private const double _smallButtonWidth = 37;

        public TaxConfigurationDialog()
        {
            // The controls must exist before LoadConfiguration writes values into them.
            InitializeComponent();

            LoadConfiguration();

            // Replaces the dialog's button row with Submit and the built-in Cancel button. Submit
            // comes first, so `First()` on the next line picks it.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void LoadConfiguration()
        {
            try
            {
                // A null result from the service is treated the same as having nothing stored, and
                // the built-in defaults are used.
                _config = _service.LoadConfiguration() ?? CreateDefaultConfiguration();
                PopulateUI();
            }
            catch (Exception ex)
            {
                // On a load failure the user is told, and the dialog still opens with defaults, so
                // `_config` is never left null for later handlers.
                App.Alert("Error loading configuration: " + ex.Message);
                _config = CreateDefaultConfiguration();
                PopulateUI();
            }
        }

        /// <summary>
        /// Fills the controls from `_config`. It runs both on load and after defaults are loaded.
        /// When the pension or minimum-tax section is null, those controls keep whatever they
        /// already showed.
        /// </summary>
        private void PopulateUI()
        {
            // Pension settings
            if (_config.Pension != null)
            {
                chkPensionEnabled.IsChecked = _config.Pension.Enabled;
                txtEmployeeRate.Text = _config.Pension.EmployeeRatePercent.ToString("F2");
                txtEmployerRate.Text = _config.Pension.EmployerRatePercent.ToString("F2");
                chkPensionAsRelief.IsChecked = _config.Pension.TreatEmployeeContributionAsRelief;
            }

            // Reliefs
            _config.Reliefs = _config.Reliefs ?? new List<TaxRelief>();
            // A missing relief list is replaced with an empty one first, so the add and remove
            // handlers can change it. The ListView is bound to that same list instance.
            lvReliefs.ItemsSource = _config.Reliefs;

            // Tax bands
            _taxBands = _config.TaxBands ?? new List<TaxBand>();
            // Draws the band rows. A missing band list becomes an empty one, which SetTaxBandsView
            // then fills with one blank band.
            SetTaxBandsView();

            // Minimum tax
            if (_config.MinimumTax != null)
            {
                chkMinTaxEnabled.IsChecked = _config.MinimumTax.Enabled;
                txtMinTaxRate.Text = _config.MinimumTax.RatePercent.ToString("F2");
                txtMinTaxDescription.Text = _config.MinimumTax.Description;
            }
        }

        #region Tax Bands

        /// <summary>
        /// Rebuilds every band row from `_taxBands`. Each row has up and down buttons, description,
        /// threshold and rate boxes, and a remove button. Each control's Uid holds the row's
        /// 1-based position, and the handlers find their band with the band whose Order matches
        /// that Uid.
        /// </summary>
        private void SetTaxBandsView()
        {
            // An empty list gets one blank band. This guarantees at least one row and a non-null
            // `wrp` for the add button.
            if (_taxBands?.Count <= 0)
            {
                _taxBands.Add(new TaxBand
                {
                    Order = 1,
                    Threshold = 0,
                    RatePercent = 0,
                    Description = string.Empty
                });
            }

            wrpTaxBands.Children.Clear();
            var index = 1;
            WrapPanel wrp = null;

            foreach (var band in _taxBands)
            {
                // Renumbers Order to match the list position on every rebuild. That keeps Uid
                // lookups correct after swaps and removals. For example, after removing band 2 of
                // 3, the old band 3 becomes Order 2.
                band.Order = index;

                wrp = new WrapPanel
                {
                    Uid = index.ToString(),
                    Margin = new Thickness(0, 0, 0, 5),
                    Width = 780
                };

                // Move Up/Down buttons
                AddUpDownButtons(index, wrp);

                var txtDesc = new TextBox
                {
                    Uid = index.ToString(),
                    Width = 150,
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 0, 2, 0),
                    Text = band.Description
                };
                // The description is written to the band on every text change, with no checks.
                txtDesc.TextChanged += (s, e) =>
                {
                    var txt = (TextBox)s;
                    _taxBands.First(x => x.Order == Convert.ToInt32(txt.Uid)).Description = txt.Text;
                };
                wrp.Children.Add(txtDesc);

                var txtThreshold = new TextBox
                {
                    Uid = index.ToString(),
                    Width = 100,
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 0, 2, 0),
                    Text = band.Threshold.ToString("F2")
                };
                // Threshold updates on key release, and only when the text is numeric. While the
                // text is not numeric, the band keeps its last numeric threshold.
                txtThreshold.KeyUp += (s, e) =>
                {
                    try
                    {
                        var txt = (TextBox)s;
                        if (App.IsNumeric(txt.Text))
                        {
                            // Any exception from the lookup or the conversion is caught below and
                            // shown as an alert, not thrown.
                            _taxBands.First(x => x.Order == Convert.ToInt32(txt.Uid)).Threshold = Convert.ToDecimal(txt.Text);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Alert(ex.Message);
                    }
                };
                wrp.Children.Add(txtThreshold);

                var txtRate = new TextBox
                {
                    Uid = index.ToString(),
                    Width = 60,
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 0, 2, 0),
                    Text = band.RatePercent.ToString("F2")
                };
                // Same rule as the threshold box: the rate is written only while the text is
                // numeric.
                txtRate.KeyUp += (s, e) =>
                {
                    try
                    {
                        var txt = (TextBox)s;
                        if (App.IsNumeric(txt.Text))
                        {
                            _taxBands.First(x => x.Order == Convert.ToInt32(txt.Uid)).RatePercent = Convert.ToDecimal(txt.Text);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Alert(ex.Message);
                    }
                };
                wrp.Children.Add(txtRate);

                AddRemoveButton(index, wrp);

                wrpTaxBands.Children.Add(wrp);

                index++;
            }

            // The "+" button goes on the last row only, because `wrp` refers to the final row once
            // the loop ends.
            AddAddButton(wrp);
        }

        /// <summary>
        /// Adds the "+" button that appends a band. When no rows were built, `wrp` is null and no
        /// button is added.
        /// </summary>
        private void AddAddButton(WrapPanel wrp)
        {
            if (wrp != null)
            {
                var btn = new Button
                {
                    Content = "+",
                    Margin = new Thickness(2, 0, 0, 0),
                    Padding = new Thickness(10, 0, 10, 0),
                    FontWeight = FontWeights.Bold
                };
                btn.Click += AddBand;
                wrp.Children.Add(btn);
            }
        }

        /// <summary>
        /// Adds the "X" button. Its Uid carries the row's Order, so RemoveBand knows which band to
        /// drop.
        /// </summary>
        private void AddRemoveButton(int index, WrapPanel wrp)
        {
            var btn = new Button
            {
                Uid = index.ToString(),
                Content = "X",
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(2, 0, 0, 0),
                Style = App.DangerButtonStyle
            };
            btn.Click += RemoveBand;
            wrp.Children.Add(btn);
        }

        /// <summary>
        /// The up button is enabled only on rows after the first, and the down button only on rows
        /// before the last. For 3 bands, row 1 has Up disabled and row 3 has Down disabled. This
        /// depends on `_taxBands.Count` being current when the rows are built.
        /// </summary>
        private void AddUpDownButtons(int index, WrapPanel wrp)
        {
            var moveUpBtn = new Button
            {
                Uid = index.ToString(),
                Content = "↑",
                Width = _smallButtonWidth,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(2, 0, 0, 0),
                ToolTip = "Move Up",
                Style = index > 1 ? App.InfoButtonStyle : App.LightButtonStyle,
                IsEnabled = index > 1
            };
            moveUpBtn.Click += MoveBandUp;
            wrp.Children.Add(moveUpBtn);

            var moveDownBtn = new Button
            {
                Uid = index.ToString(),
                Content = "↓",
                Width = _smallButtonWidth,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(2, 0, 0, 0),
                ToolTip = "Move Down",
                Style = index < _taxBands.Count ? App.InfoButtonStyle : App.LightButtonStyle,
                IsEnabled = index < _taxBands.Count
            };
            moveDownBtn.Click += MoveBandDown;
            wrp.Children.Add(moveDownBtn);
        }

        /// <summary>
        /// Appends a blank band with Order Count + 1 and redraws the rows, which also moves the "+"
        /// button to the new last row.
        /// </summary>
        private void AddBand(object sender, RoutedEventArgs e)
        {
            try
            {
                _taxBands.Add(new TaxBand
                {
                    Order = _taxBands.Count + 1,
                    Threshold = 0,
                    RatePercent = 0,
                    Description = string.Empty
                });
                SetTaxBandsView();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Removes the band whose Order matches the button's Uid, then redraws so the remaining
        /// bands are renumbered from 1.
        /// </summary>
        private void RemoveBand(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = (Button)sender;
                var order = Convert.ToInt32(btn.Uid);

                // At least one band must stay. With a single band the removal is refused and the
                // list is left as it is.
                if (_taxBands.Count <= 1)
                {
                    App.Alert("You must have at least one tax band.");
                    return;
                }

                // Builds a new filtered list instead of removing in place. From here on
                // `_taxBands` no longer shares its list with `_config.TaxBands`.
                _taxBands = _taxBands.Where(x => x.Order != order).ToList();
                SetTaxBandsView();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Moves a band one place earlier. For example, Uid "3" finds list index 2, swaps it with
        /// index 1, and the redraw gives that band Order 2.
        /// </summary>
        private void MoveBandUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = (Button)sender;
                var order = Convert.ToInt32(btn.Uid);
                var index = _taxBands.FindIndex(x => x.Order == order);
                // Index 0 is the first band, which has nowhere to move up to, so nothing changes.
                if (index > 0)
                {
                    // Swap with previous item
                    var temp = _taxBands[index];
                    _taxBands[index] = _taxBands[index - 1];
                    _taxBands[index - 1] = temp;
                    SetTaxBandsView();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Moves a band one place later by swapping it with its next neighbour, then redraws so the
        /// Order values follow the new positions.
        /// </summary>
        private void MoveBandDown(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = (Button)sender;
                var order = Convert.ToInt32(btn.Uid);
                var index = _taxBands.FindIndex(x => x.Order == order);
                // The last band, at index Count - 1, is left where it is.
                if (index < _taxBands.Count - 1)
                {
                    // Swap with next item
                    var temp = _taxBands[index];
                    _taxBands[index] = _taxBands[index + 1];
                    _taxBands[index + 1] = temp;
                    SetTaxBandsView();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        #region Relief Management

        /// <summary>
        /// Opens the relief editor for a new relief and appends the result only when the editor
        /// returns true.
        /// </summary>
        private void BtnAddRelief_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ReliefEditorDialog();
            if (dialog.ShowDialog() == true)
            {
                _config.Reliefs.Add(dialog.Relief);
                // The bound list is a plain List with no change notifications, so the ListView has
                // to be refreshed by hand.
                lvReliefs.Items.Refresh();
            }
        }

        /// <summary>
        /// Context-menu edit and double-click both go through EditSelectedRelief.
        /// </summary>
        private void MenuEditRelief_Click(object sender, RoutedEventArgs e)
        {
            EditSelectedRelief();
        }

        private void LvReliefs_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditSelectedRelief();
        }

        /// <summary>
        /// Passes the selected relief object to the editor and refreshes the list when the editor
        /// returns true. No item in the list is replaced here.
        /// </summary>
        private void EditSelectedRelief()
        {
            if (lvReliefs.SelectedItem is TaxRelief relief)
            {
                var dialog = new ReliefEditorDialog(relief);
                if (dialog.ShowDialog() == true)
                {
                    lvReliefs.Items.Refresh();
                }
            }
            else
            {
                App.Alert("Please select a relief to edit.");
            }
        }

        /// <summary>
        /// Removes the selected relief after a Yes/No confirmation, then refreshes the bound list
        /// by hand.
        /// </summary>
        private void MenuRemoveRelief_Click(object sender, RoutedEventArgs e)
        {
            if (lvReliefs.SelectedItem is TaxRelief relief)
            {
                var result = MessageBox.Show($"Remove relief '{relief.Name}'?", "Confirm Remove", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    _config.Reliefs.Remove(relief);
                    lvReliefs.Items.Refresh();
                }
            }
            else
            {
                App.Alert("Please select a relief to remove.");
            }
        }

        #endregion

        #region Service Methods

        /// <summary>
        /// After confirmation, replaces `_config` with a fresh default and redraws the controls.
        /// Nothing is saved until Submit.
        /// </summary>
        private void BtnLoadDefault_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Load default configuration? This will reset all current settings.",
                "Confirm Load Default", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                _config = CreateDefaultConfiguration();
                PopulateUI();
            }
        }

        /// <summary>
        /// Copies the controls into `_config` first, so validation checks what is on screen.
        /// Because of this, metadata and settings in `_config` change even when nothing is saved.
        /// </summary>
        private void BtnValidate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateConfigFromUI();
                var validation = _service.ValidateConfiguration(_config);

                if (validation.IsValid)
                {
                    MessageBox.Show("Configuration is valid!", "Validation Successful",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // The join adds the bullet in front of every error after the first, and the
                    // format string adds the first one. For errors ["A", "B"] the result is "•
                    // A\n• B".
                    var message = string.Join("\n• ", validation.Errors);
                    MessageBox.Show($"Configuration has errors:\n\n• {message}", "Validation Failed",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                App.Alert("Validation error: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the controls into `_config`, validates it, and saves it. If validation fails, a
        /// warning is shown and the dialog stays open.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateConfigFromUI();
                var validation = _service.ValidateConfiguration(_config);

                if (!validation.IsValid)
                {
                    var message = string.Join("\n• ", validation.Errors);
                    MessageBox.Show($"Cannot save invalid configuration:\n\n• {message}", "Validation Failed",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Save runs only after validation passes. If it throws, the catch below alerts and
                // the dialog stays open.
                _service.SaveConfiguration(_config);

                MessageBox.Show("Tax configuration saved successfully!", "Success",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                // Setting DialogResult to true tells the caller that a configuration was saved.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                App.Alert("Error saving configuration: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the control values into `_config`, creating the metadata, pension and minimum-tax
        /// sections if they are missing. It also stamps the current user and local time as the last
        /// modifier.
        /// </summary>
        private void UpdateConfigFromUI()
        {
            // Update metadata
            _config.Metadata = _config.Metadata ?? new TaxMetadata();
            _config.Metadata.LastModifiedBy = App.CurrentUser.Username;
            _config.Metadata.LastModifiedDate = DateTime.Now;

            // Update pension settings
            _config.Pension = _config.Pension ?? new PensionSettings();
            _config.Pension.Enabled = chkPensionEnabled.IsChecked ?? false;
            // Text that does not parse as a decimal becomes 0, so "abc" saves as 0 and "8.5" as
            // 8.5. Parsing uses the current culture.
            _config.Pension.EmployeeRatePercent = decimal.TryParse(txtEmployeeRate.Text, out decimal empRate) ? empRate : 0;
            _config.Pension.EmployerRatePercent = decimal.TryParse(txtEmployerRate.Text, out decimal erRate) ? erRate : 0;
            _config.Pension.TreatEmployeeContributionAsRelief = chkPensionAsRelief.IsChecked ?? false;

            // Update tax bands
            _config.TaxBands = _taxBands;

            // Update minimum tax
            _config.MinimumTax = _config.MinimumTax ?? new MinimumTaxRule();
            _config.MinimumTax.Enabled = chkMinTaxEnabled.IsChecked ?? false;
            // Same rule: unparsable minimum-tax rate text is stored as 0.
            _config.MinimumTax.RatePercent = decimal.TryParse(txtMinTaxRate.Text, out decimal minRate) ? minRate : 0;
            _config.MinimumTax.Description = txtMinTaxDescription.Text;
        }

        /// <summary>
        /// Builds the built-in default: pension enabled at 8% employee and 10% employer, three
        /// enabled reliefs, six ordered bands, and minimum tax disabled. Each band's Threshold is
        /// the width of its slice, as the descriptions show: 300,000, then the next 300,000, and so
        /// on. It reads `App.CurrentUser` for the metadata.
        /// </summary>
        private TaxConfiguration CreateDefaultConfiguration()
        {
            return new TaxConfiguration
            {
                SchemaVersion = 1,
                Metadata = new TaxMetadata
                {
                    LastModifiedBy = App.CurrentUser.Username,
                    LastModifiedDate = DateTime.Now,
                    Description = "Default tax configuration"
                },
                Pension = new PensionSettings
                {
                    Enabled = true,
                    EmployeeRatePercent = 8.0m,
                    EmployerRatePercent = 10.0m,
                    TreatEmployeeContributionAsRelief = false
                },
                Reliefs = new List<TaxRelief>
            {
                new TaxRelief
                {
                    // Relief ids are fixed strings here. Each default relief targets gross income
                    // and has no cap.
                    ReliefId = "REL001",
                    Name = "Standard Relief",
                    Enabled = true,
                    Type = ReliefType.Percentage,
                    Value = 20.0m,
                    TargetType = ReliefTargetType.Gross,
                    CapAmount = null,
                    ShowInReport = true
                },
                new TaxRelief
                {
                    ReliefId = "REL002",
                    Name = "Fixed Relief",
                    Enabled = true,
                    Type = ReliefType.Fixed,
                    Value = 200000.0m,
                    TargetType = ReliefTargetType.Gross,
                    CapAmount = null,
                    ShowInReport = true
                },
                new TaxRelief
                {
                    ReliefId = "REL003",
                    Name = "Basic Relief",
                    Enabled = true,
                    Type = ReliefType.Percentage,
                    Value = 10.0m,
                    TargetType = ReliefTargetType.Gross,
                    CapAmount = null,
                    ShowInReport = true
                }
            },
                TaxBands = new List<TaxBand>
            {
                new TaxBand { Order = 1, Threshold = 300000m, RatePercent = 7m, Description = "First 300,000" },
                new TaxBand { Order = 2, Threshold = 300000m, RatePercent = 11m, Description = "Next 300,000" },
                new TaxBand { Order = 3, Threshold = 500000m, RatePercent = 15m, Description = "Next 500,000" },
                new TaxBand { Order = 4, Threshold = 500000m, RatePercent = 19m, Description = "Next 500,000" },
                new TaxBand { Order = 5, Threshold = 1600000m, RatePercent = 21m, Description = "Next 1,600,000" },
                new TaxBand { Order = 6, Threshold = 3200000m, RatePercent = 24m, Description = "3,200,000 and above" }
            },
                MinimumTax = new MinimumTaxRule
                {
                    Enabled = false,
                    RatePercent = 1.0m,
                    Description = "Minimum tax on gross income when taxable income is zero or negative"
                }
            };
        }

        #endregion
    }
}
