/*
 * Holds plain data types for receipts, promotions, pick lists, order recipients and store-to-store
 * moves. ReceiptItem is the one type that computes at construction: it derives gross, net and
 * printable strings from price, quantity, discount and tax, and keeps them in get-only properties.
 * Move and MoveItem compute their totals on each read, so the totals follow later edits to Items,
 * Price or Quantity. Several types override ToString to return their label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class ReceiptItem
    {
        public string Product { get;}
        public decimal Price { get; }
        public string Location { get; }
        public double Quantity { get; }
        public string StockDescription { get; }
        public decimal Gross { get; }
        public decimal Discount { get; }
        public decimal Net { get; }
        public decimal Tax { get; }
        public decimal NetWithTax { get; }
        public string PrintDescription { get; }
        public string PrintPrice { get; }
        public string PrintTotal { get; }

        /// <summary>
        /// The shorter constructors chain down with defaults: quantity 1, discount 0, tax 0, and a
        /// stock description equal to the quantity as text. So ReceiptItem("Milk", 2.50m) has
        /// quantity 1 and description "1".
        /// </summary>
        public ReceiptItem(string product, decimal price) : this(product, price, 1)
        {
        }
        public ReceiptItem(string product, decimal price, double quantity) : this(product, price, quantity, 0, 0)
        {
        }
        public ReceiptItem(string product, decimal price, double quantity, decimal discount, decimal tax) : this(product, price, quantity, discount, tax, quantity.ToString())
        {
        }
        public ReceiptItem(string product, decimal price, double quantity, decimal discount, decimal tax, string stockDescription, bool isFree = false, string location = "")
        {
            Product = product;
            Price = price;
            Quantity = quantity;
            Discount = discount;
            Tax = tax;
            StockDescription = stockDescription;
            Location = location;
            // The amounts are fixed here and never recomputed, since every property is get-only.
            // Discount is rounded to one decimal with Math.Round's default banker's rounding
            // before it is subtracted. For example, price 2.50, quantity 3, discount 0.45 and tax
            // 1.00 give Gross 7.50, a rounded discount of 0.4, Net 7.10 and NetWithTax 8.10.
            Gross = (decimal)Quantity * Price;
            Net = Gross - Math.Round(Discount,1);
            NetWithTax = Net + Tax;
            Quantity = quantity;
            // isFree changes only the printed text; Gross, Net and NetWithTax still use the real
            // price. A free line prints as "3 x Milk" with "FREE" for price and total. Otherwise
            // it prints as "3 x Milk @ 2.50", with N2 formatting under the current culture.
            PrintDescription = StockDescription + " x " + Product + (isFree ?  "" : string.Format(" @ {0:N2}",Price));
            PrintPrice = isFree ? "FREE" : Price.ToString("N2");
            PrintTotal = isFree ? "FREE" : Gross.ToString("N2");
        }
    }

    /// <summary>
    /// A mutable holder for everything a printed receipt may show: header, customer, payment
    /// breakdown, card terminal fields, loyalty and delivery data. Only HasComments and
    /// DeliveryDetails are computed.
    /// </summary>
    public class ReceiptData
    {
        public string Title { get; set; }
        public string ReceiptNo { get; set; }
        public decimal Total { get; set; }
        public string AmountTendered { get; set; }
        public string Balance { get; set; }
        public string Staff { get; set; }
        public string POS { get; set; }
        public string Customer { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerPhone { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Remarks { get; set; }
        public string Message { get; set; }
        public byte[] Logo { get; set; }
        public string Coupon { get; set; }
        public string LoyaltyCode { get; set; }
        public decimal LoyaltyBalance { get; set; }
        public double LoyaltyPoints { get; set; }
        public DateTime Date { get; set; }
        public double FontSize { get; set; }
        public string Comments { get; set; }
        public string PresaleCode { get; set; }
        public bool ShowTax { get; set; }
        public bool ShowCreditBalance { get; set; }
        public decimal PreviousBalance { get; set; }
        public decimal CreditBalance { get; set; }
        public bool ShowBarcode { get; set; }
        public byte[] BarcodeImage { get; set; }
        public bool HideSignature { get; set; }
        public string CashDetails { get; set; }
        public string ChequeDetails { get; set; }
        public string CardDetails { get; set; }
        public string CreditDetails { get; set; }
        public string BankDetails { get; set; }
        public string WebPaymentDetails { get; set; }
        public decimal CashAmount { get; set; }
        public decimal ChequeAmount { get; set; }
        public decimal CardAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal BankAmount { get; set; }
        public decimal WebAmount { get; set; }
        public string POSTerminalId { get; set; }
        public string POSTransactionNo { get; set; }
        public string POSPaymentType { get; set; }
        public string POSPaymentBrand { get; set; }
        public string POSAID { get; set; }
        public string POSPAN { get; set; }
        public string POSResponseCode { get; set; }
        public string POSStatus { get; set; }
        public string POSAuthCode { get; set; }
        public string POSRRN1 { get; set; }
        public string Website { get; set; }
        public decimal LoyaltyThreshold { get; set; }
        public decimal CouponValue { get; set; }
        public string Location { get; set; }
        public bool AddDelivery { get; set; }
        public string DeliveryName { get; set; }
        public string DeliveryAddress { get; set; }
        public string DeliveryEmail { get; set; }
        public string DeliveryPhone { get; set; }
        /// <summary>
        /// True only when Comments contains at least one non-whitespace character.
        /// </summary>
        public bool HasComments => !string.IsNullOrEmpty(Comments) && !string.IsNullOrWhiteSpace(Comments);
        /// <summary>
        /// Built on every read as two lines: the name, then address, phone and email joined by
        /// commas. A null part leaves an empty slot, because string concatenation treats null as
        /// empty.
        /// </summary>
        public string DeliveryDetails => "DELIVER TO: " + DeliveryName + "\n" + DeliveryAddress + ", " + DeliveryPhone + ", " + DeliveryEmail + ".";
        public string PaymentDetails { get; set; }
        public bool HidePointer { get; set; }
        public string TaxRate { get; set; }
        public string TaxDetails { get; set; }
    }

    public class PromoSum
    {
        public decimal Main { get; set; }
        public decimal Rest { get; set; }
    }
    public class PromoResult
    {
        /// <summary>
        /// The parameterless constructor describes a non-winning result. IsWin has a private
        /// setter, so only the constructors decide it.
        /// </summary>
        public PromoResult()
        {
            IsWin = false;
        }
        /// <summary>
        /// Any constructor that takes a type, description and balance marks the result as a win.
        /// The four-argument form also sets Amount.
        /// </summary>
        public PromoResult(PromoType type, string description, decimal balance)
        {
            IsWin = true;
            Type = type;
            Description = description;
            Balance = balance;
        }
        public PromoResult(PromoType type, string description, decimal balance, decimal amount) : this(type, description, balance)
        {
            Amount = amount;
        }
        public bool IsWin { get; private set; }
        public PromoType Type { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        /// <summary>
        /// Initialised to an empty list, so gifts can be added or iterated without a null check
        /// whichever constructor was used.
        /// </summary>
        public List<PromoGift> Gifts { get; set; } = new List<PromoGift>();
    }
    public class PromoGift
    {
        public int Id { get; private set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public int Quantity { get; set; }
    }
    public class ListItem
    {
        public ListItem()
        {

        }
        /// <summary>
        /// Each longer constructor chains to a shorter one and then sets one more field. Fields
        /// that are not passed keep their defaults: 0 for GroupId and null for Key and Tags.
        /// </summary>
        public ListItem(int id, string description)
        {
            Id = id;
            Description = description;
        }
        public ListItem(int id, string description, int groupId): this(id, description)
        {
            GroupId = groupId;
        }
        public ListItem(int id, string description, int groupId, string key) : this(id, description, groupId)
        {
            Key = key;
        }
        public ListItem(int id, string description, int groupId, string key, string tags) : this(id, description, groupId, key)
        {
            Tags = tags;
        }
        public ListItem(int id, string description, string key) : this(id, description)
        {
            Key = key;
        }
        public int Id { get; set; }
        public int GroupId { get; set; }
        public string Key { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
        /// <summary>
        /// Returns Description, so the item shows its label wherever it is converted to text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
    public class OrderRecipient
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public OrderRecipientType Type { get; set; }
        /// <summary>
        /// Returns Name, so a recipient renders by name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class Move
    {
        public Move()
        {
            // Items starts empty rather than null, so TotalAmount reads 0 on a new move.
            Items = new List<MoveItem>();
        }
        public Store FromStore { get; set; }
        public Store ToStore { get; set; }
        public List<MoveItem> Items { get; set; }
        public Movements Direction { get; set; }
        /// <summary>
        /// Recomputed on each read from the current Items, summing each item's Price times
        /// Quantity.
        /// </summary>
        public decimal TotalAmount => Items.Sum(x => x.TotalAmount);
    }
    public class MoveItem
    {
        public int ProductId { get; set; }
        public int StoreId { get; set; }
        public string Description { get; set; }
        public double ExistingStock { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public int DepartmentId { get; set; }
        public string Department { get; set; }
        public string StoreDescription { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Quantity is converted to decimal before multiplying: price 1.20 times quantity 2.5 gives
        /// 3.00.
        /// </summary>
        public decimal TotalAmount => Price * (decimal)Quantity;
        /// <summary>
        /// The stock level after the move: 10 existing plus 4 moved gives 14.
        /// </summary>
        public double FutureStock => ExistingStock + Quantity;
        public string DescriptionWithUnit => Description + " " + Unit;
        public override string ToString()
        {
            return Description;
        }
    }
}
