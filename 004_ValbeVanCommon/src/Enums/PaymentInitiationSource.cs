namespace ValbeVan.Common.Enums
{
    public enum PaymentInitiationSource
    {
        /// <summary>
        /// Via POS Terminal
        /// </summary>
        SerialPort,
        Api,
        Others,
    }
}
