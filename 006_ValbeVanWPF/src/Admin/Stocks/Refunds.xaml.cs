/*
 * Shows pending refunds and lets the user authorize or reject one through a RefundDialog. Loading
 * and the Refresh button both call RefreshList, which sorts the newest entries first. After a
 * decision is confirmed, the repository records it along with the store, the user and the POS, and
 * then the pending list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class Refunds
    {
        private readonly Repository.Stocks _rep = new Repository.Stocks();

        public Refunds()
        {
            InitializeComponent();
        }

        protected List<Entities.Refund> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // Only refunds with Pending status are fetched.
                Models = _rep.GetRefunds(RefundStatus.Pending).OrderByDescending(x=>x.EnteredOn).ToList();
                lst.Focus();
            }
            catch { }
        }

        private void lmView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                { 
                    var d = new Dialogs.RefundDialog((Entities.Refund)lst.SelectedItem);
                    d.ShowDialog();
                    // DialogResult is checked for null before reading Value. The repository is
                    // only called when the dialog was accepted.
                    if (d.DialogResult != null && d.DialogResult.Value)
                    {
                        _rep.AuthorizeOrReject(d.RefundId, d.Status, App.AppSettings.Store.Id, d.User,
                            App.CurrentPOS);
                        Models = _rep.GetRefunds(RefundStatus.Pending).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // A fixed 75 pixels are reserved for the rest of the layout. For example, a height of
            // 475 leaves 400 for the list, never below 0.
            lst.Height = Math.Max(0, ActualHeight - 75);
        }
    }
}
