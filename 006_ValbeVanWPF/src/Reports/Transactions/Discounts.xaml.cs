/*
 * Lists discount transactions for a date range and a user picked in a DateSelectFilter dialog,
 * with totals for gross, discount, net, cost and margin plus a record count. Filter loads rows
 * through Report.GetDiscounts, and the Models setter rebinds the list and recomputes the totals,
 * so filtering and sorting both go through it. The list's ItemsSource is the one store of rows:
 * header clicks re-sort it by the clicked column, and Print and ViewDetails read its current order
 * and selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Reports.Inventory;
using Enums = ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Reports.Transactions;

public partial class Discounts
{
    /// <summary>
    /// Combo index of the last chosen user, restored into the next filter dialog.
    /// </summary>
    private int staff = 0;
    private DateTime from = DateTime.Now;
    /// <summary>
    /// Path and Descending remember the last sorted column and its direction between header clicks.
    /// </summary>
    private string Path = string.Empty;
    private bool Descending;
    private DateTime to = DateTime.Now;

    public Discounts() => this.InitializeComponent();

    protected List<DiscountTransaction> Models
    {
        // The cast holds because the setter only ever assigns a List<DiscountTransaction>.
        get => (List<DiscountTransaction>)this.lst.ItemsSource;
        set
        {
            this.lst.ItemsSource = null;
            this.lst.ItemsSource = value;
            CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            // Totals are summed over the whole list on every set, so re-sorting gives the same
            // figures; e.g. rows with Gross 100 and 50 show "Gross: 150.00".
            this.txtTotals.Text = $"Gross: {value.Sum(x => x.Gross):N2}  ";
            this.txtTotals.Text += $"Discount: {value.Sum(x => x.Discount):N2}  ";
            this.txtTotals.Text += $"Net: {value.Sum(x => x.Net):N2}  ";
            this.txtTotals.Text += $"Cost: {value.Sum(x => x.TotalCost):N2}  ";
            this.txtTotals.Text += $"Margin: {value.Sum(x => x.Profit):N2}  ";
            this.txtTotals.Text += $"Records: {value.Count:N0}";
        }
    }

    private void Filter(object sender, RoutedEventArgs e)
    {
        try
        {
            DateSelectFilter input =
                    new("Discount Filter", Report.GetUsers()) { txtFrom = { SelectedDate = this.from }, txtTo = { SelectedDate = this.to }, cmb = { SelectedIndex = this.staff } };
            input.ShowDialog();
            if (input.DialogResult != null && input.DialogResult.Value)
            {
                this.from = input.txtFrom.SelectedDate.Value;
                this.to = input.txtTo.SelectedDate.Value;
                this.staff = input.cmb.SelectedIndex;
                // The user's Key from the dialog's selected item is what limits the query to one
                // staff member.
                this.Models = Report.GetDiscounts(this.from, this.to, input.SelectedItem.Key).ToList();
            }
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void Print(object sender, RoutedEventArgs e)
    {
        try
        {
            // Every row carries the same Filter text built from the stored range; the print mode
            // comes from the clicked menu item's Uid, so each such item's Uid must hold a
            // PrintMode number.
            Common.Print("Discounts", this.Models.Select(x => new ReportData
            {
                Date = x.EnteredOn,
                Type = x.Type,
                ReceiptNo = x.ReceiptNo,
                Gross = x.Gross,
                Discount = x.Discount,
                Net = x.Net,
                Discounter = x.Discounter,
                Transactor = x.Transactor,
                Staff = x.Staff,
                Filter = $"{this.from:dd MMM yyy} to {this.to:dd MMM yyy}"
            }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt32(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Landscape);
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void ViewDetails(object sender, RoutedEventArgs e)
    {
        try
        {
            // A SelectedIndex of -1 means no row is selected, and nothing opens.
            if (this.lst.SelectedIndex >= 0)
            {
                Journal journal = Report.GetJournal(((DiscountTransaction)this.lst.SelectedItem).JournalId);
                // The details dialog opens only when the journal has at least one item.
                if (journal.AllItems.Any())
                {
                    Inventory.InvoicesDetails input = new(journal);
                    input.ShowDialog();
                }
            }
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            GridViewColumnHeader column = (sender as GridViewColumnHeader);
            string path = ((Binding)column.Column.DisplayMemberBinding).Path.Path;
            // Clicking the same column again flips the direction; any other column starts
            // ascending, e.g. Gross, Gross, Net gives ascending, descending, ascending.
            this.Descending = path.Equals(this.Path, StringComparison.CurrentCultureIgnoreCase) ? !this.Descending : false;
            this.Path = path;
            // Sorting reads the bound property by reflection, so it works only when the binding
            // path names a property directly on the row type; the result goes back through the
            // setter, which also refreshes the totals.
            this.Models = this.Descending
                ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList()
                : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    /// <summary>
    /// Math.Max keeps the height from going negative, e.g. a page 80 high gives 0 and one 508 high
    /// gives 400.
    /// </summary>
    private void this_SizeChanged(object sender, SizeChangedEventArgs e) =>
        this.lst.Height = Math.Max(0, this.ActualHeight - 108);
}
