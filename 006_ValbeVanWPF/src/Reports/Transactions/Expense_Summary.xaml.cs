/*
 * Shows expenses summarised per description over a date range chosen in a DateRangeFilter dialog,
 * with the total amount and the record count. Filter fetches rows from Report.GetExpenseSummary
 * and assigns them through the Models setter, which rebinds the list and recalculates both totals.
 * Header clicks re-sort the same list by the clicked column. Print sends the current rows, in
 * their current order, to Common.Print with the date range as the filter text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Reports.Inventory;

namespace ValbeVan.WPF.Reports.Transactions;

public partial class ExpenseSummary
{
    private DateTime from = DateTime.Now;
    private string Path = string.Empty;
    private bool Descending;
    private DateTime to = DateTime.Now;

    public ExpenseSummary() => this.InitializeComponent();

    /// <summary>
    /// The entity type is written in full because this page class is itself named ExpenseSummary,
    /// which would otherwise hide it.
    /// </summary>
    protected List<ValbeVan.Entities.ExpenseSummary> Models
    {
        get => (List<ValbeVan.Entities.ExpenseSummary>)this.lst.ItemsSource;
        set
        {
            this.lst.ItemsSource = null;
            this.lst.ItemsSource = value;
            CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            this.txtGross.Text = $"Total: {value.Sum(x => x.Amount):N2}";
            this.txtCount.Text = $"No of Records: {value.Count():N0}";
        }
    }

    private void Filter(object sender, RoutedEventArgs e)
    {
        try
        {
            // Only the two dates are restored into the dialog; the last range chosen becomes the
            // starting range next time.
            DateRangeFilter input = new("Expense Filter", null, null) { txtFrom = { SelectedDate = this.from }, txtTo = { SelectedDate = this.to } };
            input.ShowDialog();
            if (input.DialogResult != null && input.DialogResult.Value)
            {
                this.from = input.txtFrom.SelectedDate.Value;
                this.to = input.txtTo.SelectedDate.Value;
                this.Models = Report.GetExpenseSummary(this.from, this.to).ToList();
            }
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void Print(object sender, RoutedEventArgs e)
    {
        try
        {
            // Each row is labelled with the same title and date range; the menu item's Uid is
            // parsed as a PrintMode number, and no orientation is passed here.
            Common.Print("ExpenseSummary", this.Models.Select(x => new ReportData
            {
                Description = x.Description,
                Average = x.AverageCost,
                Quantity = x.Quantity,
                Amount = x.Amount,
                Filter = $"{this.from:dd MMM yyy} to {this.to:dd MMM yyy}",
                Title = "Expense Summary"
            }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            GridViewColumnHeader column = (sender as GridViewColumnHeader);
            string path = ((Binding)column.Column.DisplayMemberBinding).Path.Path;
            // A repeat click on the same column flips the direction; a new column always starts
            // ascending.
            this.Descending = path.Equals(this.Path, StringComparison.CurrentCultureIgnoreCase) ? !this.Descending : false;
            this.Path = path;
            this.Models = this.Descending
                ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList()
                : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    /// <summary>
    /// Leaves 108 units for the controls around the list and never goes below zero, e.g. a 300-high
    /// page gives 192.
    /// </summary>
    private void this_SizeChanged(object sender, SizeChangedEventArgs e) =>
        this.lst.Height = Math.Max(0, this.ActualHeight - 108);
}
