/*
 * Describes an outlet's subscription limits along with its business's identity and contact
 * details, backup and payment expiry and active flags, endpoints and a storage connection string.
 * Create copies its fifteen positional arguments straight into the properties. The
 * OutletStorageInfo property turns the outlet and business identity into storage folder names.
 */
using System;

namespace ValbeVan.Common.Models
{
    /// <summary>
    /// Represents a store with a subscription plan
    /// </summary>
    public class OutletLimit
    {
        /// <summary>
        /// PaymentExpiry is the only nullable date, so a payment service may have no expiry while
        /// the backup expiry always carries a value. The active flags are passed separately and are
        /// not derived from either date here.
        /// </summary>
        public static OutletLimit Create(int id, string code, string name, string businessId, string businessCode, string businessName, string email, string phone, DateTime currentDate, DateTime backupExpiry, bool backupActive, DateTime? paymentExpiry, bool paymentServiceActive, BusinessEndpoints businessEndpoints, string storageConnectionString)
        {
            return new OutletLimit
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
        }

        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string BusinessId { get; set; }

        public string BusinessCode { get; set; }

        public string BusinessName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// Indicates expiry date
        /// </summary>
        public DateTime BackupExpiry { get; set; }

        /// <summary>
        /// Indicates whether backup is active
        /// </summary>
        public bool BackupActive { get; set; }

        /// <summary>
        /// Indicates Payment service expiry date
        /// </summary>
        public DateTime? PaymentExpiry { get; set; }

        /// <summary>
        /// Indicates whether payment service is active
        /// </summary>
        public bool PaymentServiceActive { get; set; }

        public BusinessEndpoints BusinessEndpoints { get; set; }

        /// <summary>
        /// Indicates backup connection string
        /// </summary>
        public string StorageConnectionString { get; set; }

        /// <summary>
        /// Builds a new OutletStorageInfo on every read from the current Id, Name, BusinessId and
        /// BusinessName, so later property changes show up in the next result.
        /// </summary>
        public OutletStorageInfo OutletStorageInfo => OutletStorageInfo.Create(this.Id, this.Name, this.BusinessId, this.BusinessName);
    }
}
