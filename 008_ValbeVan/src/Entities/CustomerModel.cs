/*
 * Gathers small view models for customers, patients, suppliers, health record items, tags and a
 * few other records. CustomerModel and SupplierModel are built from several account and
 * transaction sources through static Create overloads that copy the name, id and totals and set
 * Code only where the source has one; CustomerModel also converts to and from SimpleCustomer. Both
 * format their name with any non-zero balance for display.
 */
using System;
using ValbeVan.Data;

namespace ValbeVan.Entities
{
    public class CustomerModel
    {
        public CustomerModel()
        {

        }
        /// <summary>
        /// Copies the simple customer's flags, tags and room; balances, limits and PriceProfileId
        /// are not copied and stay at their defaults.
        /// </summary>
        public CustomerModel(SimpleCustomer customer)
        {
            Id = customer.Id;
            Code = customer.Code;
            Description = customer.Name;
            IsCredit = customer.IsCredit;
            IsLoyal = customer.IsLoyal;
            NoTax = customer.NoTax;
            Tags = customer.Tags;
            RoomId = customer.RoomId;
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal TotalCredit { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal Balance { get; set; }
        public decimal CreditLimit { get; set; }
        public decimal DaysLimit { get; set; }
        public bool IsCredit { get; set; }
        public bool IsLoyal { get; set; }
        public bool NoTax { get; set; }
        public int RoomId { get; set; }
        public int? PriceProfileId { get; set; }
        public string Tags { get; set; }

        /// <summary>
        /// Adds the balance to the limit, so a negative balance lowers it: a limit of 1000 with a
        /// balance of -300 gives 700, and a positive balance raises it.
        /// </summary>
        public decimal GetCreditLimitLeft()
        {
            return CreditLimit + Balance;
        }

        /// <summary>
        /// Builds the walk-in customer with id 0, zero totals and an empty code; the name defaults
        /// to "Cash Customer".
        /// </summary>
        public static CustomerModel CreateCachCustomer(string name = "Cash Customer")
        {
            return new CustomerModel
            {
                Id = 0,
                Description = name,
                TotalCredit = 0,
                TotalDebit = 0,
                Balance = 0,
                Code = ""
            };
        }

        /// <summary>
        /// Copies name, id and the three totals from the receivable; the flags stay false.
        /// </summary>
        public static CustomerModel Create(Receivable receivable)
        {
            return new CustomerModel
            {
                Description = receivable.FullName,
                Id = receivable.TransactorId,
                TotalCredit = receivable.TotalCredit,
                TotalDebit = receivable.TotalDebit,
                Balance = receivable.Balance,
                Code = ""
            };
        }

        public static CustomerModel Create(TransactorAccount transactorAccount)
        {
            return new CustomerModel
            {
                Description = transactorAccount.FullName,
                Id = transactorAccount.TransactorId,
                TotalCredit = transactorAccount.TotalCredit,
                TotalDebit = transactorAccount.TotalDebit,
                Balance = transactorAccount.Balance,
                Code = ""
            };
        }

        /// <summary>
        /// No account totals come with a consultation, so they stay zero and the patient's own code
        /// is kept.
        /// </summary>
        public static CustomerModel Create(ConsultationView consultation)
        {
            return new CustomerModel
            {
                Description = consultation.FullName,
                Id = consultation.PatientId,
                TotalCredit = 0,
                TotalDebit = 0,
                Balance = 0,
                Code = consultation.Code
            };
        }

        /// <summary>
        /// The room's guest becomes the customer and the room's code its code; Guest and Room must
        /// be loaded, or reading them throws NullReferenceException.
        /// </summary>
        public static CustomerModel Create(ReservedRoom room)
        {
            return new CustomerModel
            {
                Description = room.Guest.FullName,
                Id = room.GuestId,
                TotalCredit = 0,
                TotalDebit = 0,
                Balance = 0,
                Code = room.Room.Code
            };
        }

        /// <summary>
        /// A positive balance marks the result as credit even when IsCredit is false; RoomId,
        /// PriceProfileId and the totals are left out.
        /// </summary>
        public SimpleCustomer ToSimple()
        {
            return new SimpleCustomer
            {
                Code = Code,
                Id = Id,
                IsCredit = IsCredit || Balance > 0,
                IsLoyal = IsLoyal,
                NoTax = NoTax,
                Name = Description,
                Tags = Tags
            };
        }

        /// <summary>
        /// A balance of 1250 shows as the description followed by " [1,250.00]", with N2 using the
        /// current culture's separators; a zero balance shows the description alone.
        /// </summary>
        public override string ToString()
        {
            return Balance != 0 ? $"{Description} [{Balance:N2}]" : Description;
        }
    }

    public class PatientModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string FullName { get; set; }
        public bool IsLoyal { get; set; }
        public bool IsCredit { get; set; }
        public string Tags { get; set; }

        /// <summary>
        /// Shows the code and name joined by " - ".
        /// </summary>
        public override string ToString()
        {
            return Code + " - " + FullName;
        }
    }

