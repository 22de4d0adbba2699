/*
 * Lists receivables from the repository, sorted by `FullName`, and filters them in memory as the
 * user searches. Clicking a column header passes the rows and the saved sort state to
 * `Common.OrderGridView` and shows the result. Three actions work on the selected row. Pay-from
 * and refund-to both open `DepositDialog` with the repository and the row, and differ only in
 * their last argument (false or true). Transfer-debit opens `TransferDebitDialog`. Each action
 * reloads from the repository only when its dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Entities;

// ReSharper disable once CheckNamespace
namespace ValbeVan.WPF.Accounting.Accounts;

public partial class Receivables
{
    private readonly Repository.Account _rep = new Repository.Account();
    /// <summary>
    /// Full set from the last load; every filter starts from this list, not from the rows currently
    /// shown.
    /// </summary>
    private List<Receivable> _receivables;
    private string _path = string.Empty;
    private bool _descending;

    public Receivables()
    {
        InitializeComponent();
    }

    private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        // `_path` and `_descending` persist any sort state `Common.OrderGridView` sets between
        // header clicks.
        Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
    }

    protected List<Receivable> Models
    {
        get => (List<Receivable>)Lst.ItemsSource;
        set
        {
            // Setting null first forces a rebind even when the same list instance comes back.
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
            _receivables = _rep.GetReceivables().OrderBy(x => x.FullName).ToList();
            Models = _receivables;
            Lst.Focus();
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    /// <summary>
    /// The second parameter is a string rather than `KeyEventArgs`, so this handler is attached to
    /// an event that passes a string; the filter reads `TxtQ.Text`, not that argument.
    /// </summary>
    private void txtQ_KeyUp(object sender, string e)
    {
        Models = _receivables.Where(x => x.SearchText.Search(TxtQ.Text)).ToList();
    }

    private void lmPayFrom_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // With no row selected this returns silently, while transfer-debit shows a message
            // instead.
            if (Lst.SelectedIndex < 0) return;
            var win = new DepositDialog(_rep, Lst.SelectedItem as Receivable, false);
            win.ShowDialog();
            if (win.DialogResult.GetValueOrDefault())
            {
                App.Alert("Account was successfully credited");
                RefreshList();
            }
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void lmRefundTo_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (Lst.SelectedIndex < 0) return;
            // This is the same dialog as pay-from; the true flag is the only difference, and the
            // success message text is the same.
            var win = new DepositDialog(_rep, Lst.SelectedItem as Receivable, true);
            win.ShowDialog();
            if (win.DialogResult.GetValueOrDefault())
            {
                App.Alert("Account was successfully credited");
                RefreshList();
            }
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void lmTransferDebit_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Throwing here sends control to the catch below, so the user sees this message
            // through `App.Alert`.
            if (Lst.SelectedIndex < 0)
                throw new InvalidOperationException("Please select an account from the list");
            var win = new TransferDebitDialog(_rep, (Receivable)Lst.SelectedItem);
            win.ShowDialog();
            if (win.DialogResult.GetValueOrDefault())
            {
                RefreshList();
            }
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void lRefresh_Click(object sender, RoutedEventArgs e)
    {
        RefreshList();
    }

    private void this_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // 105 pixels are kept for the rest of the window; `Math.Max` keeps the height non-negative
        // when the window is smaller.
        Lst.Height = Math.Max(0, ActualHeight - 105);
    }
}
