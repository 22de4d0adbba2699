/*
 * Lists the custom tags of one type, shows the items of the selected tag, and lets the user add,
 * edit and delete both. RefreshList reloads tags from the repository into _tags, which keeps the
 * unfiltered list. The CustomTags setter sorts whatever list it is given and selects the first
 * row, and that selection change loads the chosen tag's items. Tag edits open CustomTagDialog and
 * item edits open TextDialog; a true dialog result reloads the affected list. Errors go to
 * App.Alert, except in RefreshItems, which ignores them.
 */
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System.Windows.Data;
using ValbeVan.Repository;
using System.Windows.Input;

namespace ValbeVan.WPF.Dialogs
{
    public partial class CustomTagsDialog : ModernDialog
    {
        readonly Misc _rep = new Misc();
        /// <summary>
        /// Holds the last full list from the repository; search filters from it, so each key press
        /// starts from all tags rather than from the previous filtered result.
        /// </summary>
        public List<CustomTag> _tags;
        public CustomTagType _type;

        /// <summary>
        /// All Branch users have access,
        /// Used to add Customer Tag, Product Tag
        /// </summary>
        public CustomTagsDialog(Misc rep, CustomTagType type)
        {
            InitializeComponent();
            _rep = rep;
            _type = type;


            // Types without a case here keep whatever title was already set.
            switch(_type)
            {
                case CustomTagType.ProductTag:
                    Title = "Product Tags";
                    break;
                case CustomTagType.CustomerTag:
                    Title = "Customer Tags";
                    break;
                case CustomTagType.ServiceTag:
                    Title = "Service Tags";
                    break;
            }
        }

        /// <summary>
        /// Fills the tag list for the first time once the dialog has loaded.
        /// </summary>
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        void RefreshList()
        {
            try
            {
                // After reloading, the list goes through CustomTags, which sorts it and selects
                // the first row; the search box is cleared because the shown list is now
                // unfiltered.
                _tags = _rep.GetCustomTags(_type);

                CustomTags = _tags;

                txtQ.Text = "";

                lstTags.Focus();
            }
            catch (Exception ex)
            {
                // Keeps _tags non-null after a failure so that searching and clearing the search
                // still have a list to work from.
                if (_tags == null)
                    _tags = new List<CustomTag>();

                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reloads only the items of the currently selected tag, after an item is added, edited or
        /// deleted. With no selection it does nothing, and any error is swallowed.
        /// </summary>
        void RefreshItems()
        {
            try
            {
                if (lstTags.SelectedIndex >= 0)
                {
                    CustomTag sel = (CustomTag)lstTags.SelectedItem;

                    CustomTagItems = _rep.GetCustomTagItems(sel.Id);

                    lstTagItems.Focus();
                }
            }
            catch { }

        }

        /// <summary>
        /// The getter returns the sorted copy bound to the list, not _tags.
        /// </summary>
        protected List<CustomTag> CustomTags
        {
            get { return (List<CustomTag>)lstTags.ItemsSource; }
            set
            {
                // Setting ItemsSource to null first makes the control drop its old binding before
                // the new list is attached.
                lstTags.ItemsSource = null;
                // Builds a new list ordered by Description, so tags described Size, Colour and
                // Brand show as Brand, Colour, Size.
                lstTags.ItemsSource = value.OrderBy(x => x.Description).ToList();

                CollectionViewSource.GetDefaultView(lstTags.ItemsSource).Refresh();

                //Select first row if any exist
                lstTags.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Write-only; the items are shown in the order the repository returned them, with no
        /// sorting.
        /// </summary>
        protected List<CustomTagItem> CustomTagItems
        {
            set
            {
                lstTagItems.ItemsSource = null;
                lstTagItems.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lstTagItems.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Matching is case-insensitive on both sides, so typing PRO keeps a tag described Product
        /// size. An empty box matches every tag.
        /// </summary>
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            //Search Model
            CustomTags = _tags.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        /// <summary>
        /// Restores the full list; it is re-sorted and its first row selected again.
        /// </summary>
        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = "";
            CustomTags = _tags;
        }

        private void lmNewTag_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The new tag gets this dialog's type, and the list is reloaded only when the tag
                // dialog reports a save.
                Window win = new CustomTagDialog(_rep, this._type);

                win.ShowDialog();

                if (win.DialogResult.Value)
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }

        private void lmEditTag_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstTags.SelectedIndex >= 0)
                {
                    // Passing the selected tag opens the dialog in update mode, filled with its
                    // description, multi flag and Id.
                    Window win = new CustomTagDialog(_rep, (CustomTag)lstTags.SelectedItem);

                    win.ShowDialog();

                    if (win.DialogResult.Value)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDeleteTag_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstTags.SelectedIndex >= 0)
                {
                    CustomTag sel = (CustomTag)lstTags.SelectedItem;
                    // Nothing is deleted unless the user answers Yes.
                    if (App.Alert("Are you sure remove " + sel.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(sel);

                        // The full list is reloaded and the first remaining tag is selected.
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        private void lstTags_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstTags.SelectedIndex >= 0)
                {
                    CustomTag sel = (CustomTag)lstTags.SelectedItem;
                    // The tag is fetched again by Id rather than read from the list row, and its
                    // items come from that fetched object.
                    CustomTag tag = _rep.GetCustomTag(sel.Id);
                    // A tag described Colour gives the heading COLOUR ITEMS.
                    Heading.Text = (tag.Description + " Items").ToUpper();

                    //Load Tag Items
                    CustomTagItems = tag.CustomTagItems.ToList();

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

        private void lmAddItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstTags.SelectedIndex >= 0)
                {
                    CustomTag tagSel = (CustomTag)lstTags.SelectedItem;

                    // The text dialog opens empty; its text becomes the description of a new item
                    // under the selected tag.
                    TextDialog win = new TextDialog(false);

                    win.ShowDialog();
                    if (win.DialogResult.Value)
                    {
                        _rep.Save(new CustomTagItem
                        {
                            Description = win.Text,
                            TagId = tagSel.Id,
                            UniversalId = ""
                        });

                        // Only the item list reloads, so the selected tag stays where it was.
                        RefreshItems();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be added, " + ex.Message);
            }
        }

        private void lmEditItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstTagItems.SelectedIndex >= 0)
                {
                    CustomTagItem itemSel = (CustomTagItem)lstTagItems.SelectedItem;

                    TextDialog win = new TextDialog(itemSel.Description, false);

                    win.ShowDialog();
                    if (win.DialogResult.Value)
                    {
                        // The saved item carries the existing Id and TagId together with the new
                        // description.
                        _rep.Save(new CustomTagItem
                        {
                            Id = itemSel.Id,
                            Description = win.Text,
                            TagId = itemSel.TagId
                        });

                        RefreshItems();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstTagItems.SelectedIndex >= 0)
                {
                    CustomTagItem itemSel = (CustomTagItem)lstTagItems.SelectedItem;

                    // The name of the alert result is lowercased and compared with yes, so only
                    // the Yes button leads to the delete.
                    if (App.Alert("Are you sure you want to delete " + itemSel.Description, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(itemSel);

                        RefreshItems();
                    }

                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }

        }

        /// <summary>
        /// Reloads the items of the current tag on request, without touching the tag list.
        /// </summary>
        private void lmRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            RefreshItems();
        }
    }
}
