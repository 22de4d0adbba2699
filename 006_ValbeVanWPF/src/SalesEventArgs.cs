/*
 * Event-argument carriers for the UI: QuantityEventArgs pairs an id with a quantity,
 * PeriodEventArgs wraps a Period, and PriceMarkupEventArgs pairs an id with a price and a markup.
 */
using ValbeVan.Entities;

namespace ValbeVan.WPF
{
    public class QuantityEventArgs
    {
        public QuantityEventArgs(int id, int quantity)
        {
            Id = id;
            Quantity = quantity;
        }

        /// <summary>
        /// Both constructors write the same double property; the int overload only widens, so a
        /// quantity of 3 is stored as 3.0.
        /// </summary>
        public QuantityEventArgs(int id, double quantity)
        {
            Id = id;
            Quantity = quantity;
        }

        public int Id { get; set; }

        public double Quantity { get; set; }
    }

    public class PeriodEventArgs
    {
        public PeriodEventArgs(Period period)
        {
            Period = period;
        }

        /// <summary>
        /// The constructor does not set this, so it stays 0 unless a caller assigns it afterwards.
        /// </summary>
        public int Id { get; set; }

        public Period Period { get; set; }
    }

    public class PriceMarkupEventArgs
    {

        public PriceMarkupEventArgs(int id, decimal price, decimal markup)
        {
            Id = id;
            Price = price;
            Markup = markup;
        }

        public int Id { get; set; }

        public decimal Price { get; set; }

        public decimal Markup { get; set; }
    }
}
