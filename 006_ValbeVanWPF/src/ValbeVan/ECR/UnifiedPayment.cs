/*
 * Runs a payment on a Verifone or Bitel terminal, chosen by the Provider value held in the base
 * class. Each path builds its SDK request with currency code "566", calls the SDK synchronously,
 * and maps the response code to approved, cancelled or not approved. It reports the outcome
 * through the base class. A null response throws instead.
 */
using ValbeVan.Common;
using System.Threading.Tasks;
using System;
using System.Globalization;

namespace ValbeVan.ECR
{
    public class UnifiedPayment : PaymentProviderBase
    {
        private readonly string _ecrDescription;

        /// <summary>
        /// Set only when a Bitel payment is approved, so it keeps the last approved response across
        /// later declined calls.
        /// </summary>
        public ECR_POSLINK.POS_Response BitelResponse { get; private set; }

        public UnifiedPayment(POSTerminalProviders provider, string serialPort, string ecrDescription, int outletId)
            : base(provider, serialPort, "Unified Payment", outletId)
        {
            _ecrDescription = ecrDescription;
        }
        /// <summary>
        /// No await runs here, so the SDK call blocks the caller until the terminal answers.
        /// </summary>
        protected override async Task HandlePaymentAsync(decimal amount, string reference)
        {
            switch (Provider)
            {
                case POSTerminalProviders.Verifone:
                    SendVerifone(amount, reference);
                    break;
                case POSTerminalProviders.Bitel:
                    SendBitel(amount, reference);
                    break;
                default:
                    throw new InvalidOperationException("Unrecognized payment method");
            }
        }
        /// <summary>
        /// AUDIT_NUMBER comes from Utils.GetDateCode. The caller's reference is sent as TRAN_NUMBER
        /// over the base class's serial port at 115200 baud.
        /// </summary>
        private void SendBitel(decimal amount, string reference)
        {
            var posRequest = new ECR_POSLINK.POS_REQUEST
            {
                AMOUNT = (double)amount, ECR_ID = _ecrDescription, AUDIT_NUMBER = Utils.GetDateCode(), CURRENCY = "566",
                COMPORT = SerialPort, BAUDRATE = 115200, TRAN_NUMBER = reference
            };
            var errorMessage = string.Empty;
            var respPOS = new ECR_POSLINK.POS_MANAGER().Payment(posRequest);

            if (respPOS != null)
            {
                // "0000" is approved and "0099" is cancelled. Any other code is not approved.
                if (respPOS.RESPONSE_CODE.Equals("0000"))
                {
                    ProcessSuccessResponse("Transaction Approved", amount, reference, string.Empty);
                    BitelResponse = respPOS;
                }
                else if (respPOS.RESPONSE_CODE.Equals("0099"))
                {
                    ProcessFailedResponse("Transaction Cancelled", reference);
                }
                else
                {
                    ProcessFailedResponse("Transaction Not Approved", reference);
                }
            }
            else
            {
                throw new InvalidOperationException(errorMessage);
            }
        }

        private void SendVerifone(decimal amount, string reference)
        {
            var objSendCls = new TELVITO.UPSLECR();
            // The amount is sent in minor units as a plain digit string. For example, 25.50
            // becomes 2550.00, formats as "2,550" with N0, and is sent as "2550".
            var objSendECR = new TELVITO.IObjects.CPOSRequest()
            {
                AMOUNT = ((amount * 100m)).ToString("N0", CultureInfo.InvariantCulture).Replace(",", string.Empty),
                CURRENCY = "566", TERMINALID = "VCNMULTI", ADDITIONAL_DATA = reference
            };
            string errorMessage;
            var respPOS = objSendCls.Purchase(objSendECR, out errorMessage);

            if (respPOS != null)
            {
                // "00" is approved and "ER3" is cancelled. Any other host code is not approved.
                if (respPOS.ResponseCodeHost.Equals("00"))
                {
                    ProcessSuccessResponse("Transaction Approved", amount, reference, string.Empty);
                }
                else if (respPOS.ResponseCodeHost.Equals("ER3"))
                {
                    ProcessFailedResponse("Transaction Cancelled", reference);
                }
                else
                {
                    ProcessFailedResponse("Transaction Not Approved", reference);
                }
            }
            else
            {
                // The message is the error text that Purchase returned through its out parameter.
                throw new InvalidOperationException(errorMessage);
            }
        }
    }
}
