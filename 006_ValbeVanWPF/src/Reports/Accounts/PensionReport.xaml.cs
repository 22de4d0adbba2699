/*
 * Lists pension contribution wages for one payroll run and exports them per pension manager. On
 * load, and again from the filter, a payroll dialog picks the run, and its id fetches rows through
 * Report.GetPensionWages. The Wages setter binds those rows and sets the heading. Print reads the
 * bound rows back from the list and asks for a pension manager. It then narrows the rows and sorts
 * them by name, and writes them to an Excel file the user picks.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for PensionReport.xaml
    /// </summary>
    public partial class PensionReport : UserControl
    {
        private int _payrollId;
        private string _month;
        private string _year;

        public PensionReport()
        {
            // The dialog defaults to the month before today, so a January run pre-selects December
            // of the previous year.
            _month = DateTime.Now.AddMonths(-1).ToString("MMMM");
            _year = DateTime.Now.AddMonths(-1).ToString("yyy");
            InitializeComponent();
        }
        protected IEnumerable<PensionWageView> Wages
        {
            set
            {
                try
                {
                    // The heading takes its month from the first row; a null or empty set leaves
                    // the previous heading in place.
                    if (value != null && value.Any())
                        Heading.Text = $"PENSION CONTRIBUTIONS FOR {value.First().ValueDate:MMMM yyy}";
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;
                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch
                {

                }
            }
        }
        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The payroll dialog opens as soon as the control loads, so rows can appear
                // without a separate filter click.
                Filter(sender, e);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new PayrollDialog(Report.GetMonths(), Report.GetYears())
                {
                    cmbMonths = { SelectedItem = _month },
                    cmbYears = { SelectedItem = _year }
                };
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    _payrollId = dialog.PayrollId;
                    // The chosen month and year are kept so the next dialog opens on the same
                    // selection.
                    _month = dialog.cmbMonths.Text;
                    _year = dialog.cmbYears.Text;
                    Wages = Report.GetPensionWages(_payrollId);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rows come back from the list's ItemsSource, so Print uses whatever the last
                // confirmed payroll loaded.
                var models = (IEnumerable<PensionWageView>)lst.ItemsSource;
                if (models == null || !models.Any()) throw new InvalidOperationException("There is nothing to export.");
                var printMode = (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                var mdiag = new PensionManagerDialog();
                mdiag.cmbManager.ItemsSource = Report.GetPensionManagers();
                mdiag.ShowDialog();
                if (!mdiag.DialogResult.GetValueOrDefault()) return;
                // A negative manager Id keeps every row. Otherwise only staff under that manager
                // remain, ordered by FullName.
                var data = (mdiag.Manager.Id >= 0 ? models.Where(x => x.PensionManagerId == mdiag.Manager.Id) : models).OrderBy(x => x.FullName).ToList();
                if (data.Count == 0) throw new InvalidOperationException("There are no staff under the selected pension manager, please select another.");
                // Only the Excel mode writes output, and the file is created only when the save
                // dialog returns OK.
                if (printMode == PrintMode.Excel)
                {
                    var dlg = new System.Windows.Forms.SaveFileDialog { Filter = Shared.GetSaveFileDialogFilter(printMode) };
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var document = new ExcelDocument(dlg.FileName);
                        document.Export(data, mdiag.Manager.Description, null);
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // WPF rejects a height below zero, and the empty catch then keeps the previous
                // height.
                lst.Height = ActualHeight - 100;
            }
            catch
            {
            }
        }
    }
}
