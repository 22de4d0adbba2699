/*
 * Keeps a price box and a markup box in step around a cost, with each result rounded to two
 * places. Typing a price sets markup to (price minus cost) / cost × 100, and typing a markup or
 * setting Cost sets price to cost + cost × markup / 100. With cost 50, a markup of 20 gives price
 * 60, and a price of 75 gives markup 50. Nothing is recalculated until both boxes hold numbers.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace ValbeVan.WPF.Customs
{
    /// <summary>
    /// Price and markup (per cent of cost) side by side; editing one works out the other from Cost.
    /// </summary>
    public class PriceMarkupBox : StackPanel
    {
        private readonly TextBox _price = new TextBox { Width = 100, ToolTip = "Price" };
        private readonly TextBox _markup = new TextBox { Width = 60, ToolTip = "Markup %" };
        private decimal _cost;
        /// <summary>
        /// True while Set writes a box, so that box's TextChanged handler does not recalculate the
        /// other box and bounce back.
        /// </summary>
        private bool _updating;

        public PriceMarkupBox()
        {
            Orientation = Orientation.Horizontal;
            Children.Add(_price);
            Children.Add(_markup);
            // A cost of zero or less skips the markup update, which avoids dividing by zero.
            _price.TextChanged += (s, e) => { if (!_updating && _cost > 0 && IsValid) Set(_markup, (Price - _cost) / _cost * 100); };
            _markup.TextChanged += (s, e) => { if (!_updating && IsValid) Set(_price, _cost + _cost * Markup / 100); };
        }

        public int Id { get; set; }

        public decimal Cost
        {
            get { return _cost; }
            set
            {
                _cost = value;
                if (IsValid) Set(_price, _cost + _cost * Markup / 100);
            }
        }

        public decimal Price
        {
            get { return Parse(_price.Text); }
            set { Set(_price, value); }
        }

        public decimal Markup
        {
            get { return Parse(_markup.Text); }
            set { Set(_markup, value); }
        }

        public bool IsValid => decimal.TryParse(_price.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out _)
                               && decimal.TryParse(_markup.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out _);

        private static decimal Parse(string text) => decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value) ? value : 0;

        private void Set(TextBox box, decimal value)
        {
            _updating = true;
            box.Text = Math.Round(value, 2).ToString(CultureInfo.CurrentCulture);
            _updating = false;
        }
    }
}
