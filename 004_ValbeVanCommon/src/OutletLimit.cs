/*
 * Carries one outlet's limits: identity, owning business details, contact details, backup and
 * payment expiry with their active flags, endpoints and the storage connection string. Create only
 * assigns each argument and validates nothing. The active flags are stored separately from the
 * expiry dates rather than worked out from them.
 */
namespace ValbeVan.Common
{
    using System;

    public class OutletLimit
    {
        public static OutletLimit Create(
          int id,
          string code,
          string name,
          string businessId,
          string businessCode,
          string businessName,
          string email,
          string phone,
          DateTime currentDate,
          DateTime backupExpiry,
          bool backupActive,
          DateTime? paymentExpiry,
          bool paymentServiceActive,
          BusinessEndpoints businessEndpoints,
          string storageConnectionString) => new OutletLimit()
          {
              Id = id,
              Code = code,
              Name = name,
              BusinessId = businessId,
              BusinessCode = businessCode,
              BusinessName = businessName,
              Email = email,
              Phone = phone,
              CurrentDate = currentDate,
              BackupExpiry = backupExpiry,
              BackupActive = backupActive,
              PaymentExpiry = paymentExpiry,
              PaymentServiceActive = paymentServiceActive,
              BusinessEndpoints = businessEndpoints,
              StorageConnectionString = storageConnectionString
          };

        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string BusinessId { get; set; }

        public string BusinessCode { get; set; }

        public string BusinessName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public DateTime CurrentDate { get; set; }

        public DateTime BackupExpiry { get; set; }

        public bool BackupActive { get; set; }

        /// <summary>
        /// Unlike BackupExpiry this may be null, so readers must handle a missing payment expiry.
        /// </summary>
        public DateTime? PaymentExpiry { get; set; }

        public bool PaymentServiceActive { get; set; }

        public BusinessEndpoints BusinessEndpoints { get; set; }

        public string StorageConnectionString { get; set; }

        /// <summary>
        /// Built anew on each read from the current Id, Name, BusinessId and BusinessName, so later
        /// changes to those properties show in the result. No other field feeds into it.
        /// </summary>
        public OutletStorageInfo OutletStorageInfo => ValbeVan.Common.OutletStorageInfo.Create(Id, Name, BusinessId, BusinessName);
    }
}
