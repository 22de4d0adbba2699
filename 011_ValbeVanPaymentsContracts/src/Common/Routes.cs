/*
 * Holds the relative route templates for the payments service and fills their {name} placeholders.
 * FormatRoute swaps each placeholder for the value's ToString text. The per-route helpers call it
 * with the matching template and parameter names, so callers never type the placeholder names
 * themselves.
 */
namespace ValbeVan.Payments.Contracts.Common;

public static class Routes
{
    public const string BatchSettleSubMerchant = "settlements/batch-settle";
    public const string GetUnsettled = "settlements/unsettled";
    public const string VerifyAccount = "accounts/verify";
    public const string CreateStaticVirtualAccount = "virtual-accounts/create-static";
    /// <summary>
    /// Built from two constant strings, so it is still a compile-time constant; it carries two
    /// placeholders, which FormatFetchStaticVirtualAccountRoute fills.
    /// </summary>
    public const string FetchStaticVirtualAccount = "virtual-accounts/fetch-static/" + "{businessId}/{outletId}";
    public const string DynamicPayment = "pay/dynamic";
    public const string SubMerchantDynamicPayment = "pay/dynamic/sub-merchant";
    public const string TerminalPayment = "pay/terminal";
    public const string AssignPayment = "payments/assign";
    public const string RedirectPayment = "payments/redirect/{outletId}";
    public const string DownloadPayment = "payments/download";
    public const string GetInvalidPayment = "payments/invalid/download";
    public const string PaymentStatus = "payments/status";
    
    public const string TransferFund = "transfers/fund";
    
    public const string SetProfile = "business/{businessId}/profile/set";
    public const string GetProfile = "business/{businessId}/profile";
    public const string UpdateOutlet = "business/{businessId}/outlets/update";
    
    public const string CreateSubMerchant = "sub-merchants/create";

    /// <summary>
    /// The doubled braces in the interpolated string yield the literal "{paramName}", and Replace
    /// swaps every occurrence of it. If the template has no such placeholder, it comes back
    /// unchanged, and a null value throws NullReferenceException from ToString.
    /// </summary>
    public static string FormatRoute(string route, string paramName, object value)
    {
        return route.Replace($"{{{paramName}}}", value.ToString());
    }

    /// <summary>
    /// Replaces the first placeholder, then the second on that result; for example,
    /// FetchStaticVirtualAccount with "b1" and "7" becomes "virtual-accounts/fetch-static/b1/7".
    /// </summary>
    public static string FormatRoute(string route, string param1Name, object param1Value, string param2Name, object param2Value)
    {
        return route.Replace($"{{{param1Name}}}", param1Value.ToString())
            .Replace($"{{{param2Name}}}", param2Value.ToString());
    }
    
    public static string FormatFetchStaticVirtualAccountRoute(string businessId, string outletId)
    {
        return FormatRoute(FetchStaticVirtualAccount, "businessId", businessId, "outletId", outletId);
    }
    
    /// <summary>
    /// The int outlet id is boxed and turned to text, so 42 yields "payments/redirect/42".
    /// </summary>
    public static string FormatRedirectPaymentRoute(int outletId)
    {
        return FormatRoute(RedirectPayment, "outletId", outletId);
    }
    
    public static string FormatSetProfileRoute(string businessId)
    {
        return FormatRoute(SetProfile, "businessId", businessId);
    }
    
    public static string FormatGetProfileRoute(string businessId)
    {
        return FormatRoute(GetProfile, "businessId", businessId);
    }
    
    public static string FormatUpdateOutletRoute(string businessId)
    {
        return FormatRoute(UpdateOutlet, "businessId", businessId);
    }
}
