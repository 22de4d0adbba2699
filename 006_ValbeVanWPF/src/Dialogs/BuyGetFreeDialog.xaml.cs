/*
 * Edits a buy-get-free promo, either new or loaded from an existing Promo. The user picks a
 * selection mode, a quantity threshold and a list of items for that mode. On Submit the form is
 * checked, turned into a Promo through Promo.CreateBuyGetFreePromo and saved through Shared. The
 * dialog then closes with a true result. Callers read PromoId afterwards to find the saved promo.
 */
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for BuyGetFreeDialog.xaml
    /// </summary>
    public partial class BuyGetFreeDialog : ModernDialog
    {
        private readonly Products _rep;
        /// <summary>
        /// Zero while creating a new promo. Holds the edited promo's id in edit mode, and the saved
        /// id after Submit.
        /// </summary>
        private int _promoId = 0;

        public BuyGetFreeDialog(Products rep)
        {
            InitializeComponent();
            _rep = rep;
            cmbModes.ItemsSource = Shared.GetProductSelectModes();
            //  Buttons
            base.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        /// <summary>
        /// Chains to the first constructor so the mode list and buttons exist before the promo's
        /// values are applied.
        /// </summary>
        public BuyGetFreeDialog(Products rep, Promo promo) : this(rep)
        {
            this._promoId = promo.Id;
            this.txtDescription.Text = promo.Description;
            // The mode must be set before the items: changing the mode runs
            // cmbModes_SelectionChanged, which empties the list. Setting the items first would
            // lose them.
            this.SelectedMode = promo.SelectMode;
            // The threshold is cast to int, so any fractional part is dropped.
            this.Quantity = (int)promo.Threshold;
            // SelectIds is a comma-separated key list, for example "3,7" becomes two keys that are
            // resolved against the promo's mode.
            this.SelectedItems = Shared.GetProductSelectedList(promo.SelectIds.Split(new char[] { ',' }), promo.SelectMode, null);
        }
        public int PromoId => _promoId;

        #region Properties
        ProductSelectMode SelectedMode
        {
            get => (ProductSelectMode)((ListItem)cmbModes.SelectedItem).Id;
            // Looks up the mode's entry in the bound list. First throws if no entry has that id.
            set => cmbModes.SelectedItem = ((List<ListItem>)cmbModes.ItemsSource).First(x => x.Id == (int)value);
        }
        int Quantity
        {
            // Text that is not a number reads as 0 instead of throwing.
            get => int.TryParse(cmbQuantity.Text, out int value) ? value : 0;
            set => cmbQuantity.Text = value.ToString();
        }
        ListItem SelectedItem
        {
            get => (ListItem)lstItems.SelectedItem;
            set => lstItems.SelectedItem = value;
        }
        protected List<ListItem> SelectedItems
        {
            get => (List<ListItem>)lstItems.ItemsSource;
            set
            {
                // Clearing ItemsSource first makes the ListBox rebind even when the same list
                // instance is assigned again. The first row is then selected.
                lstItems.ItemsSource = null;
                lstItems.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstItems.ItemsSource).Refresh();
                lstItems.SelectedIndex = 0;
            }
        }
        #endregion
        #region Events
        private void cmbModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The items belong to one mode, so a mode change discards them. The item panel is
                // hidden for NoSelect.
                this.SelectedItems = new List<ListItem>();
                pnSelections.Visibility = SelectedMode == ProductSelectMode.NoSelect ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        private void btnAddItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Offers every item for the current mode and pre-marks the keys already chosen. An
                // accepted result replaces the list, sorted by description.
                var dlg = new AddItemsDialog(Shared.GetProductSelectList(SelectedMode, _rep, true));
                dlg.ApplySelected(SelectedItems.Select(x => x.Key));
                dlg.ShowDialog();
                if (dlg.DialogResult.Value)
                {
                    SelectedItems = dlg.SelectedItems.OrderBy(x => x.Description).ToList();
                }
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        private void lmRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstItems.SelectedIndex >= 0)
                {
                    // Rebuilds the list without every entry whose Id matches the selected row. An
                    // empty selection (index -1) does nothing.
                    this.SelectedItems = SelectedItems.Where(x => x.Id != this.SelectedItem.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        private void lmClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SelectedItems = new List<ListItem>();
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        //  Submit order
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //  Validate input
                List<string> errors = new List<string>();
                // All failures are gathered and thrown as one newline-joined message. The catch
                // shows it and the dialog stays open.
                if (String.IsNullOrEmpty(txtDescription.Text))
                {
                    errors.Add("please select a valid description");
                }
                if (!int.TryParse(cmbQuantity.Text, out int quatity) || quatity <= 0)
                {
                    errors.Add("please select a valid quantity");
                }
                if (cmbModes.SelectedIndex < 0)
                {
                    errors.Add("please select a valid selection mode");
                }
                if (errors.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                Promo promo = Promo.CreateBuyGetFreePromo(txtDescription.Text, SelectedMode, quatity, this.SelectedItems.Select(x => x.Key).ToList());
                // An id of 0 saves a new promo. A nonzero id saves over the promo being edited.
                promo.Id = _promoId;
                Shared.SavePromo(promo);
                // The id is read back after SavePromo, so PromoId reports whatever id the save
                // left on the object.
                this._promoId = promo.Id;

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        #endregion
    }
}
