// Stands in for LiveCharts.Charts: turns series values into numbers for the charts to draw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LiveCharts.Defaults;

namespace LiveCharts.Charts
{
    internal static class ChartCore
    {
        public static List<double> ToDoubles(IEnumerable values)
        {
            if (values == null) return new List<double>();
            return values.Cast<object>()
                .Select(x => x is ObservableValue o ? o.Value : Convert.ToDouble(x))
                .ToList();
        }
    }
}
