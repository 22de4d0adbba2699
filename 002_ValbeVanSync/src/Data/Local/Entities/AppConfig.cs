/*
 * Entity for the AppConfig set, keyed by SettingId, holding company contact details, feature
 * switches such as wholesale, sync and online sales, and sync bookkeeping values like dates, mode,
 * batch size and the last synced stock id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities
{
    public class AppConfig
    {
        [Key]
        public int SettingId { get; set; }

        public string CompanyName { get; set; }

        public string Address { get; set; }

        public string PhoneNo { get; set; }

        public string EmailAddress { get; set; }

        public int CurrencyId { get; set; }

        public bool EnableWholeSale { get; set; }
        public bool EnableSync { get; set; }
        public int OutletId { get; set; }

        public string BusinessId { get; set; }

        public int CouponDelay { get; set; }
        public bool EnableOnlineSales { get; set; }

        /// <summary>
        /// Nullable, unlike DailyTaskLastDate, so this column can be stored with no date at all.
        /// </summary>
        public DateTime? LastSyncDate { get; set; }
        public int SyncMode { get; set; }
        public bool IgnoreUniversalPrice { get; set; }
        public string Version { get; set; }
        public DateTime DailyTaskLastDate { get; set; }
        public bool EnableWebRefundAuthorization { get; set; }
        public int WebSafeQuantity { get; set; }
        public int SyncBatchSize { get; set; }
        public int LastSyncedStockId { get; set; }
        /// <summary>
        /// Also nullable, so it can be left empty until a date is written.
        /// </summary>
        public DateTime? LastAIDataUploadDate { get; set; }
        public int TransactorValidityDays { get; set; }

    }
}
