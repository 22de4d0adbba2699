/*
 * Value type pairing a plan id with an optional expiry date, with value equality and a
 * five-character text form used inside DownloadLicense records: one decimal digit of plan id
 * followed by four base-32 date digits, "0000" meaning no date.
 */
using System;

namespace ValbeVan.Permit.Models
{
    public struct ServicePlanExpiry
    {
        public ServicePlanExpiry(int planId, DateTime? expiryDate)
        {
            PlanId = planId;
            ExpiryDate = expiryDate;
        }

        public int PlanId { get; }
        public DateTime? ExpiryDate { get; }
        /// <summary>
        /// Checked against the system clock rather than a supplied date; a plan without a date is
        /// never expired.
        /// </summary>
        public bool IsExpired => ExpiryDate.HasValue ? ExpiryDate.Value < DateTime.Now : false;
        public bool HasExpiry => ExpiryDate.HasValue;

        public static ServicePlanExpiry CreateNull() => new ServicePlanExpiry(0, null);

        #region Serialization & Deserialization

        private const int _base = 32;

        internal string Serialize()
        {
            var planId = PlanId;
            var date = SerializeDate(ExpiryDate);

            // Five characters only while PlanId is 0-9; otherwise the block is longer and shifts
            // the fields after it.
            return $"{planId}{date}";
        }

        internal static ServicePlanExpiry Deserialize(string serialized)
        {
            // Input shorter than five characters yields a plan with id 0 and no date; characters
            // after the fifth are ignored.
            if (string.IsNullOrEmpty(serialized) || serialized.Length < 5) return CreateNull();

            var planId = serialized.Substring(0, 1);
            var expires = serialized.Substring(1, 4);

            // Throws FormatException if the first character is not a digit.
            var id = int.Parse(planId);
            var date = DeserializeDate(expires);

            return new ServicePlanExpiry(id, date);
        }
        private static string SerializeDate(DateTime? date)
        {
            if (!date.HasValue) { return "0000"; }

            return Lib.ToBaseX(int.Parse(date.Value.ToString("yyMMdd")), _base).PadLeft(4, '0');
        }
        private static DateTime? DeserializeDate(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;

            var date = Lib.FromBaseX(value, _base);
            // Same encoding as DownloadLicense: zero means no date, and six-digit padding restores
            // a leading zero before parsing yyMMdd.
            return date == 0 ? default(DateTime?) : DateTime.ParseExact(date.ToString("000000"), "yyMMdd", null);
        }

        public override string ToString()
        {
            return $"{PlanId}: {ExpiryDate?.ToString("yyyy-MM-dd") ?? "No Expiry"}";
        }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            if (!(obj is ServicePlanExpiry)) return false;

            var other = (ServicePlanExpiry)obj;

            if (PlanId != other.PlanId) return false;
            // Nullable comparison: two missing dates are equal, a missing and a present date are
            // not.
            return ExpiryDate == other.ExpiryDate;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + PlanId.GetHashCode();
                return hash * 23 + (ExpiryDate?.GetHashCode() ?? 0);
            }
        }

        public static bool operator ==(ServicePlanExpiry left, ServicePlanExpiry right) => left.Equals(right);
        public static bool operator !=(ServicePlanExpiry left, ServicePlanExpiry right) => !left.Equals(right);

        #endregion

    }
}
