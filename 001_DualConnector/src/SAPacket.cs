/*
 * Holds the fields of one request or response as a COM-visible object with plain properties.
 * Integer fields start at INT_DUMMY so that an unset number can be told apart from zero, while
 * string fields start as null. CloneTo copies every property into another packet, so a caller can
 * fill an existing instance from this one. The class has no logic beyond these defaults and the
 * copy.
 */
using System;
using System.Runtime.InteropServices;

namespace DualConnector
{
    /// <summary>
    /// The fixed Guid and ProgId give COM clients a stable identity for creating the class by name.
    /// ClassInterfaceType.None means COM sees members only through the ISAPacket interface, so a
    /// member meant for COM use must be declared there as well.
    /// </summary>
    [Guid("F1E92F81-2791-397E-89D4-BB29C88F7FE2")]
    [ProgId("DualConnector.SAPacket")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SAPacket : ISAPacket
    {
        /// <summary>
        /// Marks an integer field that has not been set; it differs from 0, so a field set to 0
        /// stays distinguishable from one never set. Changing it changes the default of all fifteen
        /// integer properties the constructor initialises.
        /// </summary>
        public const int INT_DUMMY = -1;

        /// <summary>
        /// Integer fields; each starts at INT_DUMMY, so code reading them should treat -1 as
        /// absent.
        /// </summary>
        public int CardEntryMode { get; set; }
        public int TrxID { get; set; }
        public int TerminalTrxID { get; set; }
        public int OperationCode { get; set; }
        public int Status { get; set; }
        public int HostTrxID { get; set; }
        public int CommandMode { get; set; }
        public int CommandMode2 { get; set; }
        public int CommandResult { get; set; }
        public int OrigOperation { get; set; }
        public int ProcessingFlag { get; set; }
        public int AdminCardEntryMode { get; set; }
        public int PINCodingMode { get; set; }
        public int CardWaitTimeout { get; set; }
        public int RecipientAddress { get; set; }

        /// <summary>
        /// String fields, including the amounts and counts below, are held as text and stay null
        /// until assigned; no parsing or checking happens here.
        /// </summary>
        public string Amount { get; set; }
        public string AdditionalAmount { get; set; }
        public string CurrencyCode { get; set; }
        public string DateTimeHost { get; set; }
        public string PAN { get; set; }
        public string CardExpiryDate { get; set; }
        public string TRACK2 { get; set; }
        public string AuthorizationCode { get; set; }
        public string ReferenceNumber { get; set; }
        public string ResponseCodeHost { get; set; }
        public string PinBlock { get; set; }
        public string PinKey { get; set; }
        public string WorkKey { get; set; }
        public string TextResponse { get; set; }
        public string TerminalDateTime { get; set; }
        public string TerminalID { get; set; }
        public string MerchantID { get; set; }
        public string MAC { get; set; }
        public string CashierRequest { get; set; }
        public string CashierResponse { get; set; }
        public string CommodityCode { get; set; }
        public string PaymentDetails { get; set; }
        public string ProviderCode { get; set; }
        public string Acquirer { get; set; }

        /// <summary>
        /// Totals come as amount and count string pairs for debit, credit and their voids; like
        /// every string property, none is initialised.
        /// </summary>
        public string DebitAmount { get; set; }
        public string DebitCount { get; set; }
        public string CreditAmount { get; set; }
        public string CreditCount { get; set; }
        public string VoidDebitAmount { get; set; }
        public string VoidDebitCount { get; set; }
        public string VoidCreditAmount { get; set; }
        public string VoidCreditCount { get; set; }

        /// <summary>
        /// The remaining string fields, also null until set.
        /// </summary>
        public string AdminTrack2 { get; set; }
        public string AdminPinBlock { get; set; }
        public string AdminPAN { get; set; }
        public string AdminCardExpiryDate { get; set; }
        public string FileData { get; set; }
        public string AccountType { get; set; }
        public string AdditionalData { get; set; }
        public string ReceiptData { get; set; }
        public string DeviceSerNumber { get; set; }

        /// <summary>
        /// Only the integer properties need explicit defaults, because string properties already
        /// start as null.
        /// </summary>
        public SAPacket()
        {
            CardEntryMode = INT_DUMMY;
            TrxID = INT_DUMMY;
            TerminalTrxID = INT_DUMMY;
            OperationCode = INT_DUMMY;
            Status = INT_DUMMY;
            HostTrxID = INT_DUMMY;
            CommandMode = INT_DUMMY;
            CommandMode2 = INT_DUMMY;
            CommandResult = INT_DUMMY;
            OrigOperation = INT_DUMMY;
            ProcessingFlag = INT_DUMMY;
            AdminCardEntryMode = INT_DUMMY;
            PINCodingMode = INT_DUMMY;
            CardWaitTimeout = INT_DUMMY;
            RecipientAddress = INT_DUMMY;
        }

        /// <summary>
        /// Copies every property of this packet into an existing packet instead of creating a new
        /// one, overwriting all target values, including with INT_DUMMY or null where this packet
        /// has none. A null target is ignored without error. Strings are immutable, so a value
        /// assigned later on either packet does not affect the other.
        /// </summary>
        public void CloneTo(SAPacket packet)
        {
            if (packet != null)
            {
                // Integer properties, in declaration order.
                packet.CardEntryMode       = CardEntryMode;
                packet.TrxID               = TrxID;
                packet.TerminalTrxID       = TerminalTrxID;
                packet.OperationCode       = OperationCode;
                packet.Status              = Status;
                packet.HostTrxID           = HostTrxID;
                packet.CommandMode         = CommandMode;
                packet.CommandMode2        = CommandMode2;
                packet.CommandResult       = CommandResult;
                packet.OrigOperation       = OrigOperation;
                packet.ProcessingFlag      = ProcessingFlag;
                packet.AdminCardEntryMode  = AdminCardEntryMode;
                packet.PINCodingMode       = PINCodingMode;
                packet.CardWaitTimeout     = CardWaitTimeout;
                packet.RecipientAddress    = RecipientAddress;

                // String properties. WorkKey and PinKey are copied out of declaration order, so
                // when adding a property, check the whole list rather than relying on the order.
                packet.Amount              = Amount;
                packet.AdditionalAmount    = AdditionalAmount;
                packet.CurrencyCode        = CurrencyCode;
                packet.DateTimeHost        = DateTimeHost;
                packet.PAN                 = PAN;
                packet.CardExpiryDate      = CardExpiryDate;
                packet.TRACK2              = TRACK2;
                packet.AuthorizationCode   = AuthorizationCode;
                packet.ReferenceNumber     = ReferenceNumber;
                packet.ResponseCodeHost    = ResponseCodeHost;
                packet.PinBlock            = PinBlock;
                packet.TextResponse        = TextResponse;
                packet.TerminalDateTime    = TerminalDateTime;
                packet.TerminalID          = TerminalID;
                packet.MerchantID          = MerchantID;
                packet.MAC                 = MAC;
                packet.CashierRequest      = CashierRequest;
                packet.CashierResponse     = CashierResponse;
                packet.CommodityCode       = CommodityCode;
                packet.PaymentDetails      = PaymentDetails;
                packet.ProviderCode        = ProviderCode;
                packet.Acquirer            = Acquirer;
                packet.WorkKey             = WorkKey;

                packet.DebitAmount         = DebitAmount;
                packet.DebitCount          = DebitCount;
                packet.CreditAmount        = CreditAmount;
                packet.CreditCount         = CreditCount;
                packet.VoidDebitAmount     = VoidDebitAmount;
                packet.VoidDebitCount      = VoidDebitCount;
                packet.VoidCreditAmount    = VoidCreditAmount;
                packet.VoidCreditCount     = VoidCreditCount;
                // PinKey is copied here, after the totals, although it is declared next to the
                // other key fields.
                packet.PinKey              = PinKey;

                // Last group. A property added to the class also needs a line in this method;
                // otherwise a clone keeps the target's old value for it.
                packet.AdminTrack2         = AdminTrack2;
                packet.AdminPinBlock       = AdminPinBlock;
                packet.AdminPAN            = AdminPAN;
                packet.AdminCardExpiryDate = AdminCardExpiryDate;
                packet.FileData            = FileData;
                packet.AccountType         = AccountType;
                packet.AdditionalData      = AdditionalData;
                packet.ReceiptData         = ReceiptData;
                packet.DeviceSerNumber     = DeviceSerNumber;
            }
        }
    }
}
