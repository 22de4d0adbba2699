/*
 * Drives a payment terminal through the DualConnector DCLink, with one IPosCalls method per
 * terminal operation. Every method follows the same sequence: fill an outgoing packet from the
 * request plus an Operation code, call InitResources, call Exchange to send that packet and
 * receive the reply packet, then call FreeResources. A nonzero result from either call becomes
 * text in errorDescription, but only a nonzero Exchange result leaves the response null. On
 * success the reply packet is copied field by field into a CPOSResponse, and Purchase, Reversal
 * and Refund also cut a card type out of the receipt text. The class has no fields, so every call
 * opens and frees its own link.
 */
using System;
using TELVITO.IObjects;
using DualConnector;
namespace TELVITO
{
    public class UPSLECR : IPosCalls
    {
        /// <summary>
        /// Sends a purchase and returns the reply as a CPOSResponse, or null when Exchange fails.
        /// errorDescription ends up empty when both DCLink calls return 0, and otherwise holds the
        /// message of the last call that failed. Exceptions thrown by DCLink are not caught in this
        /// method; they reach the caller after the finally block has run.
        /// </summary>
        public CPOSResponse Purchase(CPOSRequest request, out string errorDescription)
        {
            // A fresh link and two fresh packets are made for each call: outPacket carries the
            // request, and inPacket is filled by Exchange. Nothing carries over between calls or
            // between methods.
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse response = null;
            try
            {

                // Starts empty so that a call where InitResources and Exchange both return 0
                // reports an empty string.
                errorDescription = "";
                // AMOUNT is passed through as the caller's string with no formatting, unlike
                // Reversal and Refund, which format a decimal.
                outPacket.Amount = request.AMOUNT;
                outPacket.CurrencyCode = request.CURRENCY;
                outPacket.OperationCode = (int)Operation.Purchase;
                outPacket.TerminalID = request.TERMINALID;
                // ADDITIONAL_DATA travels in the packet's TextResponse field. Purchase is the only
                // method that sends it.
                outPacket.TextResponse = request.ADDITIONAL_DATA;
                // A nonzero result is recorded below but does not stop the method, so Exchange is
                // still attempted. If Exchange then returns 0, the caller gets a filled response
                // together with this init message in errorDescription.
                int result = dcLink.InitResources();
               
                if (result != 0)
                {
                    errorDescription = string.Format("Initializing resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                // Exchange sends outPacket and fills inPacket through the ref parameters, with
                // 180000 passed as the timeout argument. Every method passes the same value.
                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);

                if (result != 0)
                {
                    // Overwrites any init message, so when both calls fail only the Exchange
                    // failure is reported.
                    errorDescription = string.Format("Exchange Error:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                  // The response is built only when Exchange returns 0. Any other code leaves
                  // response null.
                  response = new CPOSResponse();
                  // Holds the Exchange result, which is always "0" here because this branch runs
                  // only when Exchange succeeds.
                  response.InitResourceCode = result.ToString();
                    // Fields are copied one at a time in the order the response class declares
                    // them. A property added to both CPOSResponse and the packet stays unset until
                    // a line is added to each method's copy block.
                    response.AccountType = inPacket.AccountType;
                    response.Acquirer = inPacket.Acquirer;
                    response.AdditionalAmount = inPacket.AdditionalAmount;
                    response.AdditionalData = inPacket.AdditionalData;
                    response.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    response.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    response.AdminPAN = inPacket.AdminPAN;
                    response.AdminPinBlock = inPacket.AdminPinBlock;
                    response.AdminTrack2 = inPacket.AdminTrack2;
                    response.Amount = inPacket.Amount;
                    response.AuthorizationCode = inPacket.AuthorizationCode;
                    response.CardEntryMode = inPacket.CardEntryMode;
                    response.CardExpiryDate = inPacket.CardExpiryDate;
                    response.CardWaitTimeout = inPacket.CardWaitTimeout;
                    response.CashierRequest = inPacket.CashierRequest;
                    response.CashierResponse = inPacket.CashierResponse;
                    response.CommandMode = inPacket.CommandMode;
                    response.CommandMode2 = inPacket.CommandMode2;
                    response.CommandResult = inPacket.CommandResult;
                    response.CommodityCode = inPacket.CommodityCode;
                    response.CreditAmount = inPacket.CreditAmount;
                    response.CreditCount = inPacket.CreditCount;
                    response.CurrencyCode = inPacket.CurrencyCode;
                    response.DateTimeHost = inPacket.DateTimeHost;
                    response.DebitAmount = inPacket.DebitAmount;
                    response.DebitCount = inPacket.DebitCount;
                    response.DeviceSerNumber = inPacket.DeviceSerNumber;
                    response.FileData = inPacket.FileData;
                    response.HostTrxID = inPacket.HostTrxID;
                   // MAC is read as an object and stored with ToString only when present. A
                   // missing MAC leaves response.MAC null rather than failing.
                   object macData=inPacket.MAC;
                   if (macData != null)
                   {
                       response.MAC = macData.ToString();
                   }
                    try
                    {
                        object index = null;
                        // index stays null when the receipt is null or empty, and that sends
                        // control to the "No Card Type" branch below.
                        if (inPacket.ReceiptData != null && inPacket.ReceiptData.Length > 0)
                        {
                            // IndexOf gives the start position of the marker, or -1 when the
                            // receipt lacks it. Either value is also stored as IndexValue.
                            index = inPacket.ReceiptData.IndexOf("0xDE^^");
                            response.IndexValue = index.ToString();
                        }
                        // A non-null index reaches this test only when the receipt had text.
                        // Inside, a position of -1 still leads to "No Card Type".
                        if (index != null && index.ToString() != "")
                        {
                            response.IndexValue = index.ToString();
                            int posIndex = Convert.ToInt32(index.ToString());
                            if (posIndex == -1)
                            {
                                response.CardType = "No Card Type";
                            }
                            else
                            {
                                // The marker "0xDE^^" is six characters long, so posIndex + 6 is
                                // the first character after it. Everything from there to the end
                                // of the receipt is taken, and every "~" is removed. Example:
                                // receipt "X~0xDE^^AB~C" gives posIndex 2, then Substring(8) =
                                // "AB~C", so the card type is "ABC".
                                string cardType = inPacket.ReceiptData.Substring(posIndex + 6).Replace("~", "");
                                response.CardType = cardType;
                            }

                        }
                        else
                        {
                            response.CardType = "No Card Type";
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in card-type parsing is absorbed here. CardType keeps
                        // whatever value it had (null if it was not yet set), CardTypeError is
                        // set, and the copy of the remaining fields goes on.
                        response.CardTypeError = "Cannot read card type data";
                    }
                    // Copying resumes after the card-type block, so a parsing failure never skips
                    // these fields.
                    response.MerchantID = inPacket.MerchantID;
                    response.OperationCode = inPacket.OperationCode;
                    response.OrigOperation = inPacket.OrigOperation;
                    response.PAN = inPacket.PAN;
                    response.PaymentDetails = inPacket.PaymentDetails;
                    response.PinBlock = inPacket.PinBlock;
                    response.PINCodingMode = inPacket.PINCodingMode;
                    response.PinKey = inPacket.PinKey;
                    response.ProcessingFlag = inPacket.ProcessingFlag;
                    response.ProviderCode = inPacket.ProviderCode;
                    // ReceiptData is copied unchanged, including the marker and the card-type text
                    // after it.
                    response.ReceiptData = inPacket.ReceiptData;
                    response.RecipientAddress = inPacket.RecipientAddress;
                    response.ReferenceNumber = inPacket.ReferenceNumber;
                    response.ResponseCodeHost = inPacket.ResponseCodeHost;
                    response.Status = inPacket.Status;
                    response.TerminalDateTime = inPacket.TerminalDateTime;
                    response.TerminalID = inPacket.TerminalID;
                    response.TerminalTrxID = inPacket.TerminalTrxID;
                    response.TextResponse = inPacket.TextResponse;
                    response.TRACK2 = inPacket.TRACK2;
                    response.TrxID = inPacket.TrxID;
                    response.VoidCreditAmount = inPacket.VoidCreditAmount;
                    response.VoidCreditCount = inPacket.VoidCreditCount;
                    response.VoidDebitAmount = inPacket.VoidDebitAmount;
                    response.VoidDebitCount = inPacket.VoidDebitCount;
                    response.WorkKey = inPacket.WorkKey;
                }
                // On the normal path FreeResources runs here and then again in the finally block.
                // If InitResources or Exchange throws, only the finally call runs.
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            // null unless Exchange returned 0.
            return response;
        }

        /// <summary>
        /// Sends a reversal of request.cancellationAmount together with request.AUTHORISATIONCODE.
        /// The result follows the same rules as Purchase: a filled response only when Exchange
        /// returns 0, null otherwise, with errorDescription holding the last failure message.
        /// </summary>
        public CPOSResponse Reversal(CPOSRequest request, out string errorDescription)
        {
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse response = null;
            try
            {
                // The decimal is formatted with ToString under the current culture and keeps its
                // scale. For example, 1500m sends "1500" and 12.50m sends "12.50", or "12,50"
                // under a culture that uses a decimal comma.
                outPacket.Amount = request.cancellationAmount.ToString();
                outPacket.CurrencyCode = request.CURRENCY;
                // Entry mode 2 is fixed for both reversals and refunds. Purchase leaves the
                // packet's own value in place.
                outPacket.CardEntryMode = 2;
                outPacket.AuthorizationCode = request.AUTHORISATIONCODE;
                outPacket.OperationCode = (int)Operation.Reversal;
                outPacket.TerminalID = request.TERMINALID;
                // As in Purchase, an init failure is only recorded, and Exchange still runs
                // afterwards.
                int result = dcLink.InitResources();
                
                if (result != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                // Blocks on the terminal with the same 180000 timeout argument as Purchase.
                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);
               
                if (result != 0)
                {
                    // Replaces any init message. The response stays null, so the caller sees only
                    // this text.
                    errorDescription = string.Format("Exchange:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                    // Reached only when Exchange returned 0. The copy below matches Purchase field
                    // for field, apart from the card-type step.
                    response = new CPOSResponse();
                    response.AccountType = inPacket.AccountType;
                    response.Acquirer = inPacket.Acquirer;
                    response.AdditionalAmount = inPacket.AdditionalAmount;
                    response.AdditionalData = inPacket.AdditionalData;
                    response.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    response.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    response.AdminPAN = inPacket.AdminPAN;
                    response.AdminPinBlock = inPacket.AdminPinBlock;
                    response.AdminTrack2 = inPacket.AdminTrack2;
                    response.Amount = inPacket.Amount;
                    response.AuthorizationCode = inPacket.AuthorizationCode;
                    response.CardEntryMode = inPacket.CardEntryMode;
                    response.CardExpiryDate = inPacket.CardExpiryDate;
                    response.CardWaitTimeout = inPacket.CardWaitTimeout;
                    response.CashierRequest = inPacket.CashierRequest;
                    response.CashierResponse = inPacket.CashierResponse;
                    response.CommandMode = inPacket.CommandMode;
                    response.CommandMode2 = inPacket.CommandMode2;
                    response.CommandResult = inPacket.CommandResult;
                    response.CommodityCode = inPacket.CommodityCode;
                    response.CreditAmount = inPacket.CreditAmount;
                    response.CreditCount = inPacket.CreditCount;
                    response.CurrencyCode = inPacket.CurrencyCode;
                    response.DateTimeHost = inPacket.DateTimeHost;
                    response.DebitAmount = inPacket.DebitAmount;
                    response.DebitCount = inPacket.DebitCount;
                    response.DeviceSerNumber = inPacket.DeviceSerNumber;
                    response.FileData = inPacket.FileData;
                    response.HostTrxID = inPacket.HostTrxID;
                    object macData = inPacket.MAC;
                    if (macData != null)
                    {
                        response.MAC = macData.ToString();
                    }
                    try
                    {
                        // Unlike Purchase, ReceiptData is not checked before the search. A null
                        // receipt makes IndexOf throw, and the catch below turns that into
                        // CardTypeError with CardType null. An empty receipt gives -1 and "No Card
                        // Type". IndexValue is never set by this method.
                        object index = inPacket.ReceiptData.IndexOf("0xDE^^");
                        // The conditions short-circuit from left to right, so Convert.ToInt32 runs
                        // only on a non-null index. A position of -1 falls through to the else
                        // branch.
                        if (index != null && index.ToString() != "" && Convert.ToInt32(index.ToString()) != -1)
                        {
                            int posIndex = Convert.ToInt32(index.ToString());
                            // Same extraction as Purchase: the text after the six-character
                            // marker, with every "~" removed.
                            string cardType = inPacket.ReceiptData.Substring(posIndex + 6).Replace("~", "");
                            response.CardType = cardType;
                        }
                        else
                        {
                            response.CardType = "No Card Type";
                        }
                    }
                    catch (Exception)
                    {
                        // Reached for a null receipt as well as for any parse error. The remaining
                        // fields are still copied after it.
                        response.CardTypeError = "Cannot read card type data";
                    }
                    // The copy continues here whether or not the card-type step threw.
                    response.MerchantID = inPacket.MerchantID;
                    response.OperationCode = inPacket.OperationCode;
                    response.OrigOperation = inPacket.OrigOperation;
                    response.PAN = inPacket.PAN;
                    response.PaymentDetails = inPacket.PaymentDetails;
                    response.PinBlock = inPacket.PinBlock;
                    response.PINCodingMode = inPacket.PINCodingMode;
                    response.PinKey = inPacket.PinKey;
                    response.ProcessingFlag = inPacket.ProcessingFlag;
                    response.ProviderCode = inPacket.ProviderCode;
                    response.ReceiptData = inPacket.ReceiptData;
                    response.RecipientAddress = inPacket.RecipientAddress;
                    response.ReferenceNumber = inPacket.ReferenceNumber;
                    response.ResponseCodeHost = inPacket.ResponseCodeHost;
                    response.Status = inPacket.Status;
                    response.TerminalDateTime = inPacket.TerminalDateTime;
                    response.TerminalID = inPacket.TerminalID;
                    response.TerminalTrxID = inPacket.TerminalTrxID;
                    response.TextResponse = inPacket.TextResponse;
                    response.TRACK2 = inPacket.TRACK2;
                    response.TrxID = inPacket.TrxID;
                    response.VoidCreditAmount = inPacket.VoidCreditAmount;
                    response.VoidCreditCount = inPacket.VoidCreditCount;
                    response.VoidDebitAmount = inPacket.VoidDebitAmount;
                    response.VoidDebitCount = inPacket.VoidDebitCount;
                    response.WorkKey = inPacket.WorkKey;
                }
                // FreeResources runs here on the normal path and again in finally, as in Purchase.
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            return response;
        }
        #region IPosCalls Members

        /// <summary>
        /// Sends a refund of request.refundAmount with the request's terminal ID and currency. No
        /// authorisation code or additional data goes out. Error handling, card-type extraction and
        /// the null result on a failed Exchange match Reversal.
        /// </summary>
        public CPOSResponse Refund(CPOSRequest request, out string errorDescription)
        {
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse response = null;
            try
            {

                // Formatted like Reversal's amount, using the decimal's current-culture ToString.
                // For example, 250m sends "250" and 7.5m sends "7.5".
                outPacket.Amount = request.refundAmount.ToString();
                outPacket.OperationCode = (int)Operation.Refund;
                outPacket.TerminalID = request.TERMINALID;
                outPacket.CurrencyCode = request.CURRENCY;
                // Same fixed entry mode as Reversal.
                outPacket.CardEntryMode = 2;
                // A nonzero init result is recorded, and Exchange is still attempted.
                int result = dcLink.InitResources();
                
                if (result != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                // Uses the same 180000 timeout argument as every other operation.
                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);
                
                if (result != 0)
                {
                    // Overwrites any init message. response stays null.
                    errorDescription = string.Format("Exchange:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                    // Built only on a zero Exchange result. The field order matches the other
                    // methods.
                    response = new CPOSResponse();
                    response.AccountType = inPacket.AccountType;
                    response.Acquirer = inPacket.Acquirer;
                    response.AdditionalAmount = inPacket.AdditionalAmount;
                    response.AdditionalData = inPacket.AdditionalData;
                    response.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    response.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    response.AdminPAN = inPacket.AdminPAN;
                    response.AdminPinBlock = inPacket.AdminPinBlock;
                    response.AdminTrack2 = inPacket.AdminTrack2;
                    response.Amount = inPacket.Amount;
                    response.AuthorizationCode = inPacket.AuthorizationCode;
                    response.CardEntryMode = inPacket.CardEntryMode;
                    response.CardExpiryDate = inPacket.CardExpiryDate;
                    response.CardWaitTimeout = inPacket.CardWaitTimeout;
                    response.CashierRequest = inPacket.CashierRequest;
                    response.CashierResponse = inPacket.CashierResponse;
                    response.CommandMode = inPacket.CommandMode;
                    response.CommandMode2 = inPacket.CommandMode2;
                    response.CommandResult = inPacket.CommandResult;
                    response.CommodityCode = inPacket.CommodityCode;
                    response.CreditAmount = inPacket.CreditAmount;
                    response.CreditCount = inPacket.CreditCount;
                    response.CurrencyCode = inPacket.CurrencyCode;
                    response.DateTimeHost = inPacket.DateTimeHost;
                    response.DebitAmount = inPacket.DebitAmount;
                    response.DebitCount = inPacket.DebitCount;
                    response.DeviceSerNumber = inPacket.DeviceSerNumber;
                    response.FileData = inPacket.FileData;
                    response.HostTrxID = inPacket.HostTrxID;
                    object macData = inPacket.MAC;
                    if (macData != null)
                    {
                        response.MAC = macData.ToString();
                    }
                    try
                    {
                        // A null ReceiptData throws here and ends as CardTypeError with CardType
                        // null. An empty one gives "No Card Type".
                        object index = inPacket.ReceiptData.IndexOf("0xDE^^");
                        if (index != null && index.ToString() != "" && Convert.ToInt32(index.ToString()) != -1)
                        {
                            int posIndex = Convert.ToInt32(index.ToString());
                            string cardType = inPacket.ReceiptData.Substring(posIndex + 6).Replace("~", "");
                            response.CardType = cardType;
                        }
                        else
                        {
                            response.CardType = "No Card Type";
                        }
                    }
                    catch (Exception)
                    {
                        // The parsing failure is absorbed, and the copy of the remaining fields
                        // continues.
                        response.CardTypeError = "Cannot read card type data";
                    }
                    response.MerchantID = inPacket.MerchantID;
                    response.OperationCode = inPacket.OperationCode;
                    response.OrigOperation = inPacket.OrigOperation;
                    response.PAN = inPacket.PAN;
                    response.PaymentDetails = inPacket.PaymentDetails;
                    response.PinBlock = inPacket.PinBlock;
                    response.PINCodingMode = inPacket.PINCodingMode;
                    response.PinKey = inPacket.PinKey;
                    response.ProcessingFlag = inPacket.ProcessingFlag;
                    response.ProviderCode = inPacket.ProviderCode;
                    response.ReceiptData = inPacket.ReceiptData;
                    response.RecipientAddress = inPacket.RecipientAddress;
                    response.ReferenceNumber = inPacket.ReferenceNumber;
                    response.ResponseCodeHost = inPacket.ResponseCodeHost;
                    response.Status = inPacket.Status;
                    response.TerminalDateTime = inPacket.TerminalDateTime;
                    response.TerminalID = inPacket.TerminalID;
                    response.TerminalTrxID = inPacket.TerminalTrxID;
                    response.TextResponse = inPacket.TextResponse;
                    response.TRACK2 = inPacket.TRACK2;
                    response.TrxID = inPacket.TrxID;
                    response.VoidCreditAmount = inPacket.VoidCreditAmount;
                    response.VoidCreditCount = inPacket.VoidCreditCount;
                    response.VoidDebitAmount = inPacket.VoidDebitAmount;
                    response.VoidDebitCount = inPacket.VoidDebitCount;
                    response.WorkKey = inPacket.WorkKey;
                }
                // The finally block calls FreeResources once more after this call.
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            return response;
        }

        /// <summary>
        /// Requests a reconciliation for terminalID. Only the operation code and the terminal ID
        /// are sent, so no amount or currency goes out. On success the reply is copied as in the
        /// other methods, but MAC, CardType, CardTypeError, IndexValue and InitResourceCode are
        /// left null.
        /// </summary>
        public CPOSResponse Reconciliation(string terminalID, out string errorDescription)
        {
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse response = null;
            try
            {
                // Takes the terminal ID as a plain string rather than from a CPOSRequest.
                outPacket.OperationCode = (int)Operation.Reconciliation;
                outPacket.TerminalID = terminalID;
                // As in the other methods, an init failure is recorded and Exchange still runs.
                int result = dcLink.InitResources();
               
                if (result != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", result, dcLink.ErrorDescription);
                }

                // Uses the same 180000 timeout argument as the other operations.
                result = dcLink.Exchange(ref outPacket, ref inPacket, 180000);
               
                if (result != 0)
                {
                    errorDescription = string.Format("Exchange:{0}-{1}", result, dcLink.ErrorDescription);
                }
                else
                {
                    // This copy skips the MAC step and the card-type step that the other three
                    // operations perform.
                    response = new CPOSResponse();
                    response.AccountType = inPacket.AccountType;
                    response.Acquirer = inPacket.Acquirer;
                    response.AdditionalAmount = inPacket.AdditionalAmount;
                    response.AdditionalData = inPacket.AdditionalData;
                    response.AdminCardEntryMode = inPacket.AdminCardEntryMode;
                    response.AdminCardExpiryDate = inPacket.AdminCardExpiryDate;
                    response.AdminPAN = inPacket.AdminPAN;
                    response.AdminPinBlock = inPacket.AdminPinBlock;
                    response.AdminTrack2 = inPacket.AdminTrack2;
                    response.Amount = inPacket.Amount;
                    response.AuthorizationCode = inPacket.AuthorizationCode;
                    response.CardEntryMode = inPacket.CardEntryMode;
                    response.CardExpiryDate = inPacket.CardExpiryDate;
                    response.CardWaitTimeout = inPacket.CardWaitTimeout;
                    response.CashierRequest = inPacket.CashierRequest;
                    response.CashierResponse = inPacket.CashierResponse;
                    response.CommandMode = inPacket.CommandMode;
                    response.CommandMode2 = inPacket.CommandMode2;
                    response.CommandResult = inPacket.CommandResult;
                    response.CommodityCode = inPacket.CommodityCode;
                    response.CreditAmount = inPacket.CreditAmount;
                    response.CreditCount = inPacket.CreditCount;
                    response.CurrencyCode = inPacket.CurrencyCode;
                    response.DateTimeHost = inPacket.DateTimeHost;
                    response.DebitAmount = inPacket.DebitAmount;
                    response.DebitCount = inPacket.DebitCount;
                    response.DeviceSerNumber = inPacket.DeviceSerNumber;
                    response.FileData = inPacket.FileData;
                    response.HostTrxID = inPacket.HostTrxID;
                    response.MerchantID = inPacket.MerchantID;
                    response.OperationCode = inPacket.OperationCode;
                    response.OrigOperation = inPacket.OrigOperation;
                    response.PAN = inPacket.PAN;
                    response.PaymentDetails = inPacket.PaymentDetails;
                    response.PinBlock = inPacket.PinBlock;
                    response.PINCodingMode = inPacket.PINCodingMode;
                    response.PinKey = inPacket.PinKey;
                    response.ProcessingFlag = inPacket.ProcessingFlag;
                    response.ProviderCode = inPacket.ProviderCode;
                    response.ReceiptData = inPacket.ReceiptData;
                    response.RecipientAddress = inPacket.RecipientAddress;
                    response.ReferenceNumber = inPacket.ReferenceNumber;
                    response.ResponseCodeHost = inPacket.ResponseCodeHost;
                    response.Status = inPacket.Status;
                    response.TerminalDateTime = inPacket.TerminalDateTime;
                    response.TerminalID = inPacket.TerminalID;
                    response.TerminalTrxID = inPacket.TerminalTrxID;
                    response.TextResponse = inPacket.TextResponse;
                    response.TRACK2 = inPacket.TRACK2;
                    response.TrxID = inPacket.TrxID;
                    response.VoidCreditAmount = inPacket.VoidCreditAmount;
                    response.VoidCreditCount = inPacket.VoidCreditCount;
                    response.VoidDebitAmount = inPacket.VoidDebitAmount;
                    response.VoidDebitCount = inPacket.VoidDebitCount;
                    response.WorkKey = inPacket.WorkKey;
                }
                // FreeResources is called here and again in finally.
                dcLink.FreeResources();
            }
            finally
            {
                dcLink.FreeResources();
            }
            // null unless Exchange returned 0.
            return response;
        }

        /// <summary>
        /// These are the terminal operation codes that each method sends.
        /// </summary>
        public enum Operation
        {
            /// <summary>
            /// Each member is cast to int and written to outPacket.OperationCode by the method of
            /// the same name, with CheckConnection used by TestConnection. Changing a value changes
            /// the code that method sends.
            /// </summary>
            Purchase = 1,
            Reversal=4,
            Refund=0x1D,
            Reconciliation=0x3B,
            CheckConnection=26
        }
        #endregion

        #region IPosCalls Members


        /// <summary>
        /// Sends a bare connection-check operation through the same InitResources, Exchange and
        /// FreeResources sequence as the other methods. errorDescription is empty when both calls
        /// return 0; otherwise it holds the message of the last call that failed.
        /// </summary>
        public string TestConnection(CPOSRequest request, out string errorDescription)
        {

            string result = "";
            errorDescription = "";
            DCLink dcLink = new DCLink();
            ISAPacket outPacket = new SAPacket();
            ISAPacket inPacket = new SAPacket();
            TELVITO.IObjects.CPOSResponse response = null;
            // OperationCode is the only field set on the outgoing packet, and it is set before the
            // try block.
            outPacket.OperationCode = (int)Operation.CheckConnection;
            try
            {

                // A nonzero init result is recorded, and Exchange is still tried.
                int res = dcLink.InitResources();
                if (res != 0)
                {
                    errorDescription = string.Format("Init resource:{0}-{1}", res, dcLink.ErrorDescription);
                }
                // Blocks with the same 180000 timeout argument as the other operations.
                res = dcLink.Exchange(ref outPacket, ref inPacket, 180000);

                if (res != 0)
                {
                    // Replaces an init message when both calls fail.
                    errorDescription = string.Format("Exchange:{0}-{1}", res, dcLink.ErrorDescription);
                }
                else
                {
                    response = new CPOSResponse();
                    response.Status = inPacket.Status;
                    response.TextResponse = inPacket.TextResponse;
                }
                // FreeResources runs here and again in finally, as in the other methods.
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
