// Stands in for LiveCharts.Wpf series: Series, StackedColumnSeries and PieSeries.
using System.Collections;
using System.Windows;
using LiveCharts;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Keeps only Title, Values and DataLabels from LiveCharts.
    /// </summary>
    public abstract class Series : FrameworkElement
    {
        public string Title { get; set; }

        public IList Values { get; set; }

        public bool DataLabels { get; set; }
    }

    public class StackedColumnSeries : Series
    {
        public StackMode StackMode { get; set; }
    }

    public class PieSeries : Series
    {
    }
}
