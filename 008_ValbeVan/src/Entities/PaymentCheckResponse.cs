/*
 * Holds the result of a card payment check. Incomplete carries no deposit, while Complete sets
 * IsComplete and attaches the matching bank deposit view.
 */
namespace ValbeVan.Entities;

using Data;

/// <summary>
/// Card Payment Check Response Object
/// </summary>
public class PaymentCheckResponse
{
    public bool IsComplete { get; set; }

    public BankDepositView? BankDeposit { get; set; }

    public static PaymentCheckResponse Incomplete() => new PaymentCheckResponse() { IsComplete = false };

    public static PaymentCheckResponse Complete(BankDepositView deposit) => new PaymentCheckResponse() { IsComplete = true, BankDeposit = deposit };
}
