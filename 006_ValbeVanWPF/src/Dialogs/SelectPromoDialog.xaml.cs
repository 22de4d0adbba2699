/*
 * Lets the user pick the current loyalty promo, and add, edit or delete buy-get-free promos
 * through BuyGetFreeDialog. The combo box holds the saved promos with an unsaved "Default Loyalty
 * Program" entry of Id 0 at the top. The current promo from App.Config.LoyaltyProgram is
 * preselected. After each change the list is reloaded with the affected promo selected. Submit
 * asks for confirmation, then stores the choice through Shared.SetCurrentPromo and replaces
 * App.Config with the returned config.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectPromoDialog.xaml
    /// </summary>
    public partial class SelectPromoDialog : ModernDialog
    {
        private readonly Repository.Products _rep;
        public SelectPromoDialog(Repository.Products rep)
        {
            InitializeComponent();
            this._rep = rep;
            LoadPromos(App.Config.LoyaltyProgram);

            //  Buttons
            base.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        #region Properties
        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public Promo SelectedPromo => cmbPromos.SelectedItem as Promo;
        #endregion

        #region Methods
        private void LoadPromos(int selectedId)
        {
            var items = Shared.GetPromos();
            // The placeholder entry with Id 0 stands for the default program. It is not saved.
            items.Insert(0, new Promo
            {
                Id = 0,
                Description = "Default Loyalty Program"
            });
            cmbPromos.ItemsSource = items;
            cmbPromos.SelectedIndex = 0;
            if (selectedId > 0)
            {
                // An id with no match sets SelectedItem to null, which leaves nothing selected.
                cmbPromos.SelectedItem = items.FirstOrDefault(x => x.Id == selectedId);
            }
        }
        #endregion

        #region Events
        private void AddBuyGetFree(object sender, RoutedEventArgs e)
        {
            try
            {
                BuyGetFreeDialog dlg = new BuyGetFreeDialog(this._rep);
                dlg.ShowDialog();
                // DialogResult is a nullable bool, so only an explicit false returns early. On
                // success the list reloads and selects the new promo.
                if (dlg.DialogResult == false) return;
                LoadPromos(dlg.PromoId);
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        private void ResetPromo(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is always the default entry.
                this.cmbPromos.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        private void EditPromo(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.cmbPromos.SelectedIndex < 0) return;
                // Only BuyGetFree promos are edited here. Other types get a message and no dialog.
                if (this.SelectedPromo.Type != PromoType.BuyGetFree)
                {
                    App.Alert("You can only edit Buy Get Free promos at this time.");
                    return;
                }
                BuyGetFreeDialog dlg = new BuyGetFreeDialog(this._rep, this.SelectedPromo);
                dlg.ShowDialog();
                if (dlg.DialogResult == false) return;
                LoadPromos(dlg.PromoId);
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        private void DeletePromo(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.cmbPromos.SelectedIndex < 0) return;
                Shared.DeletePromo(this.SelectedPromo.Id);
                // Reloading with id 0 selects the default entry.
                LoadPromos(0);
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
        //  Promo selected, close dialog
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.cmbPromos.SelectedIndex < 0) return;
                var promo = this.SelectedPromo;
                if (App.Alert($"Are you sure you want to connect to\nset {promo.Description} as current promo?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // SetCurrentPromo returns the updated config, which replaces App.Config before
                    // the dialog closes.
                    App.Config = Shared.SetCurrentPromo(promo);
                    this.DialogResult = true;
                }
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
