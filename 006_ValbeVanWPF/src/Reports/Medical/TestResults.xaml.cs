/*
 * A report view of lab results within a date range, which is chosen through DateRangeFilter and
 * sorted by date when loaded. The from and to fields keep the last confirmed range, so the filter
 * reopens with it. Header clicks re-sort the loaded rows through Common.OrderGridView, and _path
 * and _descending hold the sort state between clicks. Printing works on the one selected row: its
 * result items are fetched again and shown in a portrait print preview.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Medical
{
    /// <summary>
    /// Interaction logic for TestResults.xaml
    /// </summary>
    public partial class TestResults : UserControl
    {
        DateTime from = DateTime.Now;
        DateTime to = DateTime.Now; string _path = string.Empty;
        public TestResults()
        {
            InitializeComponent();
        }

        protected List<Entities.LabResultView> Models
        {
            get
            {
                return (List<Entities.LabResultView>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The constructor's date arguments are left out; the saved range is put into the
                // pickers right afterwards, and the role-based limit on the start date still
                // applies.
                DateRangeFilter filter = new DateRangeFilter("Lab Result Filter");
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;
                filter.ShowDialog();
                if (filter.DialogResult.Value)
                {
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    // Rows arrive in ascending date order until a header click re-sorts them.
                    Models = Report.GetTestResults(from, to).OrderBy(x => x.Date).ToList();
                };
            }catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private bool _descending;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView<Entities.LabResultView>(Models, (GridViewColumnHeader)sender,ref _path, ref _descending);
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // If no row is selected, printing does nothing.
                if (lst.SelectedIndex >= 0)
                {
                    // Each item of the chosen lab result becomes one ReportData row. The patient
                    // name is reached through the result's journal service, journal and
                    // transactor, and a missing Value prints as an empty string.
                    Common.Print("LabResult", Report.GetTestResultItems(((Entities.LabResultView)lst.SelectedItem).Id).Select(x => new Entities.ReportData
                    {
                        Date = x.LabResult.Date,
                        FullName = x.LabResult.JournalService.Journal.Transactor.FullName,
                        LabNo = x.LabResult.LabNo,
                        Sample = x.LabResult.Sample,
                        Request = x.LabResult.Request,
                        Details = x.LabResult.Details,
                        Description = x.LabReference.Description,
                        Value = x.Value ?? "",
                        Range = x.LabReference.Range,
                        Filter = "Lab Test Result for " + x.LabResult.JournalService.Journal.Transactor.FullName,
                    }).ToList(), PrintMode.PrintPreview, PrintOrientations.Portrait, PrintSize.A4);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clamped at zero, so a control shorter than 108 gets no negative list height.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
