namespace ValbeVan.Common
{
    /// <summary>
    /// Where the Payment Request Originates from
    /// </summary>
    public enum PaymentInitiationSource
    {
        /// <summary>
        /// Normal POS PaymentTerminal using an in 
        /// house protocol sent over Serial port
        /// </summary>
        SerialPort = 0,

        /// <summary>
        /// Third Party Provider Sending an http request
        /// to an api Endpoint
        /// </summary>
        Api,

        /// <summary>
        /// Any source other than a serial port or an API call.
        /// </summary>
        Others
    }
}
