/*
 * Shows account postings from the repository, newest first, in a list view. The full loaded set is
 * kept in `_tranx`, so typing in the search box filters in memory without querying again. Clicking
 * a column header passes the shown rows and the saved sort state to `Common.OrderGridView` and
 * shows the rows it returns. The New action opens `PostingDialog` with this window's repository
 * and reloads the postings only when that dialog reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Entities;

// ReSharper disable once CheckNamespace
namespace ValbeVan.WPF.Accounting.Accounts;

public partial class Posting
{
    private readonly Repository.Account _rep = new Repository.Account();
    private string _path = string.Empty;
    /// <summary>
    /// Full set from the last load; the search filter always starts from this list, so clearing the
    /// query brings back every loaded row.
    /// </summary>
    protected List<Journal> _tranx;
    private bool _descending;

    public Posting()
    {
        InitializeComponent();
    }

    private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        // `_path` and `_descending` are passed by ref, so any change `Common.OrderGridView` makes
        // to the sort column or direction carries over to the next header click.
        Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
    }

    protected List<Journal> Models
    {
        get => (List<Journal>)Lst.ItemsSource;
        set
        {
            // Clearing `ItemsSource` first forces the list to rebind even when the same List
            // instance is assigned again, for example after an in-place sort.
            Lst.ItemsSource = null;
            Lst.ItemsSource = value;
            CollectionViewSource.GetDefaultView(Lst.ItemsSource).Refresh();
        }
    }

    private void this_loaded(object sender, RoutedEventArgs e)
    {
        RefreshList();
    }

    private void RefreshList()
    {
        try
        {
            // The repository is asked with the argument 100, and the rows are then sorted again
            // here by Date, newest first.
            _tranx = _rep.GetRecentAccountPostings(100).OrderByDescending(x => x.Date).ToList();
            Models = _tranx;
            Lst.Focus();
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void txtQ_KeyUp(object sender, KeyEventArgs e)
    {
        try
        {
            // The query is lower-cased before the `Contains` match, so matches depend on the case
            // of `SearchText`. Any exception, including one from a null `_tranx` before the first
            // load, is swallowed and leaves the list unchanged.
            Models = _tranx.Where(x => x.SearchText.Contains(TxtQ.Text.ToLower())).ToList();
        }
        catch
        {
            // ignored
        }
    }

    private void lmRefresh_Click(object sender, RoutedEventArgs e)
    {
        // The query is cleared before the reload so the search box matches the unfiltered list
        // that follows.
        TxtQ.Text = string.Empty;
        RefreshList();
    }

    private void btnSearch_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            RefreshList();
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void lmNew_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var win = new PostingDialog(_rep);
            win.ShowDialog();
            // A null `DialogResult`, as when the dialog is closed without submitting, counts as
            // false, so nothing reloads on cancel.
            if (win.DialogResult.GetValueOrDefault())
            {
                _tranx = _rep.GetRecentAccountPostings(100).OrderByDescending(x => x.Date).ToList();
                Models = _tranx;
            }
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void this_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // 105 pixels are kept for the rest of the window. `Math.Max` stops a negative Height,
        // which WPF rejects, when the window is shorter than that.
        Lst.Height = Math.Max(0, ActualHeight - 105);
    }
}
