/*
 * Local bank deposit entity holding amount, references, payment type, customer, account, status
 * and hash key. Create builds a new, unsaved deposit from these values.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ValbeVan.Common.Enums;

namespace ValbeVan.Sync.Data.Local.Entities;

public class BankDeposit
{
    public int Id { get; set; }

    public int AccountId { get; set; }

    public decimal Amount { get; set; }

    public int CustomerId { get; set; }

    public DateTime Date { get; set; }

    public string PaidBy { get; set; }

    public string Reference { get; set; }

    public string GatewayRef { get; set; }

    /// <summary>
    /// Kept as an int. Create casts PaymentMode into it, so the column holds the enum's numeric
    /// value.
    /// </summary>
    public int PaymentType { get; set; }

    /// <summary>
    /// The [Column] attribute maps this enum property to the StatusId column, so the property name
    /// and the column name differ.
    /// </summary>
    [Column("StatusId")]
    public BankDepositStatus Status { get; set; }

    public string EnteredBy { get; set; }

    public string Remarks { get; set; }

    public string HashKey { get; set; }

    /// <summary>
    /// A deposit not yet used against a sale stays Available.
    /// </summary>
    public static BankDeposit Create(decimal amount, string reference, string gatewayRef, PaymentMode paymentType,
        int accountId, int customerId, string paidBy, DateTime date, string enteredBy, bool used, string remarks, string hashKey)
    {
        // Id is not set here, so it stays 0 on the new object. The used flag picks Used, and false
        // picks Available.
        return new BankDeposit
        {
            Amount = amount,
            Reference = reference,
            GatewayRef = gatewayRef,
            PaymentType = (int)paymentType,
            AccountId = accountId,
            CustomerId = customerId,
            PaidBy = paidBy,
            Date = date,
            EnteredBy = enteredBy,
            Status = used ? BankDepositStatus.Used : BankDepositStatus.Available,
            Remarks = remarks,
            HashKey = hashKey
        };
    }
}
