/*
 * Carries a terminal reply back to callers of IPosCalls. UPSLECR fills it by copying each property
 * of the reply packet into the property of the same name, so most members mirror the packet one to
 * one and keep its types, with amounts and counts held as strings. CardType, CardTypeError,
 * IndexValue and InitResourceCode have no packet counterpart; UPSLECR computes them from the reply
 * instead.
 */
using System;

namespace TELVITO.IObjects
{
    /// <summary>
    /// The attribute lets runtime serializers that require it accept instances. Every property is a
    /// string or an int, so no extra handling is needed.
    /// </summary>
    [Serializable()]
    public class CPOSResponse
    {
        public string AccountType { get; set; }
        public string Acquirer { get; set; }
        public string AdditionalAmount { get; set; }
        public string AdditionalData { get; set; }
        public int AdminCardEntryMode { get; set; }
        public string AdminCardExpiryDate { get; set; }
        public string AdminPAN { get; set; }
        public string AdminPinBlock { get; set; }
        public string AdminTrack2 { get; set; }
        public string Amount { get; set; }
        public string AuthorizationCode { get; set; }
        public int CardEntryMode { get; set; }
        public string CardExpiryDate { get; set; }
        public int CardWaitTimeout { get; set; }
        public string CashierRequest { get; set; }
        public string CashierResponse { get; set; }
        public int CommandMode { get; set; }
        public int CommandMode2 { get; set; }
        public int CommandResult { get; set; }
        public string CommodityCode { get; set; }
        public string CreditAmount { get; set; }
        public string CreditCount { get; set; }
        public string CurrencyCode { get; set; }
        public string DateTimeHost { get; set; }
        public string DebitAmount { get; set; }
        public string DebitCount { get; set; }
        public string DeviceSerNumber { get; set; }
        public string FileData { get; set; }
        public int HostTrxID { get; set; }
        /// <summary>
        /// Filled from the packet's MAC object with ToString, or left null when the packet has
        /// none. Reconciliation never sets it.
        /// </summary>
        public string MAC { get; set; }
        public string MerchantID { get; set; }
        public int OperationCode { get; set; }
        public int OrigOperation { get; set; }
        public string PAN { get; set; }
        public string PaymentDetails { get; set; }
        public string PinBlock { get; set; }
        public int PINCodingMode { get; set; }
        public string PinKey { get; set; }
        public int ProcessingFlag { get; set; }
        public string ProviderCode { get; set; }
        public string ReceiptData { get; set; }
        public int RecipientAddress { get; set; }
        public string ReferenceNumber { get; set; }
        public string ResponseCodeHost { get; set; }
        public int Status { get; set; }
        public string TerminalDateTime { get; set; }
        public string TerminalID { get; set; }
        public int TerminalTrxID { get; set; }
        public string TextResponse { get; set; }
        public string TRACK2 { get; set; }
        public int TrxID { get; set; }
        public string VoidCreditAmount { get; set; }
        public string VoidCreditCount { get; set; }
        public string VoidDebitAmount { get; set; }
        public string VoidDebitCount { get; set; }
        public string WorkKey { get; set; }
        /// <summary>
        /// Holds the receipt text that follows the marker, with every "~" removed, or "No Card
        /// Type". It stays null when parsing threw, and Reconciliation never sets it.
        /// </summary>
        public string CardType { get; set; }
        /// <summary>
        /// Set only when card-type parsing throws. In that case CardType may stay null.
        /// </summary>
        public string CardTypeError { get; set; }
        /// <summary>
        /// The marker's position in the receipt as text, or "-1" when the marker is absent. Only
        /// Purchase sets it.
        /// </summary>
        public string IndexValue { get; set; }
        public string ErrorDescription { get; set; }
        /// <summary>
        /// Only Purchase sets it, from the Exchange result, so it reads "0" whenever it is set.
        /// </summary>
        public string InitResourceCode { get; set; }
        public CPOSResponse()
        {
            
        }
    }
}