    public class SupplierModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal TotalCredit { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal Balance { get; set; }
        public string Rep { get; set; }

        /// <summary>
        /// Mirrors CustomerModel.Create for a payable; Rep is not set.
        /// </summary>
        public static SupplierModel Create(Payable payable)
        {
            return new SupplierModel
            {
                Description = payable.FullName,
                Id = payable.TransactorId,
                TotalCredit = payable.TotalCredit,
                TotalDebit = payable.TotalDebit,
                Balance = payable.Balance
            };
        }

        public static SupplierModel Create(TransactorAccount transactor)
        {
            return new SupplierModel
            {
                Description = transactor.FullName,
                Id = transactor.TransactorId,
                TotalCredit = transactor.TotalCredit,
                TotalDebit = transactor.TotalDebit,
                Balance = transactor.Balance
            };
        }

        public override string ToString()
        {
            return Balance != 0 ? $"{Description} [{Balance:N2}]" : Description;
        }
    }

    public class HealthRecordItem
    {
        public HealthRecordItem() { }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest whole number with halves going to even, so 2.5
        /// becomes 2; any cart type other than TestProfile becomes Test.
        /// </summary>
        public HealthRecordItem(CartItem item)
        {
            Id = item.Id;
            Description = item.Description;
            Remarks = item.Remarks;
            Quantity = Convert.ToInt32(item.Quantity);
            Type = item.Type == ValbeVan.Common.Enums.CartItemType.TestProfile ? ValbeVan.Common.Enums.SalesItemType.TestProfile : ValbeVan.Common.Enums.SalesItemType.Test;
        }

        public int Id { get; set; }
        public string Description { get; set; }
        public string Remarks { get; set; }
        public int Quantity { get; set; }
        public ValbeVan.Common.Enums.SalesItemType Type { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }

    public class ObjectTag
    {
        public ObjectTag()
        {

        }

        /// <summary>
        /// Id holds the tagged transactor's id and TagId comes from the tag item, so CustomTagItem
        /// must be loaded.
        /// </summary>
        public ObjectTag(TransactorTag tag)
        {
            Id = tag.TransactorId;
            TagItemId = tag.TagItemId;
            TagId = tag.CustomTagItem.TagId;
        }

        /// <summary>
        /// Same mapping for a product tag, with Id holding the product id.
        /// </summary>
        public ObjectTag(ProductTag tag)
        {
            Id = tag.ProductId;
            TagItemId = tag.TagItemId;
            TagId = tag.CustomTagItem.TagId;
        }

        public int Id { get; set; }
        public int TagItemId { get; set; }
        public int TagId { get; set; }
    }

    public class CheckStockModel
    {
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal ReqQuantity { get; set; }
        public decimal Quantity { get; set; }
        public decimal Final { get; set; }
    }

    public class UserRole
    {
        public int UserId { get; set; }
        public int RoleId { get; set; }
    }

    public class ReceiptDataModel
    {
        public System.Collections.Generic.List<ReceiptData> Data { get; set; }
        public System.Collections.Generic.List<ReceiptItem> Items { get; set; }
    }
}
