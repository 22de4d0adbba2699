/*
 * Fills the dashboard's two charts from a single monthly sales query: a stacked column chart of
 * per-month figures and a pie chart of per-department totals. The Loaded handler calls LoadChart,
 * which splits one list of ChartItem records by their Type, so both charts come from the same
 * fetch. Managers see each month split into cost and profit stacks, while other users see one net
 * sales column per month. Any exception while loading is caught and ignored, and the charts stay
 * as they were.
 */
using LiveCharts;
using LiveCharts.Charts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    public partial class Dashboard
    {
        public Dashboard()
        {
            InitializeComponent();
        }

        #region Methods

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadChart();
            }
            catch
            {

            }
        }

        void LoadChart()
        {
            try
            {
                // One call returns both kinds of rows; Sales rows feed the column chart and
                // Department rows feed the pie chart.
                List<ChartItem> data = Report.GetMonthlySalesForChart();

                //----- Monthly Totals
                if (App.CurrentUser.HasRole(Roles.Manager))
                {
                    // With StackMode.Values the Profit column sits on top of Cost, so each
                    // column's full height is cost plus profit for that month.
                    chtMonthlySales.Series = new SeriesCollection
                    {
                        new StackedColumnSeries
                        {
                            Name = "Cost",
                            Values = new ChartValues<decimal>(data.Where(x=>x.Type == ChartItemType.Sales).Select(x=>x.Cost).ToArray()),
                            StackMode = StackMode.Values,
                            DataLabels = false
                        },

                         new StackedColumnSeries
                        {
                            Name = "Profit",
                            Values = new ChartValues<decimal>(data.Where(x=>x.Type == ChartItemType.Sales).Select(x=>x.Profit).ToArray()),
                            StackMode = StackMode.Values,
                            DataLabels = false
                        }
                    };
                }
                else
                {
                    chtMonthlySales.Series = new SeriesCollection
                    {
                        new StackedColumnSeries
                        {
                            Name = "Sales",
                            Values = new ChartValues<decimal>(data.Where(x=>x.Type == ChartItemType.Sales).Select(x=>x.Net).ToArray()),
                            StackMode = StackMode.Values,
                            DataLabels = false
                        }
                    };
                }

                chtMonthlySales.AxisX = new AxesCollection
                {
                    new Axis
                    {
                        // Labels use the same Sales filter in the same order as the series values,
                        // so label i names column i; "MMM yyy" gives the abbreviated month name
                        // and the year.
                        Labels = data.Where(x=>x.Type == ChartItemType.Sales).Select(x=>x.Date.ToString("MMM yyy")).ToArray()
                    }
                };

                //----- Department Sales
                SeriesCollection deptSeries = new SeriesCollection();
                // Each Department row becomes its own slice holding a single value titled by its
                // description, so the slice count equals the number of department rows.
                foreach (ChartItem item in data.Where(x => x.Type == ChartItemType.Department))
                {
                    // Net is cast to double because ObservableValue holds a double.
                    deptSeries.Add(new PieSeries
                    {
                        Title = item.Description,
                        Values = new ChartValues<ObservableValue> { new ObservableValue((double)item.Net) },
                        DataLabels = true
                    });
                }
                pieDeptSales.Series = deptSeries;
            }
            catch
            {

            }
        }

        #endregion

        #region Events

        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        #endregion

    }
}
