/*
 * Shows assets sorted by description with a search box, and runs add, edit, delete and
 * depreciation-approval actions on them. RefreshList loads from the Account repository into
 * _models, the full cached list. The search filters that cache without querying again. Every
 * successful change calls RefreshList, which shows the whole cache again even when search text is
 * still typed. The dialogs save their own changes, so this control only checks DialogResult. The
 * approve item appears only for users holding the AuthorizeAmortization role.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Accounting.Assets
{
    /// <summary>
    /// Interaction logic for Assets.xaml: the assets of Account.GetAssets; AssetDialog saves new
    /// and changed assets, DeleteAsset removes one; AuthorizeAmortizationSchedule approves one's
    /// depreciation (Authorize Depreciation role), after which Shared.Amortize posts its schedules.
    /// </summary>
    public partial class Assets : UserControl
    {
        private readonly Repository.Account _rep = new Repository.Account();
        /// <summary>
        /// The full list from the last successful load; the view may show only a filtered part of
        /// it.
        /// </summary>
        protected List<AssetView> _models;

        protected List<AssetView> Models
        {
            set
            {
                // Clearing first drops the old binding; unlike the other lists, no sorting happens
                // here because callers pass lists already in order.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Assets()
        {
            InitializeComponent();
            // The role is checked once at construction, so a change of role takes effect only in a
            // new instance of the control.
            lmApprove.Visibility = App.CurrentUser.HasRole(Roles.AuthorizeAmortization) ? Visibility.Visible : Visibility.Collapsed;
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // If loading throws, _models keeps its previous contents and the view is not
                // changed.
                _models = _rep.GetAssets().OrderBy(x => x.Description).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on the tag number and description joined by a
            // space. For example, TagNo "A12" with Description "Office Desk" gives "a12 office
            // desk", which matches the query "12 Off".
            Models = _models.Where(x => (x.TagNo + " " + x.Description).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// isExisting goes straight to AssetDialog, which decides what it means; the list reloads
        /// only when the dialog reports success.
        /// </summary>
        private void AddAsset(bool isExisting)
        {
            try
            {
                // The dialog gets the same repository instance and does the saving itself.
                Window dlg = new AssetDialog(_rep, isExisting);
                dlg.ShowDialog();
                if (dlg.DialogResult == true) RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddAsset(false);
        }

        private void btnAddExisting_Click(object sender, RoutedEventArgs e)
        {
            AddAsset(true);
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing when no row is selected.
                if (lst.SelectedIndex >= 0)
                {
                    // The edit constructor takes the selected AssetView; the list reloads only
                    // when the dialog returns true.
                    Window dlg = new AssetDialog(_rep, (AssetView)lst.SelectedItem);
                    dlg.ShowDialog();
                    if (dlg.DialogResult == true) RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AssetView)lst.SelectedItem;
                    // Only a Yes answer deletes.
                    if (App.Alert("Are you sure you want to delete " + model.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Deletes by id alone, then reloads so the removed row disappears.
                        _rep.DeleteAsset(model.Id);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmApprove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AssetView)lst.SelectedItem;
                    // Only a Yes answer approves.
                    if (App.Alert("Approve the depreciation of " + model.Description + "?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // an asset's id is its journal's, which keys its amortization
                        _rep.AuthorizeAmortizationSchedule(model.Id, App.CurrentUser.Username);
                        // Reloads so the list shows the asset after approval.
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 pixels shorter than the control, clamped at zero because WPF does
            // not accept a negative Height.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
