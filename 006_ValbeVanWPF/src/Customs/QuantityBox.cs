using System;
using System.Globalization;
using System.Windows.Controls;

namespace ValbeVan.WPF.Customs
{
    /// <summary>
    /// A text box holding a quantity; IsValid is false while the text is not a number.
    /// </summary>
    public class QuantityBox : TextBox
    {
        public event EventHandler<QuantityEventArgs> OnQuantityChanged;

        public int Id { get; set; }

        public bool IsValid => double.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out _);

        public double Quantity
        {
            get { return double.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var quantity) ? quantity : 0; }
            set { Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public QuantityBox()
        {
            Text = "0";
            TextChanged += (s, e) =>
            {
                if (IsValid) OnQuantityChanged?.Invoke(this, new QuantityEventArgs(Id, Quantity));
            };
        }
    }
}
