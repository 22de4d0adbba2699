/*
 * Describes a customer record: identity, contact, birthday, credit limits, tax exemption, price
 * profile and tags. Most members can be read and written.
 */
using System;

namespace ValbeVan.Data
{
    public interface ICustomerView
    {
        int Id { get; set; }
        string UniversalId { get; set; }
        string Code { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string FullName { get; set; }
        string Address { get; set; }
        string MobileNo { get; set; }
        string EmailAddress { get; set; }
        /// <summary>
        /// This is nullable, as are BirthdayWeek and BirthdayThisYear, so a customer may have no
        /// recorded birthday.
        /// </summary>
        DateTime? Birthday { get; set; }
        string BirthdayCode { get; set; }
        string BirthDayMonth { get; set; }
        int? BirthdayWeek { get; set; }
        DateTime? BirthdayThisYear { get; set; }
        decimal CreditLimit { get; set; }
        int DaysLimit { get; set; }
        bool ExemptTax { get; set; }
        DateTime CreatedOn { get; set; }
        bool IsCredit { get; set; }
        string CreatedOutletId { get; set; }
        string CreatedAt { get; set; }
        int? PriceProfileId { get; set; }
        string PriceProfile { get; set; }
        bool IsLoyal { get; set; }
        /// <summary>
        /// These four members have only getters, so they cannot be assigned through this interface.
        /// </summary>
        string Credit { get; }
        string Loyalty { get; }
        string NoTax { get; }
        string PriceProfileDescription { get; }
        string Tags { get; set; }
    }
}
