using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.SmartEnums
{
    public sealed class SupplyPaymentTerm : SmartEnum<SupplyPaymentTerm>
    {
        /// <summary>
        /// Indicates target date and number of days for the date is not used
        /// </summary>
        public static readonly SupplyPaymentTerm None = new SupplyPaymentTerm(nameof(None), Options.None);
        /// <summary>
        /// Indicates target date must be supplied and number of days for the date
        /// is not used.
        /// </summary>
        public static readonly SupplyPaymentTerm FixedDate = new SupplyPaymentTerm(nameof(FixedDate), Options.FixedDate);
        /// <summary>
        /// Indicates the number of days selling into the target date must be supplied when
        /// defining this type offward date. 
        /// </summary>
        public static readonly SupplyPaymentTerm SaleOrReturn = new SupplyPaymentTerm(nameof(SaleOrReturn), Options.SaleOrReturn);

        /// <summary>
        /// The members are numbered 0, 1 and 2 by default, and each term uses that number as its
        /// value, so reordering them changes stored values.
        /// </summary>
        public enum Options
        {
            None,
            FixedDate,
            SaleOrReturn
        }

        /// <summary>
        /// Looks a term up by the option's integer value.
        /// </summary>
        public static SupplyPaymentTerm Parse(Options value) => Parse((int)value);

        public static implicit operator int(SupplyPaymentTerm term) => term.Value;

        /// <summary>
        /// Converting an int parses it, so an int outside 0 to 2 fails just as Parse does.
        /// </summary>
        public static implicit operator SupplyPaymentTerm(int value) => Parse(value);

        public static implicit operator SupplyPaymentTerm(Options value) => Parse(value);

        public Options Option { get; }

        private SupplyPaymentTerm(string name, Options option) : base(name, (int)option)
        {
            Option = option;
        }
    }
}
