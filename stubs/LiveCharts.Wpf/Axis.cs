// Stands in for LiveCharts.Wpf.Axis and AxesCollection: the labels along a chart axis.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace LiveCharts.Wpf
{
    public class Axis : FrameworkElement
    {
        public IList<string> Labels { get; set; }
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }
}
