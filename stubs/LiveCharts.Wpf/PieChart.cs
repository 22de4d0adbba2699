// Stands in for LiveCharts.Wpf.PieChart: draws one slice per series, sized by the sum of its values.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using LiveCharts.Charts;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Draws plain slices clockwise from the top, with no tooltips, hover push-out, inner radius or
    /// animation as in LiveCharts' PieChart; each slice is the sum of a series' positive values.
    /// </summary>
    public class PieChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register("Series", typeof(SeriesCollection), typeof(PieChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Brush[] Palette = { Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.Goldenrod, Brushes.MediumPurple, Brushes.Teal };

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            var slices = (Series ?? new SeriesCollection()).Select(s => new { s.Title, s.DataLabels, Value = ChartCore.ToDoubles(s.Values).Where(v => v > 0).Sum() }).ToList();
            var total = slices.Sum(x => x.Value);
            if (total <= 0) return;

            var radius = Math.Min(ActualWidth, ActualHeight) / 2;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var start = 0.0;
            for (var i = 0; i < slices.Count; i++)
            {
                var sweep = slices[i].Value / total * 2 * Math.PI;
                var brush = Palette[i % Palette.Length];
                if (sweep >= 2 * Math.PI - 1e-9)
                {
                    dc.DrawEllipse(brush, null, center, radius, radius);
                }
                else if (sweep > 0)
                {
                    var figure = new PathFigure { StartPoint = center, IsClosed = true };
                    figure.Segments.Add(new LineSegment(PointAt(center, radius, start), true));
                    figure.Segments.Add(new ArcSegment(PointAt(center, radius, start + sweep), new Size(radius, radius), 0, sweep > Math.PI, SweepDirection.Clockwise, true));
                    dc.DrawGeometry(brush, new Pen(Brushes.White, 1), new PathGeometry(new[] { figure }));
                }
                if (slices[i].DataLabels && sweep > 0)
                {
                    var text = new FormattedText(slices[i].Title + " " + slices[i].Value.ToString("N0"), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, Brushes.Black);
                    var at = PointAt(center, radius * 0.6, start + sweep / 2);
                    dc.DrawText(text, new Point(at.X - text.Width / 2, at.Y - text.Height / 2));
                }
                start += sweep;
            }
        }

        private static Point PointAt(Point center, double radius, double angle)
        {
            return new Point(center.X + radius * Math.Sin(angle), center.Y - radius * Math.Cos(angle));
        }
    }
}
