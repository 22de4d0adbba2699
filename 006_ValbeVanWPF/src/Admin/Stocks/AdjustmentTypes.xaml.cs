/*
 * Lists stock adjustment types from the Products repository and lets the user add, edit, delete,
 * or delete one and merge it into another. Each change goes through the repository, then reloads
 * the full list through the Models setter, which also decides whether the merge menu is shown. Add
 * and edit open AdjustmentTypeDialog and save its Model. Merge asks for a replacement through
 * SelectDialog and a confirmation before calling DeleteAndMerge.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    /// <summary>
    /// Interaction logic for AdjustmentTypes.xaml
    /// </summary>
    public partial class AdjustmentTypes : UserControl
    { 

        /// <summary>
        /// The getter casts ItemsSource back to a List, so it relies on the setter having assigned
        /// one.
        /// </summary>
        protected List<StockAdjustmentType> Models
        {
            get { return (List<StockAdjustmentType>)lst.ItemsSource; }
            set
            {

                // Hidden first and shown again only for a host user with at least two types, since
                // a merge needs another type as its target.
                sepDeleteMerge.Visibility = Visibility.Hidden;
                lmDeleteMerge.Visibility = Visibility.Hidden;

                if (App.CurrentUser.IsHost && value.Count() > 1)
                {
                    sepDeleteMerge.Visibility = Visibility.Visible;
                    lmDeleteMerge.Visibility = Visibility.Visible;
                }

                // ItemsSource is reset to null before the new list is assigned, so the control
                // rebinds; the default view is then refreshed.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                ICollectionView viw = CollectionViewSource.GetDefaultView(lst.ItemsSource);
                viw.Refresh();
            }
        }


        Products rep = new Products();
        public AdjustmentTypes()
        {
            InitializeComponent();
            Models = rep.GetAdjustmentTypes().ToList();
        }


        private void lmNew_Click(object sender, RoutedEventArgs e)
        {

            AdjustmentTypeDialog diag = new AdjustmentTypeDialog();
            diag.ShowDialog();
            // DialogResult is true only after a Submit that passed validation.
            if (diag.DialogResult.Value)
            {
                rep.Save(diag.Model);
                this.Models = rep.GetAdjustmentTypes().ToList();
            }

        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {

            if (lst.SelectedIndex >= 0)
            {
                StockAdjustmentType item = (StockAdjustmentType)lst.SelectedItem;
                // TypeId carries the existing key, so Save gets the same id with the edited
                // description.
                AdjustmentTypeDialog diag = new AdjustmentTypeDialog { Title = "Update Adjustment TypeId", TypeId = item.TypeId };
                diag.txtDescription.Text = item.Description;

                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    rep.Save(diag.Model);
                    this.Models = rep.GetAdjustmentTypes().ToList();
                }
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    StockAdjustmentType item = (StockAdjustmentType)lst.SelectedItem;

                    // The alert result is compared by its lower-cased name, so only a Yes answer
                    // goes on.
                    if (App.Alert("Are you sure you want to delete " + item.Description, System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        rep.Delete(item);
                        this.Models = rep.GetAdjustmentTypes().ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Repository failures land here and leave the list as it was.
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmDeleteMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    StockAdjustmentType oItem = (StockAdjustmentType)lst.SelectedItem;
                    // The choices leave out the selected type; e.g. with types 1, 2 and 3 and type
                    // 2 selected, the choices are 1 and 3.
                    List<StockAdjustmentType> items = this.Models.Where(x => x.TypeId != oItem.TypeId).ToList();

                    // Reached when the selected type is the only one in the list.
                    if (items.Count() == 0)
                    {
                        throw new InvalidOperationException("You must select an adjustment type to continue");
                    }

                    var diag = new ValbeVan.WPF.Dialogs.SelectDialog(items.Select(x => new ListItem(x.TypeId, x.Description)).ToList());
                    diag.Title = "Select Adjustment Type";
                    diag.Description = $"Select the adjustment type that will replace {oItem.Description}.";
                    diag.ShowDialog();

                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        // Maps the Id picked in SelectDialog back to its type in the candidate
                        // list.
                        StockAdjustmentType nItem = items.First(x => x.TypeId == diag.Item.Id);

                        if (App.Alert($"You are about to delete {oItem.Description} from the list of adjustment types" +
                            $"\n\n- All attached stock adjustments will be transfered to {nItem.Description}" +
                            $"\n\nAre you sure you want to continue?", System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                        {
                            // Only the replacement's TypeId is passed; the message above tells the
                            // user that attached stock adjustments move to it.
                            rep.DeleteAndMerge(oItem, nItem.TypeId);
                            this.Models = rep.GetAdjustmentTypes().ToList();
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fits the list to the space below the top panel, less a 60 unit margin, and never
            // below zero; e.g. a height of 500 and a panel 40 high give 400.
            this.lst.Height = Math.Max(0, this.ActualHeight - (TopPanel.ActualHeight + 60));
        }
    }
}
