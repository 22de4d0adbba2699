// Stands in for LiveCharts (core): SeriesCollection, ChartValues and StackMode.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LiveCharts.Wpf;

namespace LiveCharts
{
    /// <summary>
    /// StackMode lacks LiveCharts' Percentage member.
    /// </summary>
    public class SeriesCollection : ObservableCollection<Series>
    {
    }

    public class ChartValues<T> : ObservableCollection<T>
    {
        public ChartValues()
        {
        }

        public ChartValues(IEnumerable<T> values) : base(values)
        {
        }
    }

    public enum StackMode
    {
        Values
    }
}
