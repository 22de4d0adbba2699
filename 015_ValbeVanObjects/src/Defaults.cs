/*
 * Groups enums inside the Defaults class, so callers write Defaults.Region and the like; five of
 * the seven hold one member, whose value is 0.
 */
namespace ValbeVan.Objects
{
    public class Defaults
    {
        public enum AdjustmentType
        {
            GeneralStockTaking
        }

        public enum AttendanceGroups
        {
            None
        }

        public enum BitelStringIndex
        {
            TerminalId,
            TransactionNo,
            PaymentType,
            Brand,
            AID,
            PAN,
            AuthCode
        }

        public enum Region
        {
            Unknown
        }

        public enum Religion
        {
            Unknown
        }

        public enum StoreTypes : int
        {
            Warehouse
        }


        public enum Transactors
        {
            CashCustomer,
            Expenses,
            GeneralAccounts,
            Host,
            /// <summary>
            /// Admin is pinned to 7, so Outlets is 8 and TaxAgencies 9, while 4 to 6 name no
            /// member.
            /// </summary>
            Admin=7,
            Outlets,
            TaxAgencies
        }

    }
}
