namespace ValbeVan.Common
{
    /// <summary>
    /// Builds proxy URLs for payment endpoints.
    /// </summary>
    public interface IProxiedPaymentUrl
    {
        AppURL PayTerminal();
        AppURL PayDynamicAccount();
        
        /// <summary>
        /// Url to proxy the processor so that the 
        /// current payment status can be retrieved
        /// </summary>
        AppURL PaymentStatus();

        AppURL AssignPayment();

        /// <summary>
        /// The redirect target depends on the outlet id.
        /// </summary>
        AppURL RedirectPayment(int outletId);

        AppURL PaymentDownload();

        /// <summary>
        /// SetProfile, GetProfile and UpdateOutlet are addressed by business id and code.
        /// </summary>
        AppURL SetProfile(string businessId, string code);

        AppURL GetProfile(string businessId, string code);

        AppURL UpdateOutlet(string businessId, string code);
    }
}
