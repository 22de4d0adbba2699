/*
 * Imports a scanned stock list from a text file in two steps. Browse reads the file's non-blank
 * lines and splits the first line on commas to offer its columns in three combos. Submit passes
 * all the lines, plus the chosen code, quantity and optional expiry columns, to
 * SaveAndGetTempItems with the store and merge flag given at construction. The lines stay in
 * _lines between the two steps, so Submit refuses to run until a file has been read.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class ImportScanDialog : ModernDialog
    {
        public ImportScanDialog(Repository.Stocks rep, int storeId, bool merge)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _storeId = storeId;
            _merge = merge;
        }

        private readonly Repository.Stocks _rep;
        private readonly int _storeId;
        private readonly bool _merge;
        private List<string> _lines = new List<string>();

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new Microsoft.Win32.OpenFileDialog { Filter = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*" };
                if (dlg.ShowDialog() != true) return;
                txtFile.Text = dlg.FileName;
                // Blank and whitespace-only lines are dropped; the first remaining line supplies
                // the column labels.
                _lines = System.IO.File.ReadAllLines(dlg.FileName).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                if (!_lines.Any())
                    throw new InvalidOperationException("The file is empty");
                // Each column's Id is its zero-based index and its label counts from one, e.g. a
                // first line "SKU,Qty" gives Id 0 labelled "1: SKU" and Id 1 labelled "2: Qty".
                var columns = _lines.First().Split(',').Select((x, i) => new ListItem(i, string.Format("{0}: {1}", i + 1, x))).ToList();
                // Expiry is optional: the "None" entry carries Id -1 and is listed first.
                var expiry = new List<ListItem> { new ListItem(-1, "None") };
                expiry.AddRange(columns);
                cmbCode.ItemsSource = columns;
                cmbQuantity.ItemsSource = columns;
                cmbExpiry.ItemsSource = expiry;
                cmbCode.SelectedIndex = 0;
                // A one-column file preselects the same column for both code and quantity.
                cmbQuantity.SelectedIndex = columns.Count > 1 ? 1 : 0;
                cmbExpiry.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // _lines is still empty when no file was read or the read failed, which blocks the
                // submit.
                if (!_lines.Any() || cmbCode.SelectedIndex < 0 || cmbQuantity.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a file and its columns");
                CSVColomnModel.ResetIndex();
                // Built in the fixed order code, quantity, expiry; the expiry entry carries -1
                // when "None" is chosen.
                var columns = new List<CSVColomnModel>
                {
                    new CSVColomnModel { ColumnIndex = ((ListItem)cmbCode.SelectedItem).Id },
                    new CSVColomnModel { ColumnIndex = ((ListItem)cmbQuantity.SelectedItem).Id },
                    new CSVColomnModel { ColumnIndex = ((ListItem)cmbExpiry.SelectedItem).Id }
                };
                _rep.SaveAndGetTempItems(_lines, columns, _storeId, _merge);
                // Reached only if the save did not throw, so a failed import keeps the dialog open
                // with an alert.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
