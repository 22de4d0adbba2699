/*
 * Drives a payment terminal over a serial port through seven COM-callable operations. Each
 * operation sends a framed text request and gets back a pipe-separated reply. Every operation
 * except Ping first runs Ping and returns that result unless its code is 0000. It then validates
 * the request, builds a length-prefixed frame and calls SendDataToPort, which writes the frame and
 * arms a timeout timer. Replies arrive on the port's DataReceived thread in recievemsg and are
 * parsed by ResponseMsg into transactionResponse or pingResponse, which the calling thread polls.
 * The port and the current operation type are static, so every instance shares them.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Threading;
using ECR_POSLINK.Properties;
using System.Timers;
using System.Runtime.InteropServices;

namespace ECR_POSLINK
{
    #region Interface
    /// <summary>
    ///  Interface for exposing ECR to external Application
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("956344C3-0765-46A0-9EC9-CDAEE2A83B26")]
    public interface IECR
    {
        #region Methods
        /// <summary>
        /// Sends operation type 1 with audit number, ECR id, request time, amount, currency and
        /// text message, and returns the parsed reply or an error result.
        /// </summary>
        POS_Response Payment(POS_REQUEST tranRequest);
        /// <summary>
        /// Sends operation type 2 with ECR id, request time, amount, currency and the number of the
        /// transaction to reverse.
        /// </summary>
        POS_Response Reversal(POS_REQUEST tranRequest);
        /// <summary>
        /// Sends operation type 3 with ECR id, request time and a transaction number; the reply
        /// carries the earlier transaction's details.
        /// </summary>
        POS_Response Print_Duplicate_Reciept(POS_REQUEST tranRequest);
        /// <summary>
        /// Sends operation type 4, with the same request fields as a payment; its reply has one
        /// more RRN segment than a payment reply.
        /// </summary>
        POS_Response Pre_Authorisation(POS_REQUEST tranRequest);
        /// <summary>
        /// Sends operation type 5 with amount, currency, RRN and approval code, and returns the
        /// parsed reply.
        /// </summary>
        POS_Response Sales_Completion(POS_REQUEST tranRequest);

        /// <summary>
        /// Performs a transaction Refund.
        /// </summary>
        /// <param name="tranRequest">POS_Request Object to use to perform a Refund.</param>
        /// <returns>POS_Response Data Object</returns>
        POS_Response Refund(POS_REQUEST tranRequest);

        /// <summary>
        /// Sends the fixed type 7 message and returns code 0000 if any reply arrives within 2
        /// seconds, otherwise code 99.
        /// </summary>
        POS_Response Ping(POS_REQUEST tranRequest);

        #endregion
    }

    #endregion

    #region Class

    /// <summary>
    /// Implements IECR for COM clients. Each public call blocks its caller until a handler thread
    /// or a timer writes a response code into a response field. The fields data, alldata, optype
    /// and the two responses belong to the instance and are rewritten by every call.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("956344C3-0765-46A0-9EC9-CDAEE2A83B26")]
    [System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IECR))]
    [System.Runtime.InteropServices.IDispatchImpl(IDispatchImplType.CompatibleImpl)]
    public sealed class POS_MANAGER : IECR
    {
        /// <summary>
        /// Both responses start empty. requestdate is fixed here, once, as 14 digits of year,
        /// month, day, hour, minute and second, so every request sent by this instance carries the
        /// construction time rather than the time of sending.
        /// </summary>
        public POS_MANAGER()
        {
            transactionResponse = new POS_Response();
            pingResponse = new POS_Response();
            requestdate = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
        }


        #region PRIVATE FIELDS
        /// <summary>
        /// Serial port instance.
        /// </summary>
        static SerialPort comPort;
        /// <summary>
        /// Last full frame written: the four-digit length prefix followed by data.
        /// </summary>
        private string alldata = "";
        /// <summary>
        /// Last frame body, from the operation's type digit up to and including the terminator
        /// character.
        /// </summary>
        private string data = "";
        /// <summary>
        /// Body of the last terminal reply read in recievemsg, without its four-byte header.
        /// </summary>
        private string returndata;
        /// <summary>
        /// Result of operations 1 to 6. SendDataToPort and ResponseMsg replace it. The error
        /// handler, the timeout timer and the send failure paths write into it in place, and those
        /// writes are what end an operation's wait loop.
        /// </summary>
        private POS_Response transactionResponse;
        /// <summary>
        /// Result of Ping. It is replaced before each ping and then given a code by ResponseMsg, by
        /// the 2-second ping timer, or by a failure path in PING_TERMINAL.
        /// </summary>
        private POS_Response pingResponse;
        /// <summary>
        /// Control character with code 28, appended to the end of every request body; it counts
        /// toward the four-digit length prefix.
        /// </summary>
        char del = Convert.ToChar((28));
        /// <summary>
        /// Text of the closing log banner. Ping overwrites it, so each operation sets its own value
        /// again after its ping.
        /// </summary>
        private string optype = "";
        string requestdate = "";
        private SerialErrorReceivedEventHandler serialPortEventHandler;
        /// <summary>
        /// Static operation selector, 1 to 7, read on the handler thread by recievemsg and
        /// ResponseMsg. It must be set before the frame is written so the reply is handled with the
        /// matching layout.
        /// </summary>
        private static int paymentType;
        #endregion
        /// <summary>
        /// One-shot timeout timer for operations 1 to 6, created anew by each SendDataToPort and
        /// disposed by endtimer when the operation returns.
        /// </summary>
        private System.Timers.Timer apptimer;
        /// <summary>
        /// One-shot 2-second timer created for each ping by PING_TERMINAL.
        /// </summary>
        private System.Timers.Timer apptimer_ping;
        #region  Com FUNCTIONS


        #region EXPOSED FUNCTIONS

        /// <summary>
        /// Operation 1. If validation fails, the validator's code and message are returned without
        /// writing the port. Otherwise the call blocks until the reply, a line error or the timeout
        /// gives transactionResponse a RESPONSE_CODE.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Payment(POS_REQUEST tranRequest)
        {
            // The ping's code is checked, not its status. A timeout or an open failure gives 99,
            // and then pingResponse itself is returned to the caller.
            if (!Ping(tranRequest).RESPONSE_CODE.Equals("0000"))
            {
                return pingResponse;
            }
            // Closes the static port left from the ping before SendDataToPort builds a new one for
            // this operation.
            comPort.Close();
            // Set only after the ping, because Ping leaves paymentType at 7 and recievemsg would
            // otherwise handle this reply as a ping acknowledgement.
            paymentType = 1;
            optype = "End Payment Logging";
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                   "Start Payment Logging" +
                   "----------------------------------------------------------------------------------");
            string length = "";
            string msg;
            string respCode = "";
            // Validation runs after the ping, so a rejected request has still caused one ping
            // exchange with the terminal.
            bool valid = CRequest_Validator.Validate(tranRequest, out respCode, out msg);
            if (valid == false)
            {
                transactionResponse = new POS_Response();
                transactionResponse.RESPONSE_CODE = respCode;
                transactionResponse.RESPONSE_DESCRPTION = msg;
                Misc.LogInfo("Resp Code: " + transactionResponse.RESPONSE_CODE +
                     " Description" + transactionResponse.RESPONSE_DESCRPTION);
            }
            else
            {

                // After the type digit, each field is a two-digit length followed by its value,
                // and fields are joined by '|'. For example, AUDIT_NUMBER "123456" becomes
                // "06123456", and an AMOUNT of 25 becomes "12000000002500" (25 × 100 = 2500,
                // padded to 12 digits). PadLeft never truncates, so a value longer than 12 digits
                // is sent whole behind the fixed "12".
                data = "1" + "|" +
                         tranRequest.AUDIT_NUMBER.Length.ToString("00") + tranRequest.AUDIT_NUMBER + "|" +
                         tranRequest.ECR_ID.Length.ToString("00") + tranRequest.ECR_ID + "|" +
                         "14" + requestdate + "|" +
                         "12" + (tranRequest.AMOUNT * 100).ToString().PadLeft(12, '0') + "|" +
                         tranRequest.CURRENCY.Length.ToString("00") + tranRequest.CURRENCY + "|" +
                         tranRequest.TEXTMSG.Length.ToString("00") + tranRequest.TEXTMSG + del;

                // The prefix is the body's character count padded to four digits, so a
                // 57-character body gives "0057". The frame is written as UTF-8, so this count
                // equals the byte count only while the body is ASCII.
                length = data.Length.ToString().PadLeft(4, '0');
                alldata = length + data;
                // When opening or writing fails, SendDataToPort has already set code 99 by the
                // time it returns, so the loop below ends at once.
                SendDataToPort(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT, tranRequest.TIMEOUT_SECONDS);
                while (true)
                {

                    // SendDataToPort replaces transactionResponse before sending, so a
                    // RESPONSE_CODE from an earlier call on this instance does not end the loop.
                    if (transactionResponse != null && !string.IsNullOrEmpty(transactionResponse.RESPONSE_CODE))
                    {
                        break;
                    }
                    // The poll has no sleep and no deadline of its own. A silent terminal is ended
                    // only by the timer armed in SendDataToPort.
                    Console.Write(string.Empty);
                }
            }
            // Writes every field of the result to the log, including holder name, phone and masked
            // PAN.
            displayObjectInformation(transactionResponse);
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                   optype +
                   "----------------------------------------------------------------------------------" +
                   "\n\n");
            // Stops and disposes the timeout timer so that, if it has not yet fired, it cannot
            // later write 99 into the object being returned.
            endtimer(apptimer);
            return transactionResponse;

        }


        /// <summary>
        /// Operation 2, with the same flow as Payment. Its body carries no audit number or text
        /// message.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Reversal(POS_REQUEST tranRequest)
        {
            // A failed ping ends the reversal here, with nothing beyond the ping sent.
            if (!Ping(tranRequest).RESPONSE_CODE.Equals("0000"))
            {
                return pingResponse;
            }

            // Closes the ping's port; a new one is built for the reversal frame.
            comPort.Close();

            // Must follow the ping so the reply is parsed with the reversal layout in ResponseMsg.
            paymentType = 2;
            optype = "End Reversal Logging";

            Misc.LogInfo("\n-----------------------------------------------------------------" +
                  "Start Reversal Logging" +
                  "----------------------------------------------------------------------------------");
            string length = "";
            string msg;
            string respCode = "";
            // A rejected request skips the port, and the validator's code becomes the result.
            bool valid = CRequest_Validator.Validate(tranRequest, out respCode, out msg);
            if (valid == false)
            {
                transactionResponse = new POS_Response();
                transactionResponse.RESPONSE_CODE = respCode;
                transactionResponse.RESPONSE_DESCRPTION = msg;

                Misc.LogInfo("Resp Code: " + transactionResponse.RESPONSE_CODE +
                    " Description" + transactionResponse.RESPONSE_DESCRPTION);
            }
            else
            {

                // Body is "2|" followed by length-prefixed ECR_ID, request time, 12-digit amount,
                // CURRENCY and TRAN_NUMBER. For example, TRAN_NUMBER "000123" is sent as
                // "06000123".
                data = "2" + "|" +
                         tranRequest.ECR_ID.Length.ToString("00") + tranRequest.ECR_ID + "|" +
                         "14" + requestdate + "|" +
                         "12" + (tranRequest.AMOUNT * 100).ToString().PadLeft(12, '0') + "|" +
                         tranRequest.CURRENCY.Length.ToString("00") + tranRequest.CURRENCY + "|" +
                         tranRequest.TRAN_NUMBER.Length.ToString("00") + tranRequest.TRAN_NUMBER + del;


                // The four-digit character count goes in front of the body, as for every
                // operation.
                length = data.Length.ToString().PadLeft(4, '0');
                alldata = length + data;
                // The reply for type 2 is mapped to description, audit number, terminal,
                // transaction number, date, holder name and phone.
                SendDataToPort(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT, tranRequest.TIMEOUT_SECONDS);
                while (true)
                {

                    if (transactionResponse != null && !string.IsNullOrEmpty(transactionResponse.RESPONSE_CODE))
                    {
                        break;
                    }
                    Console.Write(string.Empty);
                }
            }
            displayObjectInformation(transactionResponse);
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                  optype +
                   "----------------------------------------------------------------------------------" +
                   "\n\n");
            // The timer is disposed whether the result came from the terminal, a failure or the
            // timeout.
            endtimer(apptimer);
            return transactionResponse;
        }


        /// <summary>
        /// Operation 3. It asks the terminal for an earlier transaction by number. The body has no
        /// amount or currency, and the reply's segment 2 lands in DUPLICATE_RESPONSE_CODE.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Print_Duplicate_Reciept(POS_REQUEST tranRequest)
        {
            if (!Ping(tranRequest).RESPONSE_CODE.Equals("0000"))
            {
                return pingResponse;
            }

            comPort.Close();

            // Type 3 selects the duplicate-receipt layout in ResponseMsg.
            paymentType = 3;
            optype = "End Duplicate Receipt Logging";

            Misc.LogInfo("\n-----------------------------------------------------------------" +
                  "Start Duplicate Receipt Logging" +
                  "----------------------------------------------------------------------------------");
            string length = "";
            string msg;
            string respCode = "";
            // A validation failure returns at once, with no frame written.
            bool valid = CRequest_Validator.Validate(tranRequest, out respCode, out msg);
            if (valid == false)
            {
                transactionResponse = new POS_Response();
                transactionResponse.RESPONSE_CODE = respCode;
                transactionResponse.RESPONSE_DESCRPTION = msg;
                Misc.LogInfo("Resp Code: " + transactionResponse.RESPONSE_CODE +
                     " Description" + transactionResponse.RESPONSE_DESCRPTION);
            }
            else
            {
                // Body is "3|" followed by length-prefixed ECR_ID, the 14-digit request time and
                // TRAN_NUMBER, then the terminator.
                data = "3" + "|" +
                          tranRequest.ECR_ID.Length.ToString("00") + tranRequest.ECR_ID + "|" +
                          "14" + requestdate + "|" +
                          tranRequest.TRAN_NUMBER.Length.ToString("00") + tranRequest.TRAN_NUMBER + del;


                length = data.Length.ToString().PadLeft(4, '0');
                alldata = length + data;
                // Leaves code 99 in transactionResponse when the port cannot be opened or written.
                SendDataToPort(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT, tranRequest.TIMEOUT_SECONDS);
                while (true)
                {

                    if (transactionResponse != null && !string.IsNullOrEmpty(transactionResponse.RESPONSE_CODE))
                    {
                        break;
                    }
                    Console.Write(string.Empty);
                }
            }
            displayObjectInformation(transactionResponse);
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                 optype
                  + "----------------------------------------------------------------------------------" +
                  "\n\n");
            endtimer(apptimer);
            return transactionResponse;

        }


        /// <summary>
        /// Operation 4. The body layout matches Payment except for the type digit, and the reply
        /// has an extra RRN2 segment that shifts amount and fee one place later.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Pre_Authorisation(POS_REQUEST tranRequest)
        {
            if (!Ping(tranRequest).RESPONSE_CODE.Equals("0000"))
            {
                return pingResponse;
            }

            comPort.Close();

            // Type 4 selects the layout in ResponseMsg where amount is segment 19 and fee is
            // segment 20.
            paymentType = 4;
            optype = "End Pre-Authorisation Logging";

            Misc.LogInfo("\n-----------------------------------------------------------------" +
                  "Start Pre-Authorisation Logging" +
                  "----------------------------------------------------------------------------------");
            string length = "";
            string msg;
            string respCode = "";
            bool valid = CRequest_Validator.Validate(tranRequest, out respCode, out msg);
            if (valid == false)
            {
                transactionResponse = new POS_Response();
                transactionResponse.RESPONSE_CODE = respCode;
                transactionResponse.RESPONSE_DESCRPTION = msg;
                Misc.LogInfo("Resp Code: " + transactionResponse.RESPONSE_CODE +
                    " Description" + transactionResponse.RESPONSE_DESCRPTION);
            }
            else
            {

                // Same fields as a payment: audit number, ECR id, time, amount in hundredths,
                // currency and text message, each prefixed with its two-digit length.
                data = "4" + "|" +
                         tranRequest.AUDIT_NUMBER.Length.ToString("00") + tranRequest.AUDIT_NUMBER + "|" +
                         tranRequest.ECR_ID.Length.ToString("00") + tranRequest.ECR_ID + "|" +
                         "14" + requestdate + "|" +
                         "12" + (tranRequest.AMOUNT * 100).ToString().PadLeft(12, '0') + "|" +
                         tranRequest.CURRENCY.Length.ToString("00") + tranRequest.CURRENCY + "|" +
                         tranRequest.TEXTMSG.Length.ToString("00") + tranRequest.TEXTMSG + del;


                length = data.Length.ToString().PadLeft(4, '0');
                alldata = length + data;
                SendDataToPort(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT, tranRequest.TIMEOUT_SECONDS);
                while (true)
                {

                    if (transactionResponse != null && !string.IsNullOrEmpty(transactionResponse.RESPONSE_CODE))
                    {
                        break;
                    }

                    Console.Write(string.Empty);
                }
            }
            displayObjectInformation(transactionResponse);
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                    optype
                    + "----------------------------------------------------------------------------------" +
                    "\n\n");
            // Disposes this operation's timeout timer before the result goes back to the COM
            // caller.
            endtimer(apptimer);
            return transactionResponse;

        }


        /// <summary>
        /// Operation 5. It sends the amount together with the RRN and approval code of an earlier
        /// authorisation. In the reply, segment 6 goes to ID rather than TRAN_NUMBER.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Sales_Completion(POS_REQUEST tranRequest)
        {
            if (!Ping(tranRequest).RESPONSE_CODE.Equals("0000"))
            {
                return pingResponse;
            }

            comPort.Close();

            // Type 5 selects the sales-completion layout in ResponseMsg.
            paymentType = 5;
            optype = "End Sales Completion";
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                    "Start Sales Completion" +
                    "----------------------------------------------------------------------------------");
            string length = "";
            string msg;
            string respCode = "";
            bool valid = CRequest_Validator.Validate(tranRequest, out respCode, out msg);
            if (valid == false)
            {
                transactionResponse = new POS_Response();
                transactionResponse.RESPONSE_CODE = respCode;
                transactionResponse.RESPONSE_DESCRPTION = msg;
                Misc.LogInfo("Resp Code: " + transactionResponse.RESPONSE_CODE +
                      " Description" + transactionResponse.RESPONSE_DESCRPTION);
            }
            else
            {
                // The currency length is fixed at "03" whatever CURRENCY holds. The RRN length
                // uses plain ToString, so a 12-character RRN is prefixed "12" and a 9-character
                // one "9".
                data = "5" + "|" +
                          tranRequest.AUDIT_NUMBER.Length.ToString("00") + tranRequest.AUDIT_NUMBER + "|" +
                          tranRequest.ECR_ID.Length.ToString("00") + tranRequest.ECR_ID + "|" +
                          "14" + requestdate + "|" +
                          "12" + (tranRequest.AMOUNT * 100).ToString().PadLeft(12, '0') + "|" +
                          "03" + tranRequest.CURRENCY + "|" +
                          tranRequest.RRN.Length.ToString() + tranRequest.RRN + "|" +
                          tranRequest.APPROVAL_CODE.Length.ToString("00") + tranRequest.APPROVAL_CODE + del;

                // Prefix counts every character of the body, including the separators and the
                // terminator.
                length = data.Length.ToString().PadLeft(4, '0');
                alldata = length + data;
                SendDataToPort(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT, tranRequest.TIMEOUT_SECONDS);
                while (true)
                {

                    if (transactionResponse != null && !string.IsNullOrEmpty(transactionResponse.RESPONSE_CODE))
                    {
                        break;
                    }
                    Console.Write(string.Empty);
                }
            }

            displayObjectInformation(transactionResponse);
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                   optype
                   + "----------------------------------------------------------------------------------" +
                   "\n\n");
            endtimer(apptimer);
            return transactionResponse;

        }

        /// <returns>POS_Response Data Object</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Refund(POS_REQUEST tranRequest)
        {
            // Operation 6. The body is the same as Payment's with type digit 6, and ResponseMsg
            // parses the reply with the same length-guarded layout used for payments.
            if (!Ping(tranRequest).RESPONSE_CODE.Equals("0000"))
            {
                return pingResponse;
            }

            comPort.Close();
            // Type 6 is set after the ping for the same reason as in the other operations.
            paymentType = 6;
            optype = "End Refund Logging";

            Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "Start Refund Logging" +
                        "----------------------------------------------------------------------------------");
            string length = "";
            string msg;
            string respCode = "";
            bool valid = CRequest_Validator.Validate(tranRequest, out respCode, out msg);
            if (valid == false)
            {
                transactionResponse = new POS_Response();
                transactionResponse.RESPONSE_CODE = respCode;
                transactionResponse.RESPONSE_DESCRPTION = msg;
                Misc.LogInfo("Resp Code: " + transactionResponse.RESPONSE_CODE +
                    " Description" + transactionResponse.RESPONSE_DESCRPTION);
            }
            else
            {

                // Amount is multiplied by 100 and padded to 12 digits, so a refund of 10 is sent
                // as "12000000001000".
                data = "6" + "|" +
                         tranRequest.AUDIT_NUMBER.Length.ToString("00") + tranRequest.AUDIT_NUMBER + "|" +
                         tranRequest.ECR_ID.Length.ToString("00") + tranRequest.ECR_ID + "|" +
                         "14" + requestdate + "|" +
                         "12" + (tranRequest.AMOUNT * 100).ToString().PadLeft(12, '0') + "|" +
                         tranRequest.CURRENCY.Length.ToString("00") + tranRequest.CURRENCY + "|" +
                         tranRequest.TEXTMSG.Length.ToString("00") + tranRequest.TEXTMSG + del;

                length = data.Length.ToString().PadLeft(4, '0');
                alldata = length + data;
                SendDataToPort(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT, tranRequest.TIMEOUT_SECONDS);
                while (true)
                {

                    if (transactionResponse != null && !string.IsNullOrEmpty(transactionResponse.RESPONSE_CODE))
                    {
                        break;
                    }
                    Console.Write(string.Empty);
                }
            }

            displayObjectInformation(transactionResponse);
            Misc.LogInfo("\n-----------------------------------------------------------------" +
                   optype
                   + "----------------------------------------------------------------------------------" +
                   "\n\n");
            endtimer(apptimer);
            return transactionResponse;

        }


        /// <summary>
        /// Operation 7. It sends a fixed body and blocks until pingResponse has a code. A reply of
        /// any content counts as ready, because recievemsg passes ResponseMsg a built
        /// acknowledgement for type 7. No reply within 2 seconds gives 99 and "Terminal Not Ready".
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public POS_Response Ping(POS_REQUEST tranRequest)
        {
            // Set before writing so that recievemsg takes its ping branch when bytes arrive.
            paymentType = 7;
            optype = "End Ping Logging";

            Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "Start Ping Logging" +
                        "----------------------------------------------------------------------------------");

            string length = "";
            // The body is "7|040000" plus the terminator, because "0000".Length formats as "04".
            // Its nine characters give the prefix "0009".
            data = "7" + "|" +
                                   "0000".Length.ToString("00") + "0000" + del;
            length = data.Length.ToString().PadLeft(4, '0');
            alldata = length + data;
            pingResponse = new POS_Response();
            // Opens a new port, writes the frame and arms the 2-second timer. An open failure sets
            // code 99 on pingResponse before this returns.
            PING_TERMINAL(alldata, tranRequest.BAUDRATE, tranRequest.COMPORT);
            // The loop waits for recievemsg or the 2-second ping timer to set
            // pingResponse.RESPONSE_CODE. pingResponse is replaced before each ping, so a
            // code left from an earlier ping does not satisfy the check.
            while (true)
            {

                if (pingResponse != null && !string.IsNullOrEmpty(pingResponse.RESPONSE_CODE))
                {
                    break;
                }
                Console.Write(string.Empty);
            }

            Misc.LogInfo("\n-----------------------------------------------------------------" +
                   optype
                    + "----------------------------------------------------------------------------------" +
                    "\n\n");
            // Disposes the ping timer; the operation that follows uses its own apptimer.
            endtimer(apptimer_ping);
            return pingResponse;

        }

        #endregion FUNCTIONS
        private delegate void SetTextCallback(string text);

        #region Event Handlers

        /// <summary>
        /// Runs on the serial port's event thread for each DataReceived event. For a ping it
        /// publishes a built acknowledgement. For other operations it reads a four-byte ASCII
        /// length header, waits, reads the body, closes the port and parses the body.
        /// </summary>
        private void recievemsg(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            string header = "";
            SerialPort sp = (SerialPort)sender;
            try
            {

                if (paymentType == 7)
                {
                    //forcing acknowledgement reponse code for ping
                    ResponseMsg("00087" + "|" + "040000");
                    // Holds the port for 2 seconds and then drops whatever the terminal sent; the
                    // ping reply's content is never read.
                    Thread.Sleep(TimeSpan.FromSeconds(2));
                    sp.DiscardInBuffer();
                    sp.Close();

                }
                else
                {

                    // At most 512 bytes of body are read whatever the header says; messageLength
                    // is only logged.
                    int readmesgLenght = 512;
                    int messageLength;
                    byte[] data = new byte[4];
                    byte[] bodyBytes = new byte[readmesgLenght];
                    Array.Clear(data, 0, 4);

                    // The first four bytes are the ASCII length prefix. Convert.ToInt32 throws if
                    // they are not digits (or fewer than four arrived), and the catch below then
                    // ends the transaction wait with code "99".
                    sp.Read(data, 0, 4);
                    header = System.Text.Encoding.ASCII.GetString(data);
                    Misc.LogInfo("Message Header: " + header);
                    messageLength = Convert.ToInt32(header);
                    Misc.LogInfo("Message lenght: " + messageLength);
                    // Waits 2 seconds so the rest of the reply can reach the driver buffer before
                    // the single read below. Bytes arriving after that read are cleared with the
                    // buffer.
                    Thread.Sleep(TimeSpan.FromSeconds(2));

                    sp.Read(bodyBytes, 0, bodyBytes.Length);
                    // Bytes in bodyBytes that the read did not fill stay zero and decode as NUL
                    // characters at the end of returndata. The 4-byte header is not part of this
                    // string.
                    returndata = System.Text.Encoding.ASCII.GetString(bodyBytes);

                    // Logs only whether a body arrived; the body text itself is logged further
                    // down, only when ENABLE_LOGGING is "1".
                    Misc.LogInfo("Response Data Received: " + (string.IsNullOrEmpty(returndata) ? "False" : "True"));
                    sp.DiscardInBuffer();
                    // The port is closed before parsing, so the result reaches the waiting caller
                    // only through ResponseMsg writing transactionResponse.
                    sp.Close();
                    Settings sett = new Settings();
                    if (sett.ENABLE_LOGGING.Equals("1"))
                    {
                        Misc.LogInfo("POS Device Response:" + returndata);
                    }
                    // paymentType, read here on the handler thread, picks the segment layout used
                    // for this body.
                    ResponseMsg(returndata);
                }
                Misc.LogInfo("Response Data Processing completed");

            }
            catch (Exception ex)
            {

                // The exception is logged whatever the operation; only the header test below
                // decides whether the caller's wait is ended.
                Misc.LogInfo("Error Ocuured: " + ex.Message + "\n" + ex.StackTrace);
                // Once a reply's header was read (never for a ping, whose port the operation may
                // close while the ping handler sleeps), the failure ends the transaction wait.
                if (header.Length > 0)
                {
                    transactionResponse.STATUS_CODE = "01";
                    transactionResponse.STATUS_DESCRIPTION = "Error Reading Response Message: " + ex.Message;
                    transactionResponse.RESPONSE_CODE = "99";
                    transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                }
            }
            finally
            {
                // The port is closed, disposed and nulled here when it is still the port that
                // raised this event. The next send therefore always
                // builds a new SerialPort, and code that runs later sees comPort as null.
                if (comPort == sp && comPort.IsOpen)
                {
                    comPort.Close();
                    comPort.Dispose();
                    comPort = null;
                }
            }


        }

        /// <summary>
        /// Opens a new port on portName, registers both handlers, writes msg and arms the timeout
        /// timer that ends a silent wait. Every failure sets STATUS_CODE 01 and RESPONSE_CODE 99 on
        /// transactionResponse instead of throwing.
        /// </summary>
        private void SendDataToPort(string msg, int baudRate, string portName = "COM1", int timeoutperiod_seconds = 120)
        {

            // Zero or negative values become 120 seconds; for example, 0 becomes 120 and 30 stays
            // 30.
            timeoutperiod_seconds = timeoutperiod_seconds < 1 ? 120 : timeoutperiod_seconds;
            // Replacing the object here clears any code from an earlier call. Handlers write into
            // whatever object transactionResponse refers to at the moment they run.
            transactionResponse = new POS_Response();


            Misc.LogInfo("COM Port: " + portName);
            // A port just built by initialisePort is never open, so the open below always runs and
            // portOpen becomes false.
            bool portOpen = true;

            // Replaces the static comPort with a new SerialPort; the previous object is not closed
            // here.
            initialisePort(baudRate, portName);
            // Both handlers are attached to this new instance, so replies and line errors on it
            // reach recievemsg and recieveErrMsg.
            comPort.DataReceived += new SerialDataReceivedEventHandler(recievemsg);
            comPort.ErrorReceived += new SerialErrorReceivedEventHandler(recieveErrMsg);
            Misc.LogInfo("Listener Event Registered");
            try
            {
                if (!comPort.IsOpen)
                {
                    portOpen = false;
                    comPort.Open();
                    Misc.LogInfo("Connection to " + portName + " Open");
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // An open failure sets code "99" on transactionResponse without replacing the
                // object. Fields from an earlier result were already cleared at the start of this call.
                transactionResponse = transactionResponse == null ? new POS_Response() : transactionResponse;
                transactionResponse.STATUS_CODE = "01";
                transactionResponse.STATUS_DESCRIPTION = "Unauthorized Access to port (" + portName + "), already in use by another process";
                transactionResponse.RESPONSE_CODE = "99";
                transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                Misc.LogInfo("Error Occured: " + ex.Message + "\n" + ex.StackTrace);
                return;
            }
            catch (Exception ex)
            {

                // Any other open failure, such as a port name that does not exist, is reported as
                // "Error connecting" with code 99.
                transactionResponse = transactionResponse == null ? new POS_Response() : transactionResponse;
                transactionResponse.STATUS_CODE = "01";
                transactionResponse.STATUS_DESCRIPTION = "Error connecting to port (" + portName + ")";
                transactionResponse.RESPONSE_CODE = "99";
                transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                Misc.LogInfo("Error Occured: " + ex.Message + "\n" + ex.StackTrace);
                return;
            }



            try
            {

                bool HasValue = false;
                int TimeoutSeconds = 0; int TimeoutSetting = 0;
                // Taken only if the port was already open at the check above.
                if (portOpen)
                {
                    initialisePort(baudRate, portName);
                    comPort.Open();
                }
                Misc.LogInfo("Request Message: " + msg);
                // The frame is encoded as UTF-8. Stale input is cleared first so that leftover
                // bytes are not read as this reply.
                byte[] encdata = Encoding.UTF8.GetBytes(msg);
                comPort.DiscardInBuffer();
                comPort.Write(encdata, 0, encdata.Length);


                // The configured timeoutperiod_in_seconds overrides the request's timeout whenever
                // it converts to an integer. Only a failed conversion falls back to
                // timeoutperiod_seconds. A configured 0 gives a zero interval, which the Timer
                // constructor rejects, and the catch below then reports code 99.
                try
                {
                    Settings sett = new Settings();
                    TimeoutSetting = Convert.ToInt32(sett.timeoutperiod_in_seconds);
                    HasValue = true;
                }
                catch (Exception)
                {
                    HasValue = false;

                }

                if (!HasValue)
                {
                    TimeoutSeconds = timeoutperiod_seconds;
                }
                else
                {
                    TimeoutSeconds = TimeoutSetting;
                }

                // Interval is in milliseconds, so 120 seconds gives 120000. With AutoReset false,
                // endCommunication fires once on a thread-pool thread.
                apptimer = new System.Timers.Timer(TimeoutSeconds * 1000);
                apptimer.Elapsed += new ElapsedEventHandler(endCommunication);
                Misc.LogInfo("Data Written to Buffer via " + portName);
                apptimer.AutoReset = false;
                apptimer.Enabled = true;
                apptimer.Start();

                //NOTE: comPort.DataReceived event fires on a new thread!
            }
            catch (Exception ex)
            {
                // No timer has been armed when this is reached, so the code 99 set here is what
                // ends the caller's loop.
                transactionResponse.STATUS_CODE = "01";
                transactionResponse.STATUS_DESCRIPTION = "Unable to connect or write to port: " + ex.Message;
                transactionResponse.RESPONSE_CODE = "99";
                transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                Misc.LogInfo("Error Ocuured: " + ex.Message + "\n" + ex.StackTrace);
            }


        }

        /// <summary>
        /// Ping counterpart of SendDataToPort. It opens a new port and writes msg, then arms a
        /// fixed 2-second timer instead of the configurable timeout. Open failures write code 99 to
        /// pingResponse, and the outer catches also write it to transactionResponse, so Ping's loop
        /// ends.
        /// </summary>
        private void PING_TERMINAL(string msg, int baudRate, string portName = "COM1")
        {

            Misc.LogInfo("COM Port: " + portName);
            bool portOpen = true;
            try
            {
                initialisePort(baudRate, portName);
                comPort.DataReceived += new SerialDataReceivedEventHandler(recievemsg);
                comPort.ErrorReceived += new SerialErrorReceivedEventHandler(recieveErrMsg);
                Misc.LogInfo("Listener Event Registered");
                if (!comPort.IsOpen)
                {
                    portOpen = false;
                    try
                    {
                        comPort.Open();
                    }
                    catch (Exception ex)
                    {
                        // An open failure inside the ping marks only pingResponse;
                        // transactionResponse is left as it was.
                        pingResponse = pingResponse == null ? new POS_Response() : pingResponse;
                        pingResponse.STATUS_CODE = "01";
                        pingResponse.STATUS_DESCRIPTION = "Unble to connect to port (" + portName + ")";
                        pingResponse.RESPONSE_CODE = "99";
                        pingResponse.RESPONSE_DESCRPTION = pingResponse.STATUS_DESCRIPTION;
                        Misc.LogInfo("EX: " + ex.GetType().ToString());
                        return;
                    }

                    Misc.LogInfo("Connection to " + portName + " Open");
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Both results get code 99 here. An operation's later SendDataToPort replaces
                // transactionResponse, so this only matters to a wait already running on it.
                transactionResponse = transactionResponse == null ? new POS_Response() : transactionResponse;
                transactionResponse.STATUS_CODE = "01";
                transactionResponse.STATUS_DESCRIPTION = "Unauthorized Access to port (" + portName + "), already in use by another process";
                transactionResponse.RESPONSE_CODE = "99";
                transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                pingResponse = pingResponse == null ? new POS_Response() : pingResponse;
                pingResponse.STATUS_CODE = "01";
                pingResponse.STATUS_DESCRIPTION = "Unble to connect to port (" + portName + ")";
                pingResponse.RESPONSE_CODE = "99";
                pingResponse.RESPONSE_DESCRPTION = pingResponse.STATUS_DESCRIPTION;
                Misc.LogInfo("EX: " + ex.GetType().ToString());
                Misc.LogInfo("Error Occured: " + ex.Message + "\n" + ex.StackTrace);
                return;
            }
            catch (Exception ex)
            {

                // Any other setup failure is reported the same way on both results, with its
                // exception type logged.
                transactionResponse = transactionResponse == null ? new POS_Response() : transactionResponse;
                transactionResponse.STATUS_CODE = "01";
                transactionResponse.STATUS_DESCRIPTION = "Error connecting to port (" + portName + ")";
                transactionResponse.RESPONSE_CODE = "99";
                transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                pingResponse = pingResponse == null ? new POS_Response() : pingResponse;
                pingResponse.STATUS_CODE = "01";
                pingResponse.STATUS_DESCRIPTION = "Unble to connect to port (" + portName + ")";
                pingResponse.RESPONSE_CODE = "99";
                pingResponse.RESPONSE_DESCRPTION = pingResponse.STATUS_DESCRIPTION;
                Misc.LogInfo("EX: " + ex.GetType().ToString());
                Misc.LogInfo("Error Occured: " + ex.Message + "\n" + ex.StackTrace);
                return;
            }


            try
            {



                // Taken only if the port was already open before the first check.
                if (portOpen)
                {
                    initialisePort(baudRate, portName);
                    comPort.Open();
                }

                Misc.LogInfo("Request Message: " + msg);
                byte[] encdata = Encoding.UTF8.GetBytes(msg);
                // Clears unread input so only bytes arriving after this write trigger the ping's
                // acknowledgement.
                comPort.DiscardInBuffer();
                comPort.Write(encdata, 0, encdata.Length);
                Misc.LogInfo("Data Written to Buffer via " + portName);

                // Fixed 2000 ms window in which some reply must arrive; endCommunication_ping
                // otherwise marks the terminal not ready.
                apptimer_ping = new System.Timers.Timer(2000);
                apptimer_ping.Elapsed += new ElapsedEventHandler(endCommunication_ping);
                apptimer_ping.AutoReset = false;
                apptimer_ping.Enabled = true;
                apptimer_ping.Start();
                //NOTE: comPort.DataReceived event fires on a new thread!
            }
            catch (Exception ex)
            {
                // A failure here writes transactionResponse and pingResponse, so the Ping wait
                // loop ends.
                transactionResponse.STATUS_CODE = "01";
                transactionResponse.STATUS_DESCRIPTION = "Unable to connect or write to port: " + ex.Message;
                transactionResponse.RESPONSE_CODE = "99";
                transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;
                pingResponse.STATUS_CODE = "01";
                pingResponse.STATUS_DESCRIPTION = transactionResponse.STATUS_DESCRIPTION;
                pingResponse.RESPONSE_CODE = "99";
                pingResponse.RESPONSE_DESCRPTION = pingResponse.STATUS_DESCRIPTION;
                Misc.LogInfo("Error Ocuured: " + ex.Message + "\n" + ex.StackTrace);

            }
        }


        /// <summary>
        /// Runs on the port's event thread for line errors. For each of the five SerialError kinds
        /// it logs the kind and sets RESPONSE_CODE 99 with a matching description on
        /// transactionResponse, leaving STATUS_CODE as it was. It never writes pingResponse, so a
        /// line error during a ping does not by itself end Ping's wait.
        /// </summary>
        private void recieveErrMsg(object sender, SerialErrorReceivedEventArgs e)
        {
            // The handler thread may run before any result object exists, so one is created rather
            // than written through null.
            if (transactionResponse == null)
            {
                transactionResponse = new POS_Response();

            }
            switch (e.EventType)
            {
                case SerialError.Frame:
                    Misc.LogInfo("\n" + DateTime.Now);
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                       "Start Error Logging" +
                      "----------------------------------------------------------------------------------");
                    Misc.LogInfo(">>> Framing Error");
                    // Code 99 ends an operation's wait loop on the next poll.
                    transactionResponse.RESPONSE_CODE = "99";
                    transactionResponse.RESPONSE_DESCRPTION = "Framing Error";
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "End Error Logging" +
                        "----------------------------------------------------------------------------------");
                    Misc.LogInfo("\n" + DateTime.Now);
                    break;

                case SerialError.Overrun:
                    Misc.LogInfo("\n" + DateTime.Now);
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "Start Error Logging" +
                        "----------------------------------------------------------------------------------");
                    Misc.LogInfo("Character Buffer Overrun");
                    // Same marking as the framing case, with the overrun description.
                    transactionResponse.RESPONSE_CODE = "99";
                    transactionResponse.RESPONSE_DESCRPTION = "Character Buffer Overrun";
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "End Error Logging" +
                        "----------------------------------------------------------------------------------");
                    Misc.LogInfo("\n" + DateTime.Now);
                    break;

                case SerialError.RXOver:
                    Misc.LogInfo("\n" + DateTime.Now);
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "Start Error Logging" +
                        "----------------------------------------------------------------------------------");
                    Misc.LogInfo("Input Buffer Overflow");
                    // Same marking for an overflowing receive buffer.
                    transactionResponse.RESPONSE_CODE = "99";
                    transactionResponse.RESPONSE_DESCRPTION = "Input Buffer Overflow";
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                        "End Error Logging" +
                        "----------------------------------------------------------------------------------");
                    Misc.LogInfo("\n" + DateTime.Now);
                    break;

                case SerialError.RXParity:
                    Misc.LogInfo("\n" + DateTime.Now);
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                      "Start Error Logging" +
                      "----------------------------------------------------------------------------------");
                    Misc.LogInfo("Parity Error");
                    // Same marking for a parity error.
                    transactionResponse.RESPONSE_CODE = "99";
                    transactionResponse.RESPONSE_DESCRPTION = "Parity Error";
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                       "End Error Logging" +
                      "----------------------------------------------------------------------------------");
                    Misc.LogInfo("\n" + DateTime.Now);
                    break;

                case SerialError.TXFull:
                    Misc.LogInfo("\n" + DateTime.Now);
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                       "Start Error Logging" +
                       "----------------------------------------------------------------------------------");
                    Misc.LogInfo("Output Buffer Full");
                    // Same marking for a full transmit buffer.
                    transactionResponse.RESPONSE_CODE = "99";
                    transactionResponse.RESPONSE_DESCRPTION = "Output Buffer Full";
                    Misc.LogInfo("\n-----------------------------------------------------------------" +
                       "End Error Logging" +
                       "----------------------------------------------------------------------------------");
                    Misc.LogInfo("\n" + DateTime.Now);
                    break;
            }

        }

        /// <summary>
        /// Parses a reply body into a new POS_Response and publishes it: to transactionResponse for
        /// types 1 to 6, in the finally block, and to pingResponse only on a 0000 ping. Segments
        /// are split on '|' and each value loses its first two characters, which are its length
        /// prefix. Segment 1 holds the response code, and on 0000 the layout of the later segments
        /// depends on paymentType.
        /// </summary>
        private void ResponseMsg(string responseMsg)
        {
            POS_Response responseMessage = new POS_Response();

            try
            {

                // RemoveEmptyEntries shifts later segments left when one is empty; for example,
                // "a||b" splits into two segments, not three.
                string[] segresponses = responseMsg.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (segresponses != null && segresponses.Length > 0)
                {
                    Settings sett = new Settings();
                    if (sett.ENABLE_LOGGING.Equals("1"))
                    {
                        // The raw reply is kept in MSG only when ENABLE_LOGGING is "1".
                        responseMessage.MSG = responseMsg;
                    }
                    // Segment 0 is stored as it is. For the ping acknowledgement "00087|040000" it
                    // is "00087", and segment 1 gives code "0000".
                    responseMessage.BUFFER_LENGHT = Convert.ToString(segresponses[0]);
                    // The code is segment 1 after its length, so "040000" gives "0000". A
                    // one-segment reply leaves the code empty, and the caller keeps waiting until
                    // a timer writes 99.
                    responseMessage.RESPONSE_CODE = segresponses.Length > 1 ? Convert.ToString(segresponses[1]).Substring(2) : "";
                    if (responseMessage.RESPONSE_CODE.Equals("0000"))
                    {
                        // Payment layout: fields up to segment 17 are length-guarded and fall back
                        // to an empty string, but segments 18 and 19 are read directly, so a
                        // shorter reply throws into the catch.
                        if (paymentType == 1)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.RESPONSE_DESCRPTION = segresponses.Length > 2 ? returnstring(segresponses[2].Substring(2)) : "";
                            responseMessage.AUDIT_NUMBER = segresponses.Length > 3 ? returnstring(segresponses[3].Substring(2)) : "";
                            responseMessage.ECR_ID = segresponses.Length > 4 ? returnstring(segresponses[4].Substring(2)) : "";
                            responseMessage.TERMINAL_ID = segresponses.Length > 5 ? Convert.ToString(segresponses[5]).Substring(2) : "";
                            responseMessage.TRAN_NUMBER = segresponses.Length > 6 ? returnstring(segresponses[6].Substring(2)) : "";
                            responseMessage.TRANDATE = segresponses.Length > 7 ? returnstring(segresponses[7].Substring(2)) : "";
                            responseMessage.TRANSACTION_TYPE = segresponses.Length > 8 ? returnstring(segresponses[8].Substring(2)) : "";
                            responseMessage.MODE_OF_PAYMENT = segresponses.Length > 9 ? returnstring(segresponses[9].Substring(2)) : "";
                            responseMessage.BANK_NAME = segresponses.Length > 10 ? returnstring(segresponses[10].Substring(2)) : "";
                            string mpan = segresponses.Length > 11 ? returnstring(segresponses[11].Substring(2)) : "";

                            // Keeps the first six and last four characters and stars the middle. A
                            // 16-digit "4111111111111111" becomes "411111" padded to 12 with '*',
                            // plus "1111", giving "411111******1111".
                            responseMessage.MASKED_PAN = !string.IsNullOrEmpty(mpan) ? mpan.Substring(0, 6).PadRight(mpan.Length - 4, '*') + mpan.Substring(mpan.Length - 4, 4) : "";
                            responseMessage.RRN1 = segresponses.Length > 12 ? returnstring(segresponses[12].Substring(2)) : "";

                            responseMessage.CARD_TYPE = segresponses.Length > 13 ? returnstring(segresponses[13].Substring(2)) : "";
                            responseMessage.APPROVAL_CODE = segresponses.Length > 14 ? returnstring(segresponses[14].Substring(2)) : "";
                            responseMessage.HOLDER_NAME = segresponses.Length > 15 ? returnstring(segresponses[15].Substring(2)) : "";
                            responseMessage.HOLDER_PHONE = segresponses.Length > 16 ? returnstring(segresponses[16].Substring(2)) : "";
                            responseMessage.CARD_EXPIRY_DATE = segresponses.Length > 17 ? returnstring(segresponses[17].Substring(2)) : "";
                            Misc.LogInfo("Amount " + returnstring(segresponses.Length > 18 ? segresponses[18].Substring(2) : ""));
                            double amt = Convert.ToDouble((segresponses[18].Substring(2)));
                            responseMessage.AMOUNT = amt / 100;

                            // The fee is stored as parsed, without the division by 100 applied to
                            // the amount.
                            double fees = Convert.ToDouble((segresponses[19].Substring(2)));
                            responseMessage.FEE_AMOUNT = fees;
                            Misc.LogInfo("");

                        }
                        // Reversal layout: description, audit number, terminal, transaction
                        // number, date, holder name and phone in segments 2 to 8, with no amount;
                        // any missing segment throws.
                        if (paymentType == 2)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.RESPONSE_DESCRPTION = Convert.ToString(segresponses[2].Substring(2));
                            responseMessage.AUDIT_NUMBER = Convert.ToString(segresponses[3]).Substring(2);
                            responseMessage.TERMINAL_ID = Convert.ToString(segresponses[4]).Substring(2);
                            responseMessage.TRAN_NUMBER = Convert.ToString(segresponses[5]).Substring(2);
                            responseMessage.TRANDATE = Convert.ToString(segresponses[6]).Substring(2);
                            responseMessage.HOLDER_NAME = Convert.ToString(segresponses[7]).Substring(2);
                            // Phone keeps the whole segment when it has two characters or fewer,
                            // so "00" stays "00" instead of becoming empty.
                            responseMessage.HOLDER_PHONE = Convert.ToString(segresponses[8]).Length > 2 ? Convert.ToString(segresponses[8]).Substring(2) : Convert.ToString(segresponses[8]);
                        }
                        // Duplicate-receipt layout matches the payment positions, but with segment
                        // 2 as DUPLICATE_RESPONSE_CODE and with no length guards.
                        if (paymentType == 3)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.DUPLICATE_RESPONSE_CODE = Convert.ToString(segresponses[2].Substring(2));
                            responseMessage.AUDIT_NUMBER = Convert.ToString(segresponses[3]).Substring(2);
                            responseMessage.ECR_ID = Convert.ToString(segresponses[4]).Substring(2);
                            responseMessage.TERMINAL_ID = Convert.ToString(segresponses[5]).Substring(2);
                            responseMessage.TRAN_NUMBER = Convert.ToString(segresponses[6]).Substring(2);
                            responseMessage.TRANDATE = Convert.ToString(segresponses[7]).Substring(2);
                            responseMessage.TRANSACTION_TYPE = Convert.ToString(segresponses[8]).Substring(2);
                            responseMessage.MODE_OF_PAYMENT = Convert.ToString(segresponses[9]).Length > 2 ? Convert.ToString(segresponses[9]).Substring(2) : Convert.ToString(segresponses[9]);
                            responseMessage.BANK_NAME = Convert.ToString(segresponses[10]).Substring(2);
                            string mpan = Convert.ToString(segresponses[11]).Substring(2);
                            // A PAN shorter than six characters makes Substring throw, and the
                            // reply ends in the catch.
                            responseMessage.MASKED_PAN = (mpan.Substring(0, 6).PadRight(mpan.Length - 4, '*') + mpan.Substring(mpan.Length - 4, 4));

                            responseMessage.RRN1 = Convert.ToString(segresponses[12]).Substring(2);
                            responseMessage.CARD_TYPE = Convert.ToString(segresponses[13]).Substring(2);
                            responseMessage.APPROVAL_CODE = Convert.ToString(segresponses[14]).Substring(2);
                            responseMessage.HOLDER_NAME = Convert.ToString(segresponses[15]).Substring(2);
                            responseMessage.HOLDER_PHONE = Convert.ToString(segresponses[16]).Length > 2 ? Convert.ToString(segresponses[16]).Substring(2) : Convert.ToString(segresponses[16]);

                            responseMessage.CARD_EXPIRY_DATE = Convert.ToString(segresponses[17]).Substring(2);
                            Misc.LogInfo("Amount " + returnstring(segresponses.Length > 18 ? segresponses[18].Substring(2) : ""));
                            double amt = Convert.ToDouble((segresponses[18].Substring(2)));
                            responseMessage.AMOUNT = amt / 100;
                            double fees = Convert.ToDouble((segresponses[19].Substring(2)));
                            responseMessage.FEE_AMOUNT = fees;
                            Misc.LogInfo("");
                        }
                        // Pre-authorisation layout: segment 13 is RRN2, which moves card type to
                        // holder expiry one place later, amount to 19 and fee to 20.
                        if (paymentType == 4)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.RESPONSE_DESCRPTION = Convert.ToString(segresponses[2].Substring(2));
                            responseMessage.AUDIT_NUMBER = Convert.ToString(segresponses[3]).Substring(2);
                            responseMessage.ECR_ID = Convert.ToString(segresponses[4]).Substring(2);
                            responseMessage.TERMINAL_ID = Convert.ToString(segresponses[5]).Substring(2);
                            responseMessage.TRAN_NUMBER = Convert.ToString(segresponses[6]).Substring(2);
                            responseMessage.TRANDATE = Convert.ToString(segresponses[7]).Substring(2);
                            responseMessage.TRANSACTION_TYPE = Convert.ToString(segresponses[8]).Substring(2);
                            responseMessage.MODE_OF_PAYMENT = Convert.ToString(segresponses[9]).Substring(2);
                            responseMessage.BANK_NAME = Convert.ToString(segresponses[10]).Substring(2);
                            string mpan = Convert.ToString(segresponses[11]).Substring(2);
                            responseMessage.MASKED_PAN = (mpan.Substring(0, 6).PadRight(mpan.Length - 4, '*') + mpan.Substring(mpan.Length - 4, 4));

                            responseMessage.RRN1 = Convert.ToString(segresponses[12]).Substring(2);
                            responseMessage.RRN2 = Convert.ToString(segresponses[13]).Substring(2);
                            responseMessage.CARD_TYPE = Convert.ToString(segresponses[14]).Substring(2);
                            responseMessage.APPROVAL_CODE = Convert.ToString(segresponses[15]).Substring(2);
                            responseMessage.HOLDER_NAME = Convert.ToString(segresponses[16]).Substring(2);
                            responseMessage.HOLDER_PHONE = Convert.ToString(segresponses[17]).Length > 2 ? Convert.ToString(segresponses[17]).Substring(2) : Convert.ToString(segresponses[17]);
                            responseMessage.CARD_EXPIRY_DATE = Convert.ToString(segresponses[18]).Substring(2);
                            Misc.LogInfo("Amount " + returnstring(segresponses.Length > 19 ? segresponses[19].Substring(2) : ""));
                            double amt = Convert.ToDouble((segresponses[19].Substring(2)));
                            responseMessage.AMOUNT = amt / 100;
                            double fees = Convert.ToDouble((segresponses[20].Substring(2)));
                            responseMessage.FEE_AMOUNT = fees;
                            Misc.LogInfo("");

                        }
                        // Sales-completion layout: the same positions as the payment, except that
                        // segment 6 fills ID instead of TRAN_NUMBER.
                        if (paymentType == 5)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.RESPONSE_DESCRPTION = Convert.ToString(segresponses[2].Substring(2));
                            responseMessage.AUDIT_NUMBER = Convert.ToString(segresponses[3]).Substring(2);
                            responseMessage.ECR_ID = Convert.ToString(segresponses[4]).Substring(2);
                            responseMessage.TERMINAL_ID = Convert.ToString(segresponses[5]).Substring(2);
                            responseMessage.ID = Convert.ToString(segresponses[6]).Substring(2);
                            responseMessage.TRANDATE = Convert.ToString(segresponses[7]).Substring(2);
                            responseMessage.TRANSACTION_TYPE = Convert.ToString(segresponses[8]).Substring(2);
                            responseMessage.MODE_OF_PAYMENT = Convert.ToString(segresponses[9]).Substring(2);
                            responseMessage.BANK_NAME = Convert.ToString(segresponses[10]).Substring(2);
                            string mpan = Convert.ToString(segresponses[11]).Substring(2);
                            responseMessage.MASKED_PAN = (mpan.Substring(0, 6).PadRight(mpan.Length - 4, '*') + mpan.Substring(mpan.Length - 4, 4));

                            responseMessage.RRN1 = Convert.ToString(segresponses[12]).Substring(2);
                            responseMessage.CARD_TYPE = Convert.ToString(segresponses[13]).Substring(2);
                            responseMessage.APPROVAL_CODE = Convert.ToString(segresponses[14]).Substring(2);
                            responseMessage.HOLDER_NAME = Convert.ToString(segresponses[15]).Substring(2);
                            responseMessage.HOLDER_PHONE = Convert.ToString(segresponses[16]).Length > 2 ? Convert.ToString(segresponses[16]).Substring(2) : Convert.ToString(segresponses[16]);
                            responseMessage.CARD_EXPIRY_DATE = Convert.ToString(segresponses[17]).Substring(2);
                            Misc.LogInfo("Amount " + returnstring(segresponses.Length > 18 ? segresponses[18].Substring(2) : ""));
                            double amt = Convert.ToDouble((segresponses[18].Substring(2)));
                            responseMessage.AMOUNT = amt / 100;
                            double fees = Convert.ToDouble((segresponses[19].Substring(2)));
                            responseMessage.FEE_AMOUNT = fees;
                            Misc.LogInfo("");

                        }
                        // Refund layout matches the payment's, with length guards up to segment 17
                        // and direct reads of amount and fee.
                        if (paymentType == 6)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.RESPONSE_DESCRPTION = segresponses.Length > 2 ? returnstring(segresponses[2].Substring(2)) : "";
                            responseMessage.AUDIT_NUMBER = segresponses.Length > 3 ? returnstring(segresponses[3].Substring(2)) : "";
                            responseMessage.ECR_ID = segresponses.Length > 4 ? returnstring(segresponses[4].Substring(2)) : "";
                            responseMessage.TERMINAL_ID = segresponses.Length > 5 ? Convert.ToString(segresponses[5]).Substring(2) : "";
                            responseMessage.TRAN_NUMBER = segresponses.Length > 6 ? returnstring(segresponses[6].Substring(2)) : "";
                            responseMessage.TRANDATE = segresponses.Length > 7 ? returnstring(segresponses[7].Substring(2)) : "";
                            responseMessage.TRANSACTION_TYPE = segresponses.Length > 8 ? returnstring(segresponses[8].Substring(2)) : "";
                            responseMessage.MODE_OF_PAYMENT = segresponses.Length > 9 ? returnstring(segresponses[9].Substring(2)) : "";
                            responseMessage.BANK_NAME = segresponses.Length > 10 ? returnstring(segresponses[10].Substring(2)) : "";
                            string mpan = segresponses.Length > 11 ? returnstring(segresponses[11].Substring(2)) : "";

                            responseMessage.MASKED_PAN = !string.IsNullOrEmpty(mpan) ? mpan.Substring(0, 6).PadRight(mpan.Length - 4, '*') + mpan.Substring(mpan.Length - 4, 4) : "";
                            responseMessage.RRN1 = segresponses.Length > 12 ? returnstring(segresponses[12].Substring(2)) : "";

                            responseMessage.CARD_TYPE = segresponses.Length > 13 ? returnstring(segresponses[13].Substring(2)) : "";
                            responseMessage.APPROVAL_CODE = segresponses.Length > 14 ? returnstring(segresponses[14].Substring(2)) : "";
                            responseMessage.HOLDER_NAME = segresponses.Length > 15 ? returnstring(segresponses[15].Substring(2)) : "";
                            responseMessage.HOLDER_PHONE = segresponses.Length > 16 ? returnstring(segresponses[16].Substring(2)) : "";
                            responseMessage.CARD_EXPIRY_DATE = segresponses.Length > 17 ? returnstring(segresponses[17].Substring(2)) : "";
                            Misc.LogInfo("Amount " + returnstring(segresponses.Length > 18 ? segresponses[18].Substring(2) : ""));
                            double amt = Convert.ToDouble((segresponses[18].Substring(2)));
                            responseMessage.AMOUNT = amt / 100;

                            double fees = Convert.ToDouble((segresponses[19].Substring(2)));
                            responseMessage.FEE_AMOUNT = fees;
                            Misc.LogInfo("");

                        }
                        // Reached only with code 0000, so the description here is always "Terminal
                        // Ready!". This is the only place pingResponse is replaced by a parsed
                        // reply.
                        if (paymentType == 7)
                        {
                            Misc.LogInfo("Operation Type " + paymentType);
                            responseMessage.RESPONSE_DESCRPTION = responseMessage.RESPONSE_CODE.Equals("0000") ? "Terminal Ready!" : "Terminal Not Ready";
                            Misc.LogInfo("");
                            pingResponse = responseMessage;
                        }
                    }
                    else
                    {
                        // Any other code takes segment 2 as its description and mirrors both into
                        // the status fields; fewer than three segments throws into the catch.
                        responseMessage.RESPONSE_DESCRPTION = Convert.ToString(segresponses[2].Substring(2));
                        responseMessage.STATUS_CODE = responseMessage.RESPONSE_CODE;
                        responseMessage.STATUS_DESCRIPTION = responseMessage.RESPONSE_DESCRPTION;
                    }
                }
            }
            catch (Exception ex)
            {
                // RESPONSE_CODE keeps whatever was parsed before the failure, so a 0000 reply
                // whose later segments were malformed still returns 0000, together with
                // STATUS_CODE 01.
                responseMessage.STATUS_CODE = "01";
                responseMessage.STATUS_DESCRIPTION = "Error Parsing Transaction Response Message";

                Misc.LogInfo("\n-----------------------------------------------------------------" +
                      "Start Error Logging" +
                      "----------------------------------------------------------------------------------");
                Misc.LogInfo("01 Error Reading Response Message " + ex.Message + "\n" + ex.StackTrace);
                Misc.LogInfo("\n-----------------------------------------------------------------" +
                      "End Error Logging" +
                      "----------------------------------------------------------------------------------");
            }
            finally
            {
                // A ping's parsed result never reaches transactionResponse. For types 1 to 6 the
                // partly filled object is published even after a parse error.
                if (paymentType != 7)
                {
                    transactionResponse = responseMessage;
                }
            }
        }

        /// <summary>
        /// Returns "" for null and ToString otherwise; every caller here passes a string, which
        /// comes back unchanged.
        /// </summary>
        private string returnstring(object obj)
        {
            string value = "";
            try
            {
                if (obj != null)
                {
                    value = obj.ToString();
                }

            }
            catch (Exception ex)
            {
                Misc.LogInfo("Return String Error " + ex.Message);

            }
            return value;
        }

        /// <summary>
        /// Builds a new SerialPort at the given baud rate with 8 data bits, no parity, one stop bit
        /// and no handshake. It replaces the static comPort without opening it or attaching
        /// handlers.
        /// </summary>
        private void initialisePort(int baudRate, string portName = "COM1")
        {
            comPort = new SerialPort(portName);
            comPort.BaudRate = baudRate;
            comPort.Parity = Parity.None;
            comPort.StopBits = StopBits.One;
            comPort.DataBits = 8;
            comPort.Handshake = Handshake.None;
        }


        #endregion


        /// <summary>
        /// Elapsed handler of apptimer, running on a thread-pool thread. It marks as a timeout,
        /// with code 99, the object transactionResponse refers to when it fires, which ends the
        /// operation's wait. It then closes and disposes the port.
        /// </summary>
        private void endCommunication(Object args, ElapsedEventArgs e)
        {

            transactionResponse.STATUS_CODE = "01";
            transactionResponse.STATUS_DESCRIPTION = "Communication Timeout";
            transactionResponse.RESPONSE_CODE = "99";
            transactionResponse.RESPONSE_DESCRPTION = transactionResponse.STATUS_DESCRIPTION;

            // Checked because recievemsg may already have closed, disposed and nulled the port.
            if (comPort != null && comPort.IsOpen)
            {
                comPort.Close();
                comPort.Dispose();
            }


        }

        /// <summary>
        /// Elapsed handler of apptimer_ping. It marks pingResponse "Terminal Not Ready" with code
        /// 99, ending Ping's wait, then closes and disposes the port if it is still open.
        /// </summary>
        private void endCommunication_ping(Object args, ElapsedEventArgs e)
        {
            pingResponse.STATUS_CODE = "01";
            pingResponse.STATUS_DESCRIPTION = "Terminal Not Ready";
            pingResponse.RESPONSE_CODE = "99";
            pingResponse.RESPONSE_DESCRPTION = pingResponse.STATUS_DESCRIPTION;


            if (comPort != null && comPort.IsOpen)
            {
                comPort.Close();
                comPort.Dispose();
            }
        }

        /// <summary>
        /// Logs each field of a result for tracing. A null result logs an empty marker, and any
        /// exception while reading fields is logged rather than thrown.
        /// </summary>
        private void displayObjectInformation(POS_Response response)
        {
            if (response != null)
            {
                Misc.LogInfo("----RETURNED POS_RESPONSE OBJECT INFORMATION-----");
                try
                {
                    Misc.LogInfo("RRN1: " + response.RRN1);
                    Misc.LogInfo("TRANSACTION DATE: " + response.TRANDATE);
                    Misc.LogInfo("RESPONSE CODE: " + response.RESPONSE_CODE);
                    Misc.LogInfo("RESPONSE DESC: " + response.RESPONSE_DESCRPTION);
                    Misc.LogInfo("AMOUNT: " + response.AMOUNT.ToString());
                    Misc.LogInfo("APPROVAL CODE: " + response.APPROVAL_CODE);
                    Misc.LogInfo("TERMINAL: " + response.TERMINAL_ID);
                    Misc.LogInfo("AUDIT NUMBER: " + response.AUDIT_NUMBER);
                    Misc.LogInfo("BANK NAME: " + response.BANK_NAME);
                    Misc.LogInfo("EXPIRY DATE: " + response.CARD_EXPIRY_DATE);
                    Misc.LogInfo("TRANSACTION NUMBER: " + response.TRAN_NUMBER);
                    Misc.LogInfo("CARD TYPE: " + response.CARD_TYPE);
                    Misc.LogInfo("ECR ID: " + response.ECR_ID);
                    Misc.LogInfo("FEE AMOUNT: " + response.FEE_AMOUNT);
                    Misc.LogInfo("HOLDER NAME: " + response.HOLDER_NAME);
                    Misc.LogInfo("HOLDER PHONE: " + response.HOLDER_PHONE);
                    Misc.LogInfo("MASKED PAN: " + response.MASKED_PAN);
                    Misc.LogInfo("MODE OF PAYMENT: " + response.MODE_OF_PAYMENT);
                    Misc.LogInfo("TRANSACTION TYPE: " + response.TRANSACTION_TYPE);
                    Misc.LogInfo("STATUS CODE: " + response.STATUS_CODE);
                    Misc.LogInfo("STATUS DESCRIPTION: " + response.STATUS_DESCRIPTION);
                    Misc.LogInfo("RRN2: " + response.RRN2);
                    Misc.LogInfo("DUPLICATE RESP CODE: " + response.DUPLICATE_RESPONSE_CODE);
                    Misc.LogInfo("ID: " + response.ID);
                }
                catch (Exception ex)
                {
                    Misc.LogInfo("Error reading response details: \n{\n message\n" + ex.Message + " \n trace\n" + ex.StackTrace + "\n}");
                }
            }
            else
            {
                Misc.LogInfo("-POS_RESPONSE OBJECT (EMPTY)-");
            }
            Misc.LogInfo("----END OF POS_RESPONSE OBJECT INFORMATION-----");
        }


        /// <summary>
        /// Stops the timer if it is enabled. The finally block disposes it in every non-null case,
        /// after either return. Null does nothing, as with apptimer before any send has armed it.
        /// </summary>
        private void endtimer(System.Timers.Timer timer)
        {

            if (timer != null)
            {
                try
                {
                    if (timer.Enabled)
                    {
                        timer.Stop();
                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    timer.Dispose();
                }


            }

        }
        #endregion
    }

        #endregion

}
