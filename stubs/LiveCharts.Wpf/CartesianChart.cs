// Stands in for LiveCharts.Wpf.CartesianChart: draws its stacked column series with the first X axis' labels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using LiveCharts.Charts;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Every series is drawn as stacked columns, whatever its type. There is no Y axis, tooltip or
    /// animation, all of which LiveCharts' CartesianChart has.
    /// </summary>
    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register("Series", typeof(SeriesCollection), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register("AxisX", typeof(AxesCollection), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Brush[] Palette = { Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.Goldenrod, Brushes.MediumPurple };

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public AxesCollection AxisX
        {
            get { return (AxesCollection)GetValue(AxisXProperty); }
            set { SetValue(AxisXProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            var series = (Series ?? new SeriesCollection()).Select(s => ChartCore.ToDoubles(s.Values)).ToList();
            var count = series.Count == 0 ? 0 : series.Max(v => v.Count);
            if (count == 0) return;

            var totals = Enumerable.Range(0, count).Select(i => series.Sum(v => i < v.Count ? Math.Max(0, v[i]) : 0)).ToList();
            var max = Math.Max(totals.Max(), 1);
            var labels = AxisX?.FirstOrDefault()?.Labels ?? new List<string>();
            const double labelHeight = 20;
            var height = Math.Max(0, ActualHeight - labelHeight);
            var slot = ActualWidth / count;

            for (var i = 0; i < count; i++)
            {
                var bottom = height;
                for (var s = 0; s < series.Count; s++)
                {
                    if (i >= series[s].Count || series[s][i] <= 0) continue;
                    var h = series[s][i] / max * height;
                    dc.DrawRectangle(Palette[s % Palette.Length], null, new Rect(i * slot + slot * 0.15, bottom - h, slot * 0.7, h));
                    bottom -= h;
                }
                if (i < labels.Count)
                {
                    var text = new FormattedText(labels[i], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, Brushes.Black)
                    {
                        MaxTextWidth = Math.Max(1, slot),
                        MaxLineCount = 1,
                        TextAlignment = TextAlignment.Center
                    };
                    dc.DrawText(text, new Point(i * slot, height + 2));
                }
            }
        }
    }
}
