/*
 * Lists lab references with a live description filter and opens LabReferenceDialog to add or edit
 * one. The repository result is kept whole in OModels while the list shows a sorted copy, so each
 * filter starts from the full set. After a dialog closes with a true result, the whole list is
 * reloaded from the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows;
using ValbeVan.Common;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Medical.Laboratory
{
    public partial class LabReferences
    {
        /// <summary>
        /// Holds the unfiltered references from the last successful load; the search box filters
        /// from this list.
        /// </summary>
        protected List<LabReference> OModels { get; set; }
        private readonly Repository.Medical _rep = new Repository.Medical();

        public LabReferences()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This property is write-only. It assigns a copy sorted by description, clearing
        /// ItemsSource first so the list rebinds and refreshes.
        /// </summary>
        protected List<LabReference> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource =value.OrderBy(x=>x.Description).ToList(); 
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            this.RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                OModels = _rep.GetLabReferences().ToList(); 
                Models = OModels;
                lst.Focus();
            }
            catch (Exception exception)
            {
                // When a load fails, the previous list is kept, or an empty one if nothing has
                // loaded yet, so later filtering still has a list to work on.
                OModels = OModels ?? new List<LabReference>();
                App.Alert(exception.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on Description; an empty box matches every item.
            // Throws if a Description is null.
            Models =OModels.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList(); 
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new LabReferenceDialog(_rep);
                dialog.ShowDialog();
                // DialogResult is a nullable bool, and only true triggers a reload.
                if (dialog.DialogResult.Value)
                {
                    this.RefreshList();
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Assigning LabReference copies the selected item's id and fields into the
                    // dialog and sets its update title, so the save carries that id.
                    LabReferenceDialog dialog = new LabReferenceDialog(_rep)
                    {
                        LabReference = (LabReference) lst.SelectedItem
                    };
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        this.RefreshList();
                    }
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 155 units shorter than the page, never below zero: a 500-high page
            // gives a 345-high list.
            lst.Height = Math.Max(0, this.ActualHeight - 155);
        }
    }
}
