using System;
using TELVITO.IObjects;
using DualConnector;
namespace TELVITO
{
    /// <summary>
    /// Adapter from the IPosCalls contract to a DualConnector terminal link. Every call builds its
    /// own DCLink and a pair of packets, so no link state is shared between calls.
    /// </summary>
    public class UPSLECR : IPosCalls
    {
        /// <summary>
        /// Sends a purchase (operation code 0x01) and returns the copied terminal reply, or null
        /// when the exchange fails. errorDescription is empty on success and otherwise holds the
        /// last failing step.
        /// </summary>
        public CPOSResponse Purchase(CPOSRequest request, out string errorDescription)
        {
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse t = null;
            try
            {

                // errorDescription is set inside the try, so it is assigned before any packet
                // property is touched and an exception there still leaves it set.
                errorDescription = "";
                // The amount goes through as the caller's string, unchanged, unlike Reversal and
                // Refund, which format a decimal.
                outPacket.Amount = request.AMOUNT;
                outPacket.CurrencyCode = request.CURRENCY;
                outPacket.OperationCode = (int)Operation.Purchase;
                outPacket.TerminalID = request.TERMINALID;
                // ADDITIONAL_DATA travels in the outgoing TextResponse field; it is the only
                // request data sent besides amount, currency and terminal.
                outPacket.TextResponse = request.ADDITIONAL_DATA;
                int result = dcLink.InitResources();
               
                // A failed init only records a message and does not return, so Exchange is still
                // attempted. If Exchange then succeeds, a response is returned with this init
                // error still in errorDescription.
                if (result != 0)
                {
                    errorDescription = string.Format("Initializing resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                // The timeout 180000 is in milliseconds, so the cashier may wait up to three
                // minutes while the customer handles the card.
                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);

                // A nonzero result overwrites any init message, so only the exchange error reaches
                // the caller.
                if (result != 0)
                {
                    errorDescription = string.Format("Exchange Error:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                  // The response is built only when Exchange returns 0. Any other code leaves t
                  // null.
                  t = new CPOSResponse();
                  // At this point result holds the Exchange code, which is always 0 here, not the
                  // InitResources code the property name suggests.
                  t.InitResourceCode = result.ToString();
                    t.AccountType = inPacket.AccountType;
                    t.Acquirer = inPacket.Acquirer;
                    t.AdditionalAmount = inPacket.AdditionalAmount;
                    t.AdditionalData = inPacket.AdditionalData;
                    t.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    t.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    t.AdminPAN = inPacket.AdminPAN;
                    t.AdminPinBlock = inPacket.AdminPinBlock;
                    t.AdminTrack2 = inPacket.AdminTrack2;
                    t.Amount = inPacket.Amount;
                    t.AuthorizationCode = inPacket.AuthorizationCode;
                    t.CardEntryMode = inPacket.CardEntryMode;
                    t.CardExpiryDate = inPacket.CardExpiryDate;
                    t.CardWaitTimeout = inPacket.CardWaitTimeout;
                    t.CashierRequest = inPacket.CashierRequest;
                    t.CashierResponse = inPacket.CashierResponse;
                    t.CommandMode = inPacket.CommandMode;
                    t.CommandMode2 = inPacket.CommandMode2;
                    t.CommandResult = inPacket.CommandResult;
                    t.CommodityCode = inPacket.CommodityCode;
                    t.CreditAmount = inPacket.CreditAmount;
                    t.CreditCount = inPacket.CreditCount;
                    t.CurrencyCode = inPacket.CurrencyCode;
                    t.DateTimeHost = inPacket.DateTimeHost;
                    t.DebitAmount = inPacket.DebitAmount;
                    t.DebitCount = inPacket.DebitCount;
                    t.DeviceSerNumber = inPacket.DeviceSerNumber;
                    t.FileData = inPacket.FileData;
                    t.HostTrxID = inPacket.HostTrxID;
                   // MAC is read as an object and stored with ToString only when present. A
                   // missing MAC leaves t.MAC null rather than failing.
                   object macData=inPacket.MAC;
                   if (macData != null)
                   {
                       t.MAC = macData.ToString();
                   }
                    // Card type parsing sits in its own try so that malformed receipt text sets
                    // CardTypeError and the rest of the reply is still copied.
                    try
                    {
                        object index = null;
                        // Null or empty receipt text skips the search, leaves index null and falls
                        // through to "No Card Type".
                        if (inPacket.ReceiptData != null && inPacket.ReceiptData.Length > 0)
                        {
                            // IndexOf returns -1 when the marker is absent. Boxing it into an
                            // object means the null check below only tells "no receipt" apart from
                            // "searched".
                            index = inPacket.ReceiptData.IndexOf("0xDE^^");
                            t.IndexValue = index.ToString();
                        }
                        if (index != null && index.ToString() != "")
                        {
                            t.IndexValue = index.ToString();
                            // Parsing the string back gives the same int that IndexOf returned.
                            int posIndex = Convert.ToInt32(index.ToString());
                            if (posIndex == -1)
                            {
                                t.CardType = "No Card Type";
                            }
                            else
                            {
                                // The card type is everything after the six-character marker, with
                                // every "~" removed. For example, with the marker at 10, reading
                                // starts at 16, and "VISA~~" gives "VISA".
                                string cardType = inPacket.ReceiptData.Substring(posIndex + 6).Replace("~", "");
                                t.CardType = cardType;
                            }

                        }
                        else
                        {
                            t.CardType = "No Card Type";
                        }
                    }
                    catch (Exception)
                    {
                        t.CardTypeError = "Cannot read card type data";
                    }
                    t.MerchantID = inPacket.MerchantID;
                    t.OperationCode = inPacket.OperationCode;
                    t.OrigOperation = inPacket.OrigOperation;
                    t.PAN = inPacket.PAN;
                    t.PaymentDetails = inPacket.PaymentDetails;
                    t.PinBlock = inPacket.PinBlock;
                    t.PINCodingMode = inPacket.PINCodingMode;
                    t.PinKey = inPacket.PinKey;
                    t.ProcessingFlag = inPacket.ProcessingFlag;
                    t.ProviderCode = inPacket.ProviderCode;
                    t.ReceiptData = inPacket.ReceiptData;
                    t.RecipientAddress = inPacket.RecipientAddress;
                    t.ReferenceNumber = inPacket.ReferenceNumber;
                    t.ResponseCodeHost = inPacket.ResponseCodeHost;
                    t.Status = inPacket.Status;
                    t.TerminalDateTime = inPacket.TerminalDateTime;
                    t.TerminalID = inPacket.TerminalID;
                    t.TerminalTrxID = inPacket.TerminalTrxID;
                    t.TextResponse = inPacket.TextResponse;
                    t.TRACK2 = inPacket.TRACK2;
                    t.TrxID = inPacket.TrxID;
                    t.VoidCreditAmount = inPacket.VoidCreditAmount;
                    t.VoidCreditCount = inPacket.VoidCreditCount;
                    t.VoidDebitAmount = inPacket.VoidDebitAmount;
                    t.VoidDebitCount = inPacket.VoidDebitCount;
                    t.WorkKey = inPacket.WorkKey;
                }
                // FreeResources runs here and again in finally, so on the normal path it is called
                // twice and the link must tolerate a repeated free.
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            // null means the exchange failed or was never completed; check errorDescription.
            return t;
        }

        /// <summary>
        /// Sends a reversal (operation code 0x04) for the amount in cancellationAmount and returns
        /// the copied reply, or null on exchange failure.
        /// </summary>
        public CPOSResponse Reversal(CPOSRequest request, out string errorDescription)
        {
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse t = null;
            try
            {
                // decimal.ToString uses the current culture, so the decimal separator of the
                // amount depends on the machine's locale.
                outPacket.Amount = request.cancellationAmount.ToString();
                outPacket.CurrencyCode = request.CURRENCY;
                // Entry mode 2 is also set by Refund. Purchase leaves it to the terminal.
                outPacket.CardEntryMode = 2;
                // The original authorisation code identifies the transaction being reversed. RRN
                // from the request is not sent.
                outPacket.AuthorizationCode = request.AUTHORISATIONCODE;
                outPacket.OperationCode = (int)Operation.Reversal;
                outPacket.TerminalID = request.TERMINALID;
                int result = dcLink.InitResources();
                
                if (result != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);
               
                if (result != 0)
                {
                    errorDescription = string.Format("Exchange:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                    t = new CPOSResponse();
                    t.AccountType = inPacket.AccountType;
                    t.Acquirer = inPacket.Acquirer;
                    t.AdditionalAmount = inPacket.AdditionalAmount;
                    t.AdditionalData = inPacket.AdditionalData;
                    t.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    t.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    t.AdminPAN = inPacket.AdminPAN;
                    t.AdminPinBlock = inPacket.AdminPinBlock;
                    t.AdminTrack2 = inPacket.AdminTrack2;
                    t.Amount = inPacket.Amount;
                    t.AuthorizationCode = inPacket.AuthorizationCode;
                    t.CardEntryMode = inPacket.CardEntryMode;
                    t.CardExpiryDate = inPacket.CardExpiryDate;
                    t.CardWaitTimeout = inPacket.CardWaitTimeout;
                    t.CashierRequest = inPacket.CashierRequest;
                    t.CashierResponse = inPacket.CashierResponse;
                    t.CommandMode = inPacket.CommandMode;
                    t.CommandMode2 = inPacket.CommandMode2;
                    t.CommandResult = inPacket.CommandResult;
                    t.CommodityCode = inPacket.CommodityCode;
                    t.CreditAmount = inPacket.CreditAmount;
                    t.CreditCount = inPacket.CreditCount;
                    t.CurrencyCode = inPacket.CurrencyCode;
                    t.DateTimeHost = inPacket.DateTimeHost;
                    t.DebitAmount = inPacket.DebitAmount;
                    t.DebitCount = inPacket.DebitCount;
                    t.DeviceSerNumber = inPacket.DeviceSerNumber;
                    t.FileData = inPacket.FileData;
                    t.HostTrxID = inPacket.HostTrxID;
                    object macData = inPacket.MAC;
                    if (macData != null)
                    {
                        t.MAC = macData.ToString();
                    }
                    try
                    {
                        // Unlike Purchase, there is no null check on ReceiptData here. A null
                        // receipt throws, which lands in the catch and sets CardTypeError instead
                        // of "No Card Type", and IndexValue is never set.
                        object index = inPacket.ReceiptData.IndexOf("0xDE^^");
                        // The -1 test folds "marker absent" into the same "No Card Type" branch as
                        // an empty index.
                        if (index != null && index.ToString() != "" && Convert.ToInt32(index.ToString()) != -1)
                        {
                            int posIndex = Convert.ToInt32(index.ToString());
                            string cardType = inPacket.ReceiptData.Substring(posIndex + 6).Replace("~", "");
                            t.CardType = cardType;
                        }
                        else
                        {
                            t.CardType = "No Card Type";
                        }
                    }
                    catch (Exception)
                    {
                        t.CardTypeError = "Cannot read card type data";
                    }
                    t.MerchantID = inPacket.MerchantID;
                    t.OperationCode = inPacket.OperationCode;
                    t.OrigOperation = inPacket.OrigOperation;
                    t.PAN = inPacket.PAN;
                    t.PaymentDetails = inPacket.PaymentDetails;
                    t.PinBlock = inPacket.PinBlock;
                    t.PINCodingMode = inPacket.PINCodingMode;
                    t.PinKey = inPacket.PinKey;
                    t.ProcessingFlag = inPacket.ProcessingFlag;
                    t.ProviderCode = inPacket.ProviderCode;
                    t.ReceiptData = inPacket.ReceiptData;
                    t.RecipientAddress = inPacket.RecipientAddress;
                    t.ReferenceNumber = inPacket.ReferenceNumber;
                    t.ResponseCodeHost = inPacket.ResponseCodeHost;
                    t.Status = inPacket.Status;
                    t.TerminalDateTime = inPacket.TerminalDateTime;
                    t.TerminalID = inPacket.TerminalID;
                    t.TerminalTrxID = inPacket.TerminalTrxID;
                    t.TextResponse = inPacket.TextResponse;
                    t.TRACK2 = inPacket.TRACK2;
                    t.TrxID = inPacket.TrxID;
                    t.VoidCreditAmount = inPacket.VoidCreditAmount;
                    t.VoidCreditCount = inPacket.VoidCreditCount;
                    t.VoidDebitAmount = inPacket.VoidDebitAmount;
                    t.VoidDebitCount = inPacket.VoidDebitCount;
                    t.WorkKey = inPacket.WorkKey;
                }
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            return t;
        }
        #region IPosCalls Members

        /// <summary>
        /// Sends a refund (operation code 0x1D) for refundAmount and returns the copied reply, or
        /// null on exchange failure. No authorisation code or reference is sent.
        /// </summary>
        public CPOSResponse Refund(CPOSRequest request, out string errorDescription)
        {
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse t = null;
            try
            {

                // This uses the same culture-dependent decimal formatting as Reversal.
                outPacket.Amount = request.refundAmount.ToString();
                outPacket.OperationCode = (int)Operation.Refund;
                outPacket.TerminalID = request.TERMINALID;
                outPacket.CurrencyCode = request.CURRENCY;
                outPacket.CardEntryMode = 2;
                int result = dcLink.InitResources();
                
                if (result != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);
                
                if (result != 0)
                {
                    errorDescription = string.Format("Exchange:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                    t = new CPOSResponse();
                    t.AccountType = inPacket.AccountType;
                    t.Acquirer = inPacket.Acquirer;
                    t.AdditionalAmount = inPacket.AdditionalAmount;
                    t.AdditionalData = inPacket.AdditionalData;
                    t.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    t.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    t.AdminPAN = inPacket.AdminPAN;
                    t.AdminPinBlock = inPacket.AdminPinBlock;
                    t.AdminTrack2 = inPacket.AdminTrack2;
                    t.Amount = inPacket.Amount;
                    t.AuthorizationCode = inPacket.AuthorizationCode;
                    t.CardEntryMode = inPacket.CardEntryMode;
                    t.CardExpiryDate = inPacket.CardExpiryDate;
                    t.CardWaitTimeout = inPacket.CardWaitTimeout;
                    t.CashierRequest = inPacket.CashierRequest;
                    t.CashierResponse = inPacket.CashierResponse;
                    t.CommandMode = inPacket.CommandMode;
                    t.CommandMode2 = inPacket.CommandMode2;
                    t.CommandResult = inPacket.CommandResult;
                    t.CommodityCode = inPacket.CommodityCode;
                    t.CreditAmount = inPacket.CreditAmount;
                    t.CreditCount = inPacket.CreditCount;
                    t.CurrencyCode = inPacket.CurrencyCode;
                    t.DateTimeHost = inPacket.DateTimeHost;
                    t.DebitAmount = inPacket.DebitAmount;
                    t.DebitCount = inPacket.DebitCount;
                    t.DeviceSerNumber = inPacket.DeviceSerNumber;
                    t.FileData = inPacket.FileData;
                    t.HostTrxID = inPacket.HostTrxID;
                    object macData = inPacket.MAC;
                    if (macData != null)
                    {
                        t.MAC = macData.ToString();
                    }
                    try
                    {
                        // The same receipt parsing as Reversal, so a null ReceiptData also ends in
                        // CardTypeError here.
                        object index = inPacket.ReceiptData.IndexOf("0xDE^^");
                        if (index != null && index.ToString() != "" && Convert.ToInt32(index.ToString()) != -1)
                        {
                            int posIndex = Convert.ToInt32(index.ToString());
                            string cardType = inPacket.ReceiptData.Substring(posIndex + 6).Replace("~", "");
                            t.CardType = cardType;
                        }
                        else
                        {
                            t.CardType = "No Card Type";
                        }
                    }
                    catch (Exception)
                    {
                        t.CardTypeError = "Cannot read card type data";
                    }
                    t.MerchantID = inPacket.MerchantID;
                    t.OperationCode = inPacket.OperationCode;
                    t.OrigOperation = inPacket.OrigOperation;
                    t.PAN = inPacket.PAN;
                    t.PaymentDetails = inPacket.PaymentDetails;
                    t.PinBlock = inPacket.PinBlock;
                    t.PINCodingMode = inPacket.PINCodingMode;
                    t.PinKey = inPacket.PinKey;
                    t.ProcessingFlag = inPacket.ProcessingFlag;
                    t.ProviderCode = inPacket.ProviderCode;
                    t.ReceiptData = inPacket.ReceiptData;
                    t.RecipientAddress = inPacket.RecipientAddress;
                    t.ReferenceNumber = inPacket.ReferenceNumber;
                    t.ResponseCodeHost = inPacket.ResponseCodeHost;
                    t.Status = inPacket.Status;
                    t.TerminalDateTime = inPacket.TerminalDateTime;
                    t.TerminalID = inPacket.TerminalID;
                    t.TerminalTrxID = inPacket.TerminalTrxID;
                    t.TextResponse = inPacket.TextResponse;
                    t.TRACK2 = inPacket.TRACK2;
                    t.TrxID = inPacket.TrxID;
                    t.VoidCreditAmount = inPacket.VoidCreditAmount;
                    t.VoidCreditCount = inPacket.VoidCreditCount;
                    t.VoidDebitAmount = inPacket.VoidDebitAmount;
                    t.VoidDebitCount = inPacket.VoidDebitCount;
                    t.WorkKey = inPacket.WorkKey;
                }
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            return t;
        }

        /// <summary>
        /// Runs end-of-day reconciliation (operation code 0x3B) for one terminal. Only the terminal
        /// ID is sent, and the totals come back in the credit, debit and void count and amount
        /// fields.
        /// </summary>
        public CPOSResponse Reconciliation(string terminalID, out string errorDescription)
        {
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse t = null;
            try
            {
                outPacket.OperationCode = (int)Operation.Reconciliation;
                outPacket.TerminalID = terminalID;
                int result = dcLink.InitResources();
               
                if (result != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                // This uses the same three-minute timeout as card operations, since the terminal
                // may be talking to the host for the whole batch.
                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);
               
                if (result != 0)
                {
                    errorDescription = string.Format("Exchange:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                    t = new CPOSResponse();
                    t.AccountType = inPacket.AccountType;
                    t.Acquirer = inPacket.Acquirer;
                    t.AdditionalAmount = inPacket.AdditionalAmount;
                    t.AdditionalData = inPacket.AdditionalData;
                    t.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    t.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    t.AdminPAN = inPacket.AdminPAN;
                    t.AdminPinBlock = inPacket.AdminPinBlock;
                    t.AdminTrack2 = inPacket.AdminTrack2;
                    t.Amount = inPacket.Amount;
                    t.AuthorizationCode = inPacket.AuthorizationCode;
                    t.CardEntryMode = inPacket.CardEntryMode;
                    t.CardExpiryDate = inPacket.CardExpiryDate;
                    t.CardWaitTimeout = inPacket.CardWaitTimeout;
                    t.CashierRequest = inPacket.CashierRequest;
                    t.CashierResponse = inPacket.CashierResponse;
                    t.CommandMode = inPacket.CommandMode;
                    t.CommandMode2 = inPacket.CommandMode2;
                    t.CommandResult = inPacket.CommandResult;
                    t.CommodityCode = inPacket.CommodityCode;
                    t.CreditAmount = inPacket.CreditAmount;
                    t.CreditCount = inPacket.CreditCount;
                    t.CurrencyCode = inPacket.CurrencyCode;
                    t.DateTimeHost = inPacket.DateTimeHost;
                    t.DebitAmount = inPacket.DebitAmount;
                    t.DebitCount = inPacket.DebitCount;
                    t.DeviceSerNumber = inPacket.DeviceSerNumber;
                    t.FileData = inPacket.FileData;
                    t.HostTrxID = inPacket.HostTrxID;
                    t.MerchantID = inPacket.MerchantID;
                    t.OperationCode = inPacket.OperationCode;
                    t.OrigOperation = inPacket.OrigOperation;
                    t.PAN = inPacket.PAN;
                    t.PaymentDetails = inPacket.PaymentDetails;
                    t.PinBlock = inPacket.PinBlock;
                    t.PINCodingMode = inPacket.PINCodingMode;
                    t.PinKey = inPacket.PinKey;
                    t.ProcessingFlag = inPacket.ProcessingFlag;
                    t.ProviderCode = inPacket.ProviderCode;
                    t.ReceiptData = inPacket.ReceiptData;
                    t.RecipientAddress = inPacket.RecipientAddress;
                    t.ReferenceNumber = inPacket.ReferenceNumber;
                    t.ResponseCodeHost = inPacket.ResponseCodeHost;
                    t.Status = inPacket.Status;
                    t.TerminalDateTime = inPacket.TerminalDateTime;
                    t.TerminalID = inPacket.TerminalID;
                    t.TerminalTrxID = inPacket.TerminalTrxID;
                    t.TextResponse = inPacket.TextResponse;
                    t.TRACK2 = inPacket.TRACK2;
                    t.TrxID = inPacket.TrxID;
                    t.VoidCreditAmount = inPacket.VoidCreditAmount;
                    t.VoidCreditCount = inPacket.VoidCreditCount;
                    t.VoidDebitAmount = inPacket.VoidDebitAmount;
                    t.VoidDebitCount = inPacket.VoidDebitCount;
                    t.WorkKey = inPacket.WorkKey;
                }
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            return t;
        }

        /// <summary>
        /// These are the terminal operation codes that each method sends.
        /// </summary>
        public enum Operation
        {
            Purchase = 1,
            Reversal=4,
            Refund=0x1D,
            Reconciliation=0x3B,
            CheckConnection=26
        }
        #endregion

        #region IPosCalls Members


        /// <summary>
        /// Sends a connection check (code 26). The return value is always the empty string. The
        /// outcome shows only in errorDescription, which stays empty when both steps succeed. The
        /// request argument is not read.
        /// </summary>
        public string TestConnection(CPOSRequest request, out string errorDescription)
        {

            string result = "";
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse t = null;
            // The operation code is set before the try, so only link calls are covered by finally.
            outPacket.OperationCode = (int)Operation.CheckConnection;
            try
            {

                int res = dcLink.InitResources();
                if (res != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", res, dcLink.ErrorDescription);
                }
                res = dcLink.Exchange(ref outPacket, ref inPacket, 180000);

                if (res != 0)
                {
                    errorDescription = string.Format("Exchange:{0}-{1}", res, dcLink.ErrorDescription);
                }
                else
                {
                    // The status and text are copied into a local response that is never returned.
                    t = new CPOSResponse();
                    t.Status = inPacket.Status;
                    t.TextResponse = inPacket.TextResponse;
                }
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }

            return result;
        }
        #endregion
    }
}
