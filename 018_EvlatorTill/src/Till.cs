using System;
using System.Text;
using System.IO.Ports;
using System.IO;
using System.Security.Cryptography;
using System.Timers;

namespace Evlator.Till
{
    public sealed class Till
    {
        const String TILL_SHARED_KEY="<TILL_SHARED_KEY>";

        public System.Timers.Timer tmrComm = new System.Timers.Timer();
        public bool timedout = false;

            public Till()
            {
                timedout = false;
                // Fires once per Start, so timedout stays set until the next Start.
                tmrComm.AutoReset = false;
                tmrComm.Enabled = false;
                tmrComm.Interval = 1000;
                tmrComm.Elapsed += new ElapsedEventHandler(OnTimedCommEvent);
            }

            private int ret = 0;

            private void OnTimedCommEvent(Object source, ElapsedEventArgs e)
            {
                // Runs on a thread-pool thread; the polling loop reads this flag.
                timedout = true;
                tmrComm.Stop();
                ret = -3;
            }

            /// <summary>
            /// Starts timer service to check if we received proper response.
            /// </summary>
            /// <param name="timedoutperiod"></param>
            private void Start(double timedoutperiod)
            {
                tmrComm.Interval = timedoutperiod;
                // Stop then Start restarts the full interval, and timedout is cleared first so a
                // stale flag cannot end the next wait at once.
                tmrComm.Stop();
                timedout = false;
                tmrComm.Start();
            }
          
           
            /// <summary>
            /// Helper method to get hex representation of a byte array.
            /// </summary>
            /// <param name="bytes">Byte array.</param>
            /// <returns>String containing hex representation of a byte array.</returns>
            private String HexStringFromBytes(Byte[] bytes)
            {
                var sb = new System.Text.StringBuilder();
                foreach (byte bit in bytes)
                {
                    // "x2" gives two lowercase digits per byte, so a 20-byte SHA1 becomes 40
                    // chars; an uppercase hash from the other end fails the case-sensitive
                    // compare.
                    var hex = bit.ToString("x2");
                    sb.Append(hex);
                }
              
                return sb.ToString();
            }

            /// <summary>
            /// Method to get SHA1 hash data for a string input.
            /// </summary>
            /// <param name="data">Raw data string.</param>
            /// <returns>SHA1 hash of the raw string.</returns>
            private string getSha1HashData(string data)
            {
                SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
                // The request goes out as UTF-8 but is hashed with Encoding.Default, so both ends
                // must agree on bytes for non-ASCII requests.
                Byte[] hashValue = sha1.ComputeHash(System.Text.Encoding.Default.GetBytes(data));

                return HexStringFromBytes(hashValue);
            }
            /// <summary>
            /// Method to validate if hash of the input string matches the input hash.
            /// </summary>
            /// <param name="inputData">Raw input txt for which hash needs to be calculated.</param>
            /// <param name="storedHashData">Hash to match.</param>
            /// <returns></returns>
            private bool validateSha1HashData(string inputData, string storedHashData)
            {
                string inputHash = getSha1HashData(inputData);

                if (String.Compare(inputHash, storedHashData) == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

          

            /// <param name="hashFromPos">confirm the request has come from Evlator test </param>
            /// <param name="request">request recieved</param>
            /// <returns>bool</returns>
            private bool isEvlatorPos(string  hashFromPos, string request)
            {

                string txtWithKey = String.Format("{0},{1}", TILL_SHARED_KEY, request);
                if ( validateSha1HashData(txtWithKey, hashFromPos))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Turns the negative codes returned by sendReceiveData into text.
            /// </summary>
            public String errnoToString(int errno)
            {
                switch (errno)
                {
                    case -1:
                        return "Invalid Request";
                    case -2:
                        return "Access Denied";
                    case -3:
                        return "Till Timed Out";
                    case -4:
                        return "Port does not exist";
                    default:
                        return String.Format("Unknown error {0}",errno);
                }
            }

        /// <summary>
        /// Method to send command and get response synchronously to and from main Teller application.
        /// </summary>
        /// <param name="portName">pipe as com port name</param>
        /// <param name="response">response string</param>
        /// <param name="request">request string</param>
        /// <param name="timeout">timeout in milliseconds to wait for the response to start arriving</param>
        /// <returns> int 0 success and -1,-2,-3,-4</returns>
        public int sendReceiveData(string portName, StringBuilder response, string request, int timeout)
        {
            //convert from string to bytes
            byte[] requestAsByteArray = System.Text.Encoding.UTF8.GetBytes(request);

            // Create a new SerialPort object.
            #region SerialPort part

            int baudRate = 115200; //default with 8 bit
            Parity parity = Parity.None;
            int dataBits = 8;
            StopBits stopBits = StopBits.One;

            SerialPort serialPort = new SerialPort(portName, baudRate, parity, dataBits, stopBits);

            try
            {
                //open serial port
                serialPort.Open();
            }
            catch (IOException)
            {
                // Only IOException maps to -4; other exceptions from Open reach the caller.
                return -4;
            }
            
            //cleans rx input buffer
            serialPort.DiscardInBuffer();
            //cleans out tx output buffer
            serialPort.DiscardOutBuffer();

            //send request to Teller main PRG Via the serial port
            serialPort.Write(requestAsByteArray, 0, requestAsByteArray.Length);
            #endregion

            // A separate Till is used only as a stopwatch; its own timedout flag ends the wait,
            // and this method sets ret itself on every path.
            Till tmrVal = new Till();

            tmrVal.Start(timeout);

            // The timeout covers only the wait for the first byte; once anything arrives, ReadLine
            // waits for the full line.
            while (serialPort.BytesToRead == 0 && !tmrVal.timedout)
            {
                    ;
            }

            if (serialPort.BytesToRead > 0)
            {
                //get response from serial port via our pipe response
                string responseString = serialPort.ReadLine();
                // The reply must be exactly "payload|hash"; a payload containing '|' gives more
                // than two parts and returns -1.
                string[] receivedResponse = responseString.Split('|');
                if (receivedResponse.Length != 2)
                {
                    //invalid reponse
                    response.Append("1");
                    tmrVal.tmrComm.Dispose();
                    serialPort.Close();
                    return -1;
                }
                // The hash is checked against the request that was sent, not the returned payload:
                // for request "ABC" it is SHA1 of "<key>,ABC".
                if (isEvlatorPos(receivedResponse[1], request))
                {
                    //access OK
                    response.Append(receivedResponse[0]);                   
                    ret = 0;
                }
                else
                {
                    //Access Denied 
                    response.Append("1");
                    ret = -2;
                }
            }

            else
            {
                //got no response, Teller timed out

                //assign timedout response

                ret= -3;
                response.Append("1");

                //inform Teller Main to dispose socket
                byte[] feedback = System.Text.Encoding.UTF8.GetBytes("-3");
                // Tells the other end this request was abandoned.
                serialPort.Write(feedback, 0, feedback.Length);

                
            }
            tmrVal.tmrComm.Dispose();
            serialPort.DiscardInBuffer();
            serialPort.DiscardOutBuffer();
                
            //close the port
            serialPort.Close();
            return ret;
        }
             
    }


}
