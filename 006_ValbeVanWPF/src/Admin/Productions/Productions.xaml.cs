using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Admin.Productions
{
    /// <summary>
    /// Interaction logic for Productions.xaml: the recent core productions of
    /// Stocks.GetRecentProductions; Start, Cancel and Delete call the repository's own steps.
    /// </summary>
    public partial class Productions : UserControl
    {
        private readonly Repository.Stocks _rep = new Repository.Stocks();

        protected List<ValbeVan.Entities.Production> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Productions()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                Models = _rep.GetRecentProductions(ProductionType.Core).OrderByDescending(x => x.Date).ToList();
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private ValbeVan.Entities.Production Selected => lst.SelectedIndex >= 0 ? (ValbeVan.Entities.Production)lst.SelectedItem : null;

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Selected != null && App.Alert("Are you sure you want to start " + Selected.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.StartProduction(Selected.Id, App.AppSettings.Store.Id, App.CurrentUser);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Selected != null && App.Alert("Are you sure you want to cancel " + Selected.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.CancelProduction(Selected.Id);
                    RefreshList();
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
                if (Selected != null && App.Alert("Are you sure you want to delete " + Selected.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.Delete(Selected);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = ActualHeight - 60;
        }
    }
}
