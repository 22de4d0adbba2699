/*
 * Holds relative route templates for payment, virtual-account, transfer and business-profile
 * endpoints, and fills their brace placeholders by plain string replacement. The typed
 * Format*Route helpers pass their own parameter names through nameof into FormatRoute, so each
 * placeholder is found by parameter name.
 */
namespace ValbeVan.Common.Routes
{
    public static class PaymentRoutes
    {
        public const string VerifyAccount = "accounts/verify";
        public const string CreateStaticVirtualAccount = "virtual-accounts/create-static";
        /// <summary>
        /// Has two placeholders, filled by FormatFetchStaticVirtualAccountRoute or the
        /// two-parameter FormatRoute.
        /// </summary>
        public const string FetchStaticVirtualAccount = "virtual-accounts/fetch-static/{businessId}/{outletId}";

        public const string DynamicPayment = "pay/dynamic";
        public const string TerminalPayment = "pay/terminal";
        public const string AssignPayment = "payments/assign";
        public const string RedirectPayment = "payments/redirect/{outletId}";
        public const string DownloadPayment = "payments/download";

        public const string PaymentStatus = "payments/status";

        public const string TransferFund = "transfers/fund";

        public const string SetProfile = "business/{businessId}/profile/set";
        public const string GetProfile = "business/{businessId}/profile";
        public const string UpdateOutlet = "business/{businessId}/outlets/update";
        public const string CreateSubMerchant = "sub-merchants/create";

        public static string FormatRoute(string route, string paramName, object value)
        {
            // Builds the token "{paramName}" and replaces every occurrence; an absent placeholder
            // leaves the route unchanged, and a null value throws on ToString.
            return route.Replace($"{{{paramName}}}", value.ToString());
        }

        public static string FormatRoute(string route, string param1Name, object param1Value, string param2Name, object param2Value)
        {
            // Replaces the first placeholder, then the second, each by the same rule as the
            // single-parameter overload.
            return route.Replace($"{{{param1Name}}}", param1Value.ToString())
                .Replace($"{{{param2Name}}}", param2Value.ToString());
        }

        public static string FormatFetchStaticVirtualAccountRoute(string businessId, string outletId)
        {
            // nameof yields "businessId" and "outletId", matching the template's placeholders, so
            // renaming these parameters changes the tokens searched for.
            return FormatRoute(FetchStaticVirtualAccount, nameof(businessId), businessId, nameof(outletId), outletId);
        }

        public static string FormatRedirectPaymentRoute(int outletId)
        {
            // For outletId 42 the result is "payments/redirect/42".
            return FormatRoute(RedirectPayment, nameof(outletId), outletId);
        }

        public static string FormatSetProfileRoute(string businessId)
        {
            return FormatRoute(SetProfile, nameof(businessId), businessId);
        }

        public static string FormatGetProfileRoute(string businessId)
        {
            return FormatRoute(GetProfile, nameof(businessId), businessId);
        }

        public static string FormatUpdateOutletRoute(string businessId)
        {
            return FormatRoute(UpdateOutlet, nameof(businessId), businessId);
        }
    }
}
