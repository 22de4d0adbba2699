/*
 * Modal dialog that applies a general markup to a group of products. The user picks a selection
 * mode, picks a matching item in cmbIds, and sets a percentage on the slider.
 * cmbModes_SelectionChanged reloads cmbIds from the repository for the chosen mode. Submit builds
 * a GeneralMarkupModel from these choices and passes it to the repository with the outlet, user
 * and POS. The dialog closes with a true result only if that call succeeds.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for MockupDialog.xaml
    /// </summary>
    public partial class MarkupDialog : ModernDialog
    {
        private readonly Repository.Products _rep;
        public MarkupDialog(Repository.Products rep)
        {
            _rep = rep;
            InitializeComponent();
            // Selected Products is left out of the choices this dialog offers.
            cmbModes.ItemsSource = Shared.GetProductSelectModes().Where(x => x.Id != (int)ProductSelectMode.SelectedProducts);
            cmbModes.SelectedIndex = 0;
            // The stock buttons are replaced by a new Submit button followed by the dialog's own
            // Cancel button, which is why First() below returns Submit. IsDefault lets Enter
            // trigger Submit.
            this.Buttons = new[] { new Button() { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Rebuilt from the controls on every read, so it reflects the current selections. If
        /// either combo has no selection, the cast yields null and reading Id throws, which
        /// Submit_Click reports through its alert.
        /// </summary>
        private Entities.GeneralMarkupModel Model =>
            new Entities.GeneralMarkupModel((ValbeVan.Common.Enums.ProductSelectMode)((Entities.ListItem)cmbModes.SelectedItem).Id, ((Entities.ListItem)cmbIds.SelectedItem).Id,
                ((Entities.ListItem)cmbIds.SelectedItem).Key, slider.Value, App.Config.ProfilePriceRounding);

        #region Events
        private void cmbModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                cmbIds.ItemsSource = Shared.GetProductSelectList((ValbeVan.Common.Enums.ProductSelectMode)((Entities.ListItem)cmbModes.SelectedItem).Id, _rep, false);
                cmbIds.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                txtPercent.Text = slider.Value.ToString("N2");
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
                _rep.UpdateMarkup(Model, App.Config.OutletId, App.CurrentUser, App.CurrentPOS);
                // Setting DialogResult closes the dialog with a true result. If UpdateMarkup
                // throws, the dialog stays open after the alert.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion
    }
}
