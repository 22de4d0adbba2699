/*
 * Shows cheque payments in a list, filtered by a date range and a cheque status chosen in a
 * ChequesFilter dialog. Filter fills the dialog with the last used dates and status index, and
 * only when the dialog returns true does it store the new choices and reload the list from
 * Report.GetCheques. The stored fields carry the previous filter into the next dialog, and the
 * list height follows the page size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Transactions;

public partial class Cheques
{
    private DateTime from = DateTime.Now;
    private DateTime to = DateTime.Now;
    private int status = 0;

    public Cheques() => this.InitializeComponent();

    protected IEnumerable<Payment> Models
    {
        set
        {
            try
            {
                // Clearing ItemsSource before assigning makes the list rebind even when value is
                // the same collection as before.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
            catch (Exception) { }
        }
    }

    private void Filter(object sender, RoutedEventArgs e)
    {
        try
        {
            ChequesFilter input = new();
            input.cmbStatus.ItemsSource = Report.GetChequeStatus();
            input.txtFrom.SelectedDate = this.from;
            input.txtTo.SelectedDate = this.to;
            // The status is kept as a combo index for restoring the dialog, while the query at the
            // end uses the Id of the selected ListItem.
            input.cmbStatus.SelectedIndex = this.status;
            input.ShowDialog();
            if (input.DialogResult != null && input.DialogResult.Value)
            {
                this.from = input.txtFrom.SelectedDate.Value;
                this.to = input.txtTo.SelectedDate.Value;
                this.status = input.cmbStatus.SelectedIndex;
                this.Models = Report.GetCheques(this.from, this.to, ((ListItem)input.cmbStatus.SelectedItem).Id);
            }
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void Print(object sender, RoutedEventArgs e)
    {
        try
        {
            throw new InvalidOperationException("Export function not available");
        }
        catch (Exception ex) { App.Alert(ex.Message); }
    }

    private void this_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        try
        {
            // Keeps the list 100 units shorter than the page, e.g. a 600-high page gives a
            // 500-high list.
            this.lst.Height = this.ActualHeight - 100;
        }
        catch (Exception) { }
    }
}
