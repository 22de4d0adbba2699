/*
 * Lists open consultations in a sortable, filterable grid and opens a details dialog for the
 * selected one. RefreshList loads the full list into _consultations, the unfiltered source. Typing
 * in txtQ filters that source into Models, the list actually shown, and header clicks re-sort
 * Models. The list reloads when the control loads, on the refresh command, and after the details
 * dialog reports changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for Consultations.xaml
    /// </summary>
    public partial class Consultations : UserControl
    {
        protected List<Data.ConsultationView> Models
        {
            get
            {
                return (List<Data.ConsultationView>)lst.ItemsSource;
            }
            set
            {
                // Clearing ItemsSource first makes the ListView rebind even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private readonly Repository.Medical _rep = new Repository.Medical();
        private List<Data.ConsultationView> _consultations;
        private string _path = string.Empty;
        private bool _descending;

        public Consultations()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending are passed by ref so the column and direction of one sort
            // carry into the next header click.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void RefreshList()
        {
            try
            {
                _consultations = _rep.GetOpenConsultationViews();
                Models = _consultations;
                // The filter box is cleared because the freshly loaded list is unfiltered.
                txtQ.Text = "";
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            if (_consultations == null)
            {
                return;
            }
            // Each item is kept when its Tags contain the lowercased query; the guard above skips
            // filtering before the first load.
            Models = _consultations.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var dg = new ConsultationDetailsDialog(_rep, new Repository.Stocks(), (Data.ConsultationView)lst.SelectedItem);
                    dg.ShowDialog();
                    // Reloads only when the dialog reports a change; otherwise the current filter
                    // and rows stay as they are.
                    if (dg.IsDirty) 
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

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clamped at 0 because WPF rejects a negative Height when the control is shorter than
            // the 105 units reserved for the rest of the layout.
            lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
