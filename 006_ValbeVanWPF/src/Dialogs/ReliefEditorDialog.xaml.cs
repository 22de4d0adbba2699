/*
 * Creates a new tax relief or edits an existing one. The constructor picks edit mode when a relief
 * is passed in; otherwise it builds a default relief with a generated ID. It fills the two enum
 * combo boxes and the premium list, copies the relief's fields into the controls, and sets the
 * label and visibility through UpdateUIState. The same method runs again whenever either combo box
 * selection changes. On Submit, BtnOK_Click checks the inputs and writes them back into Relief,
 * which the caller reads after a true DialogResult.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Models.Payroll;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs {
    /// <summary>
    /// Interaction logic for ReliefEditorDialog.xaml
    /// </summary>
    public partial class ReliefEditorDialog : ModernDialog {
        /// <summary>
        /// In edit mode this is the caller's own instance, so changes made on Submit are visible
        /// through the caller's reference.
        /// </summary>
        public TaxRelief Relief { get; private set; }
        private bool _isEditMode;
        private List<Premium> _allPremiums;
        private Payrolls _payrollRep;

        public ReliefEditorDialog() : this(null) { }

        public ReliefEditorDialog(TaxRelief existingRelief) {
            _payrollRep = new Payrolls();
            InitializeComponent();

            _isEditMode = existingRelief != null;

            // The new ID is "REL" followed by the current tick count in uppercase hex; for
            // example, a tick count of 255 would give "RELFF".
            Relief = existingRelief ?? new TaxRelief {
                ReliefId = $"REL{DateTime.Now.Ticks:X}",
                Enabled = true,
                Type = ReliefType.Percentage,
                TargetType = ReliefTargetType.Gross,
                TargetPremiumIds = new List<int>(),
                ShowInReport = true
            };

            // Initialize comboboxes
            cmbType.ItemsSource = Enum.GetValues(typeof(ReliefType)).Cast<ReliefType>().Distinct();
            cmbTargetType.ItemsSource = Enum.GetValues(typeof(ReliefTargetType)).Cast<ReliefTargetType>().Distinct();

            // Load premiums
            LoadPremiums();

            // Populate fields
            txtReliefId.Text = Relief.ReliefId;
            // In edit mode the ID cannot be changed, so an existing relief keeps its identifier.
            txtReliefId.IsReadOnly = _isEditMode;
            txtName.Text = Relief.Name;
            chkEnabled.IsChecked = Relief.Enabled;
            cmbType.SelectedItem = Relief.Type;
            // "F2" shows two decimals, so a value of 5 appears as "5.00".
            txtValue.Text = Relief.Value.ToString("F2");
            cmbTargetType.SelectedItem = Relief.TargetType;
            // With no cap, the box stays empty, and Submit reads an empty box back as no cap.
            txtCapAmount.Text = Relief.CapAmount?.ToString("F2") ?? string.Empty;
            chkShowInReport.IsChecked = Relief.ShowInReport;

            UpdateUIState();

            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += BtnOK_Click;
        }

        private void LoadPremiums() {
            try {
                _allPremiums = _payrollRep.GetPremiums();
                cmbTargetPremiums.ItemsSource = _allPremiums;
                cmbTargetPremiums.ValueMemberPath = "PremiumId";

                // Set checked items if any
                if (Relief.TargetPremiumIds != null && Relief.TargetPremiumIds.Any()) {
                    foreach (var premiumId in Relief.TargetPremiumIds) {
                        var premium = _allPremiums.FirstOrDefault(p => p.PremiumId == premiumId);
                        if (premium != null) {
                            cmbTargetPremiums.SelectedItems.Add(premium);
                        }
                    }
                }
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void CmbType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            UpdateUIState();
        }

        private void CmbTargetType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            UpdateUIState();
        }

        private void UpdateUIState() {
            // The pattern match skips the update while nothing is selected, for example before the
            // combo boxes are filled.
            if (cmbType.SelectedItem is ReliefType type) {
                lblValue.Content = type == ReliefType.Percentage ? "Value (%)" : "Value (Amount)";
            }

            if (cmbTargetType.SelectedItem is ReliefTargetType targetType) {
                // The premium picker is shown only for the SpecificPremiums target, the only case
                // in which Submit reads it.
                wrpTargetPremiums.Visibility = targetType == ReliefTargetType.SpecificPremiums
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        private void BtnSelectPremiums_Click(object sender, RoutedEventArgs e) {
            App.Alert("Premium selection dialog not yet implemented.\n\n" +
                    "For now, please edit the JSON directly after saving.");
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e) {
            try {
                // Validate
                var errors = new List<string>();

                if (string.IsNullOrWhiteSpace(txtReliefId.Text)) {
                    errors.Add("Relief ID is required.");
                }

                if (string.IsNullOrWhiteSpace(txtName.Text)) {
                    errors.Add("Name is required.");
                }

                // Zero and negative values are rejected along with text that does not parse.
                if (!decimal.TryParse(txtValue.Text, out var value) || value <= 0) {
                    errors.Add("Value must be a positive number.");
                }

                decimal? capAmount = null;
                // Leaving the cap blank is allowed and leaves capAmount null; any non-blank entry
                // must parse to a positive number.
                if (!string.IsNullOrWhiteSpace(txtCapAmount.Text)) {
                    if (!decimal.TryParse(txtCapAmount.Text, out var cap) || cap <= 0) {
                        errors.Add("Cap amount must be a positive number or empty.");
                    } else {
                        capAmount = cap;
                    }
                }

                if (errors.Any()) {
                    // All messages are joined into one exception, which the catch below shows as a
                    // single alert while the dialog stays open.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                // Build relief object
                Relief.ReliefId = txtReliefId.Text.Trim();
                Relief.Name = txtName.Text.Trim();
                Relief.Enabled = chkEnabled.IsChecked ?? false;
                Relief.Type = (ReliefType)cmbType.SelectedItem;
                Relief.Value = value;

                if (cmbTargetType.SelectedItem is ReliefTargetType targetType) {
                    if (targetType == ReliefTargetType.SpecificPremiums) {
                        // SelectedValue holds the chosen PremiumId values joined by commas, for
                        // example "3,7", which the next line turns into [3, 7].
                        if (string.IsNullOrWhiteSpace(cmbTargetPremiums.SelectedValue)) {
                            throw new InvalidOperationException("Please select at least one premium when targeting specific premiums.");
                        }

                        Relief.TargetPremiumIds = cmbTargetPremiums.SelectedValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();
                    }
                }
                // For target types other than SpecificPremiums, TargetPremiumIds keeps whatever
                // list the relief already had.
                Relief.TargetType = (ReliefTargetType)cmbTargetType.SelectedItem;
                // A blank cap box sets this to null, which clears any cap the relief had before
                // editing.
                Relief.CapAmount = capAmount;
                Relief.ShowInReport = chkShowInReport.IsChecked ?? false;

                this.DialogResult = true;
                this.Close();
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }
    }
}
