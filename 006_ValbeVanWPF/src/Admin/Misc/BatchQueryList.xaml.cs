/*
 * Loads the stored batch queries newest first and filters them in memory by reference or query
 * text as the user types.
 */
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Misc
{
    public partial class BatchQueryList : UserControl
    {
        private List<BatchQuery> _queries = new List<BatchQuery>();

        public BatchQueryList()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The queries are loaded once, when the control loads. The filter handler is then
                // called directly with null event args, which it never reads, so the list appears
                // through the current search text.
                _queries = Shared.DataContext.BatchQueries.OrderByDescending(x => x.Date).ToList();
                txtQ_KeyUp(this, null);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            var q = txtQ.Text.ToLower();
            // A null Ref or Query is treated as empty text, so a row lacking both matches only an
            // empty search.
            lst.ItemsSource = _queries.Where(x => (x.Ref ?? "").ToLower().Contains(q) || (x.Query ?? "").ToLower().Contains(q)).ToList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 40 pixels, and never goes below zero.
            lst.Height = Math.Max(0, ActualHeight - 40);
        }
    }
}
