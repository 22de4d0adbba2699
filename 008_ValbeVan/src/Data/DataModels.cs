/*
 * Flat read models shaped like joined query rows for bank deposits, customers and their patient
 * and guest variants, payments, coupons, online wholesale items, stock counts, stock-in batches,
 * store stock and supply refunds. Most members are plain settable properties with no checks, so
 * every value is whatever the filler assigns. A few read-only properties derive display text or
 * quantities from other properties of the same instance: Yes/No labels from flags, fallback names
 * for absent values, day counts, remaining cost and the margin quantity of a stock-in row. No
 * state is shared between types, and each derived value is recomputed on every read, so it always
 * reflects the current property values. CustomerView is the base of PatientView and GuestView and
 * can be reduced to a SimpleCustomer.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// One bank deposit row carried together with its journal transaction, staff, point of sale and
    /// store details; the only behaviour is the display conversions at the end of the class.
    /// </summary>
    public sealed class BankDepositView
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
        public string Reference { get; set; }
        public int AccountId { get; set; }
        public string AccountUId { get; set; }
        public string Account { get; set; }
        public int CustomerId { get; set; }
        public string PaidBy { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Backing store for Status: reading Status casts this integer, and setting Status writes
        /// the enum's integer here, so the two never disagree.
        /// </summary>
        public int StatusId { get; set; }
        public string Remarks { get; set; }
        public DateTime EnteredOn { get; set; }
        public string EnteredBy { get; set; }
        public int JournalId { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public string ReceiptNo { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal Cash { get; set; }
        public int TransactorId { get; set; }
        public string TransactorUId { get; set; }
        public string Transactor { get; set; }
        public string CustomerName { get; set; }
        public int StaffId { get; set; }
        public string StaffUId { get; set; }
        public string Staff { get; set; }
        public int PointOfSaleId { get; set; }
        public string PointOfSale { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime TransactionOn { get; set; }
        public string TransactionBy { get; set; }
        public string JournalUId { get; set; }
        public string GatewayRef { get; set; }
        public PaymentMode PaymentType { get; set; }
        public bool IsAuto { get; set; }
        public bool Flagged { get; set; }
        public DateTime? LockedTill { get; set; }
        public int? LockedById { get; set; }
        /// <summary>
        /// Null means no initiation source is recorded; InitiationSource turns that into the text
        /// "Unknown".
        /// </summary>
        public PaymentInitiationSource? InitiationSourceId { get; set; }
        public PaymentGatewayType? GatewayId { get; set; }
        public string HashKey { get; set; }
        public string Tags { get; set; }

        /// <summary>
        /// The cast does not check the integer against the defined BankDepositStatus members, so a
        /// StatusId with no named member still converts, and ToString on it gives the number.
        /// </summary>
        public BankDepositStatus Status
        {
            get { return (BankDepositStatus)StatusId; }
            set { StatusId = (int)value; }
        }

        /// <summary>
        /// Reads IsAuto and turns it into display text: true gives "Yes", false gives "No".
        /// </summary>
        public string Downloaded
        {
            get
            {
                if (!IsAuto)
                {
                    return "No";
                }
                return "Yes";
            }
        }

        /// <summary>
        /// Display text for Flagged: true gives "Yes", false gives "No".
        /// </summary>
        public string IsFlagged
        {
            get
            {
                if (!Flagged)
                {
                    return "No";
                }
                return "Yes";
            }
        }

        /// <summary>
        /// A set value prints as its enum member name through ToString; a null InitiationSourceId
        /// prints "Unknown".
        /// </summary>
        public string InitiationSource
        {
            get
            {
                if (InitiationSourceId.HasValue)
                {
                    return InitiationSourceId.Value.ToString();
                }
                return "Unknown";
            }
        }

        /// <summary>
        /// A null GatewayId prints "None", not the "Unknown" that InitiationSource uses, so the two
        /// columns label absence differently.
        /// </summary>
        public string Gateway
        {
            get
            {
                if (GatewayId.HasValue)
                {
                    return GatewayId.Value.ToString();
                }
                return "None";
            }
        }
    }

    /// <summary>
    /// Customer row exposed through ICustomerView; it is not sealed because PatientView and
    /// GuestView inherit from it and reuse its labels, ToString and ToSimpleCustomer.
    /// </summary>
    public class CustomerView : ICustomerView
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Stored on its own; nothing in this class builds it from FirstName and LastName, so
        /// ToString and ToSimpleCustomer show only what was assigned here.
        /// </summary>
        public string FullName { get; set; }
        public string Address { get; set; }
        public string MobileNo { get; set; }
        public string EmailAddress { get; set; }
        /// <summary>
        /// The birthday fields are independent settable values; no code in this class derives
        /// BirthdayCode, BirthDayMonth, BirthdayWeek or BirthdayThisYear from Birthday.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public string BirthdayCode { get; set; }
        public string BirthDayMonth { get; set; }
        public int? BirthdayWeek { get; set; }
        public DateTime? BirthdayThisYear { get; set; }
        public decimal CreditLimit { get; set; }
        public int DaysLimit { get; set; }
        public bool ExemptTax { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool IsCredit { get; set; }
        public string CreatedOutletId { get; set; }
        public string CreatedAt { get; set; }
        public int? PriceProfileId { get; set; }
        public string PriceProfile { get; set; }
        public bool IsLoyal { get; set; }
        public string Tags { get; set; }

        /// <summary>
        /// Display text for IsCredit: true gives "Yes", false gives "No".
        /// </summary>
        public string Credit
        {
            get
            {
                if (!IsCredit)
                {
                    return "No";
                }
                return "Yes";
            }
        }

        /// <summary>
        /// Display text for IsLoyal: true gives "Yes", false gives "No".
        /// </summary>
        public string Loyalty
        {
            get
            {
                if (!IsLoyal)
                {
                    return "No";
                }
                return "Yes";
            }
        }

        /// <summary>
        /// Reads ExemptTax, so "Yes" means the customer is tax exempt and "No" means tax applies.
        /// </summary>
        public string NoTax
        {
            get
            {
                if (!ExemptTax)
                {
                    return "No";
                }
                return "Yes";
            }
        }

        /// <summary>
        /// Looks only at the PriceProfile text, not PriceProfileId: with PriceProfileId 3 but a
        /// null or empty PriceProfile it still shows "Retail Price".
        /// </summary>
        public string PriceProfileDescription
        {
            get
            {
                if (!string.IsNullOrEmpty(PriceProfile))
                {
                    return PriceProfile;
                }
                return "Retail Price";
            }
        }

        /// <summary>
        /// Null parts concatenate as empty strings, so Code "C001" with a null FullName gives "C001
        /// - ".
        /// </summary>
        public override string ToString()
        {
            return Code + " - " + FullName;
        }

        /// <summary>
        /// Builds a new SimpleCustomer on each call and copies six values, with FullName becoming
        /// Name; address, contact, limits and price profile are not carried over.
        /// </summary>
        public SimpleCustomer ToSimpleCustomer()
        {
            return new SimpleCustomer
            {
                Id = Id,
                Code = Code,
                IsCredit = IsCredit,
                IsLoyal = IsLoyal,
                Name = FullName,
                Tags = Tags
            };
        }
    }

    /// <summary>
    /// One payment line with its journal, transactor, staff, point of sale and store details; it
    /// has no derived members, so every column comes straight from whatever fills it.
    /// </summary>
    public sealed class PaymentView
    {
        public int PaymentId { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public decimal Amount { get; set; }
        public decimal Cash { get; set; }
        public string Ref { get; set; }
        public string GatewayRef { get; set; }
        public string Description { get; set; }
        public int JournalId { get; set; }
        public string JournalUId { get; set; }
        public int TransactionTypeId { get; set; }
        public string TransactionType { get; set; }
        public string ReceiptNo { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal TransactionCash { get; set; }
        public int TransactorId { get; set; }
        public string TransactorUId { get; set; }
        public string Transactor { get; set; }
        public string CustomerName { get; set; }
        public int StaffId { get; set; }
        public string StaffUId { get; set; }
        public string Staff { get; set; }
        public int PointOfSaleId { get; set; }
        public string PointOfSale { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public DateTime Date { get; set; }
        public bool Synced { get; set; }
        public string Tags { get; set; }
    }

    /// <summary>
    /// Adds medical and next-of-kin details to the customer row; Age and BirthDate are separate
    /// from the inherited Birthday, and nothing here computes Age.
    /// </summary>
    public sealed class PatientView : CustomerView
    {
        public int Age { get; set; }
        public DateTime? BirthDate { get; set; }
        public int GenderId { get; set; }
        public string Gender { get; set; }
        public int MaritalId { get; set; }
        public string Marital { get; set; }
        public int BloodGroupId { get; set; }
        public string BloodGroup { get; set; }
        public int GenotypeId { get; set; }
        public string Genotype { get; set; }
        public string NOKName { get; set; }
        public string NOKPhone { get; set; }
        public string NOKRelationship { get; set; }
    }

    /// <summary>
    /// Adds identity document and vehicle details to the customer row; GenderId and Gender are
    /// declared here as well as in PatientView because CustomerView has neither.
    /// </summary>
    public sealed class GuestView : CustomerView
    {
        public int IdTypeId { get; set; }
        public string IdNo { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string LicensePlate { get; set; }
        public string Nationality { get; set; }
        public int GenderId { get; set; }
        public string Gender { get; set; }
        public string IdFileName { get; set; }
    }


    /// <summary>
    /// One coupon row with its customer, issuing promotion and the journal that redeemed it, if
    /// any.
    /// </summary>
    public sealed class CouponView
    {
        public int CouponId { get; set; }
        public string Code { get; set; }
        public int CustomerId { get; set; }
        public string CustomerUId { get; set; }
        public string CustomerCode { get; set; }
        public string FullName { get; set; }
        public string MobileNo { get; set; }
        public bool IsLoyal { get; set; }
        public decimal Value { get; set; }
        public decimal RawValue { get; set; }
        public int PromoId { get; set; }
        public int StoreId { get; set; }
        public int TypeId { get; set; }
        public DateTime EnteredOn { get; set; }
        public string EnteredBy { get; set; }
        public DateTime? RedeemedOn { get; set; }
        public string AuthorizedBy { get; set; }
        public int JournalId { get; set; }
        public string ReceiptNo { get; set; }
        public int StaffId { get; set; }
        public string StaffUId { get; set; }
        public string Staff { get; set; }
        public int PointOfSaleId { get; set; }
        public string PointOfSale { get; set; }
        public int JournalTypeId { get; set; }
        public string JournalType { get; set; }
        public string Tags { get; set; }

        /// <summary>
        /// Redemption is judged by RedeemedOn alone: a coupon with JournalId, ReceiptNo or
        /// AuthorizedBy filled in but a null RedeemedOn still reads "Pending".
        /// </summary>
        public string Status
        {
            get
            {
                if (RedeemedOn.HasValue)
                {
                    return "Redeemed";
                }

                return "Pending";
            }
        }
    }
    /// <summary>
    /// Product row for online wholesale listing; Online and ProductOnline are two separate flags,
    /// and nothing in this class combines them.
    /// </summary>
    public sealed class OnlineWholesaleItem
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public string ProductCode { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Threshold { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Price { get; set; }
        public decimal RetailPrice { get; set; }
        public string Product { get; set; }
        public string GenericName { get; set; }
        public string Unit { get; set; }
        public int? BrandId { get; set; }
        public string BrandUId { get; set; }
        public string BrandCode { get; set; }
        public string Brand { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        public bool RawMaterial { get; set; }
        public bool Taxable { get; set; }
        public bool Watched { get; set; }
        public bool AllowFractions { get; set; }
        public bool Online { get; set; }
        public bool ProductOnline { get; set; }
        public string Tags { get; set; }
    }
    /// <summary>
    /// One product line inside a stock count session, with the session's dates and store; stock
    /// figures use double while prices use decimal.
    /// </summary>
    public sealed class StockCountItemView
    {
        public int Id { get; set; }
        public int SessionId { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public string Session { get; set; }
        public DateTime StartDate { get; set; }
        public bool Completed { get; set; }
        public DateTime? EndDate { get; set; }
        public int ProductId { get; set; }
        public string UniversalId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal Price { get; set; }
        public decimal Margin { get; set; }
        public decimal Profit { get; set; }
        public int? BrandId { get; set; }
        public string BrandUId { get; set; }
        public string BrandCode { get; set; }
        public string Brand { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        public DateTime? LastDate { get; set; }
        public int Validity { get; set; }
        public bool AllowFractions { get; set; }
        /// <summary>
        /// Declared as a string here but as an int on StoreStockModel, so values cannot be copied
        /// between the two without conversion.
        /// </summary>
        public string ValbeVanId { get; set; }
        public bool Active { get; set; }
        public double InitialStock { get; set; }
        /// <summary>
        /// LastCurrentStock, CountedStock and CurrentStock are nullable, so a missing figure stays
        /// null instead of reading as zero.
        /// </summary>
        public double? LastCurrentStock { get; set; }
        public double? CountedStock { get; set; }
        public string Unit { get; set; }
        public int? LocationId { get; set; }
        public string Location { get; set; }
        public string Tags { get; set; }
        public double? CurrentStock { get; set; }
    }
    /// <summary>
    /// A single count entry for an item in a session; its stock figures are non-nullable, so an
    /// unset figure reads as 0 rather than null.
    /// </summary>
    public sealed class StockItemCountView
    {
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int SessionId { get; set; }
        public int ProductId { get; set; }
        public double InitialStock { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public double CurrentStock { get; set; }
        public double CountedStock { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime Date { get; set; }
        public bool Saved { get; set; }
        public DateTime? SavedOn { get; set; }
        public int TypeId { get; set; }
    }
    /// <summary>
    /// One stock-in batch row with running totals for its product and store.
    /// </summary>
    public sealed class StockInEntry
    {
        public int SN { get; set; }
        public int StockId { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal SellingPrice { get; set; }
        public decimal Margin { get; set; }
        public decimal Profit { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public decimal StockIn { get; set; }
        public decimal Cost { get; set; }
        public DateTime Date { get; set; }
        public decimal RunningTotal { get; set; }
        public string Batch { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public decimal StockBalance { get; set; }
        public decimal TotalStockOut { get; set; }
        public decimal Diff { get; set; }
        public decimal QuantityLeft { get; set; }
        /// <summary>
        /// Quantity already taken out of this batch, e.g. StockIn 50 with QuantityLeft 12 gives 38;
        /// it turns negative if QuantityLeft exceeds StockIn.
        /// </summary>
        public decimal StockOut => StockIn - QuantityLeft;
    }

    /// <summary>
    /// Stock-in batch row that carries its own CurrentDate; the day counts below measure against
    /// that value, not the system clock, and an unset CurrentDate is DateTime.MinValue.
    /// </summary>
    public class AvailableStockInEntry
    {
        public int SN { get; set; }
        public int StockId { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal SellingPrice { get; set; }
        public decimal Margin { get; set; }
        public decimal Profit { get; set; }
        public decimal StockBalance { get; set; }
        public decimal TotalStockOut { get; set; }
        public decimal StockIn { get; set; }
        public decimal Cost { get; set; }
        public DateTime Date { get; set; }
        public decimal RunningTotal { get; set; }
        public decimal Diff { get; set; }
        public decimal QuantityLeft { get; set; }
        public string Batch { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime CurrentDate { get; set; }
        /// <summary>
        /// TimeSpan.Days drops any partial day: expiry at 08:00 on the 10th minus a CurrentDate of
        /// 20:00 on the 5th is 4 days 12 hours, giving 4. Already expired batches give negative
        /// numbers.
        /// </summary>
        public int DaysToExpire
        {
            get
            {
                if (ExpiryDate.HasValue)
                {
                    return (ExpiryDate.Value - CurrentDate).Days;
                }
                // A batch with no expiry returns 0, the same value as a batch expiring on
                // CurrentDate.
                return 0;
            }
        }

        /// <summary>
        /// Whole days from the batch Date to CurrentDate, e.g. Date 1 March and CurrentDate 31
        /// March gives 30; partial days are dropped as in DaysToExpire.
        /// </summary>
        public int AgeOfStock =>  (CurrentDate - Date).Days;

        /// <summary>
        /// Cost of the quantity still held, e.g. Cost 2.50 with QuantityLeft 12 gives 30.00.
        /// </summary>
        public decimal TotalCost => Cost * QuantityLeft;

        public decimal StockOut => StockIn - QuantityLeft;
    }

    /// <summary>
    /// Stock-in row within a group of rows; MarginQuantity depends on First and Last holding the SN
    /// of the group's first and last rows and on RowsCount holding the group size.
    /// </summary>
    public sealed class StockInItemModel
    {
        public int SN { get; set; }
        public int StockId { get; set; }
        public int TypeId { get; set; }
        public int ProductId { get; set; }
        public decimal StockIn { get; set; }
        public decimal StockOut { get; set; }
        public decimal Price { get; set; }
        public DateTime Date { get; set; }
        public decimal RunningTotal { get; set; }
        public decimal StockBalance { get; set; }
        public decimal TotalStockOut { get; set; }
        public decimal Diff { get; set; }
        public decimal Quantity { get; set; }
        public decimal FinalBalance { get; set; }
        public decimal FinalDiff { get; set; }
        public int? First { get; set; }
        public int? Last { get; set; }
        public int RowsCount { get; set; }

        /// <summary>
        /// Chooses which figure counts toward margin by the row's place in its group. Only
        /// RowsCount 1 and 2 are special, so 0 or a negative count takes the multi-row path.
        /// </summary>
        public decimal MarginQuantity
        {
            get
            {
                if (RowsCount != 1)
                {
                    if (RowsCount != 2)
                    {
                        // Middle rows count their whole StockIn, the first row counts Diff, and
                        // the last counts StockIn minus FinalDiff. For SN 1, 2, 3 with First 1 and
                        // Last 3, StockIn 10, 20, 30, Diff 4 on row 1 and FinalDiff 25: the rows
                        // give 4, 20 and 5.
                        if (SN != First && SN != Last)
                        {
                            return StockIn;
                        }
                        else if (SN == First)
                        {
                            return Diff;
                        }
                        else
                        {
                            return StockIn - FinalDiff;
                        }
                    }
                    else if (SN != First)
                    {
                        return StockIn - FinalDiff;
                    }
                    else
                    {
                        return Diff;
                    }
                }
                else
                {
                    // Single-row group: a FinalDiff of zero or more gives Quantity, e.g. FinalDiff
                    // 0 with Quantity 7 gives 7; a negative FinalDiff gives Diff.
                    if (FinalDiff >= 0M)
                    {
                        return Quantity;
                    }
                    else
                    {
                        return Diff;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Light product entry for a store stock list; Quantity is a float here, unlike the double and
    /// decimal quantities of the other models.
    /// </summary>
    public sealed class StoreStockListItem
    {
        public int ProductId { get; set; }
        public string Description { get; set; }
        public float Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal CostPrice { get; set; }
        public bool AllowFractions { get; set; }
        public string Tags { get; set; }
        public string Code { get; set; }
        public string Unit { get; set; }
        public int DepartmentId { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Returns Description unchanged and does not add Unit; ToString returns the same text, so
        /// any list that shows this item by its string form shows only the description.
        /// </summary>
        public string DescriptionWithUnit
        {
            get { return Description; }
        }
        public override string ToString()
        {
            return DescriptionWithUnit;
        }
    }

    /// <summary>
    /// Per-store stock figures for one product, with pricing, reorder settings and last supplier;
    /// it has no derived members.
    /// </summary>
    public sealed class StoreStockModel
    {
        public int ProductId { get; set; }
        public string UniversalId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string GenericName { get; set; }
        public string Unit { get; set; }
        public int? BrandId { get; set; }
        public string BrandUId { get; set; }
        public string BrandCode { get; set; }
        public string Brand { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        public double Quantity { get; set; }
        public double TotalStocks { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal Price { get; set; }
        public decimal Margin { get; set; }
        public decimal Profit { get; set; }
        public bool AllowFractions { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public bool AllowSales { get; set; }
        public bool IsControlled { get; set; }
        public double ReorderLevel { get; set; }
        public double OrderQuantity { get; set; }
        public double TransferFactor { get; set; }
        public double TotalReorderQty { get; set; }
        public double TotalOrderQty { get; set; }
        public double QtyInOrder { get; set; }
        public bool Taxable { get; set; }
        public bool Watched { get; set; }
        public bool RawMaterial { get; set; }
        public bool Online { get; set; }
        public bool Produce { get; set; }
        public double RecurringQty { get; set; }
        public int ValbeVanId { get; set; }
        /// <summary>
        /// Non-nullable here, while StockCountItemView and SupplyRefundProduct declare LastDate as
        /// nullable.
        /// </summary>
        public DateTime LastDate { get; set; }
        public int Validity { get; set; }
        public int LastSupplierId { get; set; }
        public string LastSupplierUId { get; set; }
        public string LastSupplier { get; set; }
        public bool Active { get; set; }
        public string Tags { get; set; }
    }

    /// <summary>
    /// Store stock of a product together with a supplier, for returns to suppliers; it is not
    /// sealed.
    /// </summary>
    public class SupplyRefundProduct
    {
        public int ProductId { get; set; }
        public string UniversalId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string GenericName { get; set; }
        public string Unit { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal Price { get; set; }
        public decimal Margin { get; set; }
        public decimal Profit { get; set; }
        public bool AllowFractions { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public double Quantity { get; set; }
        public double TotalQuantity { get; set; }
        /// <summary>
        /// LastDate, Validity and LastSupplierId are nullable here, so a product with no supply
        /// history can hold null.
        /// </summary>
        public DateTime? LastDate { get; set; }
        public int? Validity { get; set; }
        public int? LastSupplierId { get; set; }
        public string LastSupplier { get; set; }
        /// <summary>
        /// SupplierId is non-nullable and separate from LastSupplierId; nothing in this class
        /// relates the two.
        /// </summary>
        public int SupplierId { get; set; }
        public string FullName { get; set; }
        public string Tags { get; set; }
    }
}
