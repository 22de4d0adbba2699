/*
 * Declares the COM contracts of the connector: a dispatch-only event interface, a main interface
 * with setup, exchange and teardown methods and error properties, a packet interface of integer
 * and string fields that Exchange takes by reference, and a delegate matching the event's
 * signature. Only declarations appear here, with no behavior.
 */
using System;
using System.Runtime.InteropServices;

namespace DualConnector
{
    // COM event interface for callback
    [Guid("3FEFBF77-A6B6-48A9-A340-816E3464D2A0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DualConnectorEvents
    {
        /// <summary>
        /// DispId 1 is the number late-bound COM clients use to call OnExchange, so changing it
        /// breaks sinks bound by that number.
        /// </summary>
        [DispId(1)]
        void OnExchange(int result);
    }

    // Main dual interface
    [ComVisible(true)]
    [Guid("7EC82459-39CA-467b-9FD2-0ABEDED2F433")]
    public interface DualConnectorInterface : IDisposable
    {
        // Methods
        int InitResources();
        /// <summary>
        /// Both packets are passed by ref, so an implementation may replace either reference
        /// outright, not only change its fields.
        /// </summary>
        int Exchange(ref ISAPacket request, ref ISAPacket response, int msTimeout);
        /// <summary>
        /// Implementers must supply both this and Dispose from IDisposable, and nothing here states
        /// how the two relate.
        /// </summary>
        void FreeResources();

        // Properties (read-only)
        int ErrorCode { get; }
        /// <summary>
        /// Both error members are get-only, so callers can read them but only the implementation
        /// can set them.
        /// </summary>
        string ErrorDescription { get; }

        /// <summary>
        /// The callback is a raw IntPtr, so nothing here types it or keeps whatever it points to
        /// alive.
        /// </summary>
        void SetCallback(IntPtr callback);
        int SetChannelTerminalParam(long nCOM, long BaudRate, long ByteSize, long Parity, long StopBits, long FlowCtrl);
    }

    /// <summary>
    /// Without an InterfaceType attribute this interface takes the COM interop default, which is
    /// dual.
    /// </summary>
    [Guid("F0170496-1BD8-4336-9D48-15D35239B09E")]
    public interface ISAPacket
    {
        // Integers
        int CardEntryMode { get; set; }
        int TrxID { get; set; }
        int TerminalTrxID { get; set; }
        int OperationCode { get; set; }
        int Status { get; set; }
        int HostTrxID { get; set; }
        int CommandMode { get; set; }
        int CommandMode2 { get; set; }
        int CommandResult { get; set; }
        int OrigOperation { get; set; }
        int ProcessingFlag { get; set; }
        int AdminCardEntryMode { get; set; }
        int PINCodingMode { get; set; }
        int CardWaitTimeout { get; set; }
        int RecipientAddress { get; set; }

        // Strings
        string Amount { get; set; }
        string AdditionalAmount { get; set; }
        string CurrencyCode { get; set; }
        string DateTimeHost { get; set; }
        string PAN { get; set; }
        string CardExpiryDate { get; set; }
        string TRACK2 { get; set; }
        string AuthorizationCode { get; set; }
        string ReferenceNumber { get; set; }
        string ResponseCodeHost { get; set; }
        string PinBlock { get; set; }
        string TextResponse { get; set; }
        string TerminalDateTime { get; set; }
        string TerminalID { get; set; }
        string MerchantID { get; set; }
        string MAC { get; set; }
        string CashierRequest { get; set; }
        string CashierResponse { get; set; }
        string CommodityCode { get; set; }
        string PaymentDetails { get; set; }
        string ProviderCode { get; set; }
        string Acquirer { get; set; }
        string WorkKey { get; set; }
        string DebitAmount { get; set; }
        string DebitCount { get; set; }
        string CreditAmount { get; set; }
        string CreditCount { get; set; }
        string VoidDebitAmount { get; set; }
        string VoidDebitCount { get; set; }
        string VoidCreditAmount { get; set; }
        string VoidCreditCount { get; set; }
        string PinKey { get; set; }
        string AdminTrack2 { get; set; }
        string AdminPinBlock { get; set; }
        string AdminPAN { get; set; }
        string AdminCardExpiryDate { get; set; }
        string FileData { get; set; }
        string AccountType { get; set; }
        string AdditionalData { get; set; }
        string ReceiptData { get; set; }
        string DeviceSerNumber { get; set; }
    }

    /// <summary>
    /// Same signature as DualConnectorEvents.OnExchange, one int result and no return value.
    /// </summary>
    public delegate void OnExchangeHandler(int result);
}
