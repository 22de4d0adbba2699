/*
 * Runs one request against a payment device on a worker thread. Run stores the packet and starts
 * Process. A terminal request goes straight to the GUI over TCP. Any other request is encoded with
 * DecoderSA, framed by TransportSA and sent over RS232 or IP, chosen from DeviceParameters.
 * Process then reads device packets in a loop and acts on them until a final packet arrives: it
 * opens, closes, writes to or reads from outgoing TCP host connections, builds SSL streams from
 * certificates and keys the device supplies, or forwards GUI requests. Status, Flag, tcpClients,
 * certStore and rsaConnector carry state between the calling thread and the loop, and between loop
 * passes.
 */
using System;
using System.Xml;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Diagnostics;
using DualConnectorSSL;

namespace DualConnector
{
    /// <summary>
    /// Owns one device exchange: the worker thread, the device transport, the relayed host sockets
    /// and a short-lived RSA key pair. Callers start it with Run, poll Status until it reads END,
    /// then collect the result with GetResponse; Dispose closes the sockets that are still open.
    /// </summary>
    class ProcessDevice : IDisposable
    {
        private const uint CRYPT_EXPORTABLE = 0x00000001;
        private const uint CRYPT_USER_PROTECTED = 0x00000002;
        private const uint CRYPT_MACHINE_KEYSET = 0x00000020;
        private const uint CRYPT_USER_KEYSET = 0x00001000;
        private const uint CERT_KEY_PROV_INFO_PROP_ID = 2;
        private const uint X509_ASN_ENCODING = 0x00000001;
        private const uint PKCS_7_ASN_ENCODING = 0x00010000;
        private const uint RSA_CSP_PUBLICKEYBLOB = 19;

        /// <summary>
        /// Outcome of the latest Process run. Run resets it to OK, so after Status reaches END it
        /// describes only the most recent request.
        /// </summary>
        public enum ERROR
        {
            OK = 0,
            ERR_REQUEST,
            ERR_DEVICE_CONNECT,
            ERR_DEVICE_EXCHANGE
        }
        /// <summary>
        /// Set from outside the worker thread; DISPOSED makes the receive loop in Process stop at
        /// its next check, including during the polled wait for the first packet.
        /// </summary>
        public enum FLAG
        {
            NO_ACKED = 0,
            ACKED = 1,
            DISPOSED = 2
        }

        /// <summary>
        /// Moves from INIT (constructor) to WORK (Process starts), to ACTIVE (first device packet
        /// that is not keep-alive), and then to END on every exit path or when Stop is called.
        /// </summary>
        public enum STATUS
        {
            INIT=0,
            WORK,
            ACTIVE,
            END
        }

        /// <summary>
        /// Element names for the XML exchanged with the GUI in ProcessGUI: the request carries
        /// type, data, an optional adata and timeout, and the reply is read from response/data and
        /// response/adata.
        /// </summary>
        private const string NameNodeRequest = "request";
        private const string NameNodeResponse = "response";
        private const string NameNodeType = "type";
        private const string NameNodeData = "data";
        private const string NameNodeAData = "adata";
        private const string NameNodeTimeout = "timeout";

        /// <summary>
        /// Markers searched for in the certificate text the device sends: CC: and CA: mark where
        /// the client and CA certificate blocks start, PK is the PEM header of a block turned into
        /// bytes by DecoderSA.String2ByteArray rather than Base64, and the two key labels are the
        /// headers AppendPrivateKey tries in turn.
        /// </summary>
        private const string clientcertId = "CC:";
        private const string CACertId = "CA:";
        private const string certificate = "CERTIFICATE";
        private const string PrivateKey = "PRIVATE KEY";
        private const string PKCS = "PK";
        private const string RSAPrivateKey = "RSA PRIVATE KEY";

        /// <summary>
        /// PEM armour templates; {0} takes a header, so with CERTIFICATE GetPEMdata looks for
        /// -----BEGIN CERTIFICATE----- and the matching END line.
        /// </summary>
        private const string beginCert = "-----BEGIN {0}-----";
        private const string endCert = "-----END {0}-----";

        /// <summary>
        /// A new thread is created on each Run. Nothing joins it, so completion can only be seen
        /// through Status.
        /// </summary>
        Thread proc;
        public readonly DeviceParameters param;

        /// <summary>
        /// SArequest is set by Run and read by Process. SAresponse stays null until a final device
        /// packet or the GUI path fills it, and GetResponse copies nothing while it is null.
        /// </summary>
        SAPacket SArequest;
        SAPacket SAresponse;
        public STATUS Status { get; private set; }
        /// <summary>
        /// Public setter so the owner can set DISPOSED and make the worker loop stop; the loop only
        /// ever reads this flag.
        /// </summary>
        public FLAG Flag { get; set; }
        public ERROR Error { get; private set; }
        /// <summary>
        /// Returns false when no parameters were supplied, rather than throwing.
        /// </summary>
        public bool IsTerminal
        { get { return param != null && param.TypeDevice == DeviceParameters.Type.TERMINAL; } }

        /// <summary>
        /// Outgoing TCP connections opened on the device's behalf. OpenHostConnection creates the
        /// list on first use; the write, read and SSL commands share it; CloseTcpConnections
        /// empties it at the end of Process and in Dispose.
        /// </summary>
        List<OutputClient> tcpClients;
        /// <summary>
        /// Framing layer over the open device link. It is only created after the link opens, so
        /// Dispose must check it for null.
        /// </summary>
        TransportSA tranSA;
        /// <summary>
        /// SSL settings for host connections: SslCertName overrides the server name taken from the
        /// client certificate, and CheckCertName is passed through to CreateSslStream.
        /// </summary>
        readonly OutputParameters paramOut;
        /// <summary>
        /// Key pair whose public half is sent to the device. The next SSL_FILE_PKCS12 command with
        /// mode1 1 or 2 decrypts with it and then clears it, so one key pair unwraps at most one
        /// secret.
        /// </summary>
        RSACryptoServiceProvider rsaConnector;

        /// <summary>
        /// Starts nothing. tcpClients and rsaConnector stay null until the device asks for a host
        /// connection or a key exchange.
        /// </summary>
        public ProcessDevice(DeviceParameters prms, OutputParameters outParams)
        {
            proc = null;
            param = prms;
            Status = STATUS.INIT;
            Error = ERROR.OK;
            Flag = FLAG.NO_ACKED;
            SAresponse = null;
            tranSA = null;
            paramOut = outParams;
        }

        /// <summary>
        /// Closes the SSL stream when one exists, otherwise the raw TcpClient. Exceptions are
        /// swallowed per client, so one failed close does not stop the rest. The list is cleared
        /// but kept for reuse.
        /// </summary>
        private void CloseTcpConnections()
        {
            if (tcpClients != null)
            {
                foreach (OutputClient client in tcpClients)
                {
                    try
                    {
                        if (client.SecurityStream != null)
                        {
                            client.SecurityStream.Close();
                            client.SecurityStream.Dispose();
                        }
                        else if (client.Client != null)
                            client.Client.Close();
                    }
                    catch
                    { }
                }
                tcpClients.Clear();
            }
        }
        /// <summary>
        /// Closes the device transport only while Process has not reached END; host sockets are
        /// closed in every case. Dispose changes neither Status nor Flag, so the worker loop stops
        /// only through Stop or Flag = DISPOSED.
        /// </summary>
        public void Dispose()
        {
            Trace.TraceInformation("Dispose ProcessDevice. Status: {0}", Status.ToString());
            if (Status != STATUS.END)
            {
                if (tranSA != null)
                {
                    tranSA.CloseConnection();
                }
            }
            CloseTcpConnections();
        }
        /// <summary>
        /// Resets Error but not Status. WORK is set inside Process on the new thread, so just after
        /// Run returns Status may still show the previous run's END.
        /// </summary>
        public void Run(SAPacket packRequest)
        {
            SArequest = packRequest;
            Error = ERROR.OK;
            proc = new Thread(Process);
            proc.Start();
        }

        private void Process()
        {
            Status = STATUS.WORK;

            // A terminal request needs no device: it goes straight to the GUI, and the GUI reply
            // becomes SAresponse.
            if (SArequest.OperationCode == DecoderSA.OPER_TERMINAL_REQUEST)
            {
                ProcessGUI(SArequest, out SAresponse);
                
                Error = ERROR.OK;
                Status = STATUS.END;
                return;
            }


            DecoderSA sa = new DecoderSA();
            // FillRequest fails only on a null argument or a packet that is not an SAPacket.
            if (FillRequest(SArequest, sa) !=0)
            {
                Error = ERROR.ERR_REQUEST;
                Status = STATUS.END;
                return;
            }
            sa.TraceFields();

            // MakeBody serialises the fields, and GetTransportPacket wraps that body in the
            // framing that TransportSA.WritePacket sends.
            byte[] binBody;
            sa.MakeBody(out binBody);
            byte[] trBytes;
            TransportSA.GetTransportPacket(binBody, out trBytes);

            // Only COM and IP links are built; any other Connect value leaves net null and ends
            // the run with ERR_DEVICE_CONNECT.
            INetwork net = null;

            if (param.Connect == DeviceParameters.Connection.COM)
                net = new RS232();
            else if (param.Connect == DeviceParameters.Connection.IP)
                net = new IP();

            if(net == null)
            {
                Trace.TraceWarning("Unsupported connect");
                Error = ERROR.ERR_DEVICE_CONNECT;
                Status = STATUS.END;
                return;
            }
            string sErr;

            // Open runs only if Init succeeded, because || short-circuits. Either failure reads
            // the error text from net and closes it before returning.
            if (net.Init(param) != 0 || net.Open(null)!=0)
            {
                net.GetError(out sErr);
                Trace.TraceWarning(sErr);
                Error = ERROR.ERR_DEVICE_CONNECT;
                Status = STATUS.END;
                net.Close();
                return;
            }
            // The ACK wait and the packet wait both come from the device parameters, in
            // milliseconds.
            tranSA = new TransportSA(net);
            tranSA.SetParameters(param.waitACKms, param.waitPacketms);
            TransportSA.Error terr = tranSA.WritePacket(trBytes);
            if (terr != TransportSA.Error.OK)
            {
                sErr = TransportSA.GetErrorDescription(terr);
                Trace.TraceWarning(sErr);
                Error = ERROR.ERR_DEVICE_EXCHANGE;
                Status = STATUS.END;
                net.Close();
                return;
            }
            // certStore and daResp live for the whole loop, so certificates or PKCS#12 data from
            // one SSL command are still there for the next. daResp is cleared at the top of each
            // pass so stale fields never leak into a new packet.
            CertLocalStore certStore = new CertLocalStore();
            DecoderSA daResp = new DecoderSA();
            // The first read uses ReceivePacketStart plus polling, so Stop or DISPOSED can
            // interrupt the wait for the first packet. Later reads use ReceivePacket directly.
            bool bStrt = true;

            while (Status != STATUS.END && Flag != FLAG.DISPOSED)
            {
                daResp.Clear();
                // Starting at ERR_PROCESS_READ keeps the poll below running. If ReceivePacketStart
                // fails, error2 keeps this value and the pass ends in the error branch further
                // down.
                TransportSA.Error error2 = TransportSA.Error.ERR_PROCESS_READ;
                if (bStrt)
                {
                    bStrt = false;
                    bool blStartOk = false;
                    if (tranSA.ReceivePacketStart(daResp) == (int)TransportSA.Error.OK)
                    {
                        // Polls every 30 ms while ReceiveCheck(false) reports a packet still being
                        // read. If a stop arrives meanwhile, ReceiveCheck is called once with true
                        // and the outer loop is left without treating any data as a response.
                        while (error2 == TransportSA.Error.ERR_PROCESS_READ)
                        {
                            Thread.Sleep(30);
                            error2 = tranSA.ReceiveCheck(false);
                            if (Status == STATUS.END || Flag == FLAG.DISPOSED)
                            {
                                error2 = tranSA.ReceiveCheck(true);
                                blStartOk = true;
                                break;
                            }
                        }
                        // Leaving here falls through to the normal cleanup at the end of Process,
                        // so a cancelled first wait finishes with Error OK and SAresponse still
                        // null.
                        if (blStartOk)
                            break;
                    }
                }
                else
                    error2 = tranSA.ReceivePacket(daResp);

                // WAIT is treated like OK: the decoded fields are acted on in the same way.
                if (error2 == TransportSA.Error.OK || error2 == TransportSA.Error.WAIT)
                {
                    daResp.TraceFields();
                    // Keep-alive packets are dropped. continue re-tests the loop condition and
                    // leaves Status unchanged, so it is not yet ACTIVE.
                    if (daResp.GetFieldInt(DecoderSA.ESAField.SAF_OPER_ID) == DecoderSA.OPER_KEEP_ALIVE)
                        continue;
                    Status = STATUS.ACTIVE;

                    // SSL relay commands: mode2 picks the action and mode1 the variant. If a mode
                    // field is missing or mode2 is unknown, blError stays true and the packet
                    // falls through to become the final response, ending the exchange.
                    if(daResp.GetFieldInt(DecoderSA.ESAField.SAF_OPER_ID) == DecoderSA.OPER_SSL_CONNECTION)
                    {
                        bool blError = false;
                        if (daResp.GetField(DecoderSA.ESAField.SAF_CMD_MODE1) != null &&
                           daResp.GetField(DecoderSA.ESAField.SAF_CMD_MODE2) != null)
                        {
                            int mode1 = daResp.GetFieldInt(DecoderSA.ESAField.SAF_CMD_MODE1);
                            int mode2 = daResp.GetFieldInt(DecoderSA.ESAField.SAF_CMD_MODE2);

                            switch (mode2)
                            {
                                case DecoderSA.SSL_OPEN_HOST: //mode2
                                    {
                                        // FILE_DATA carries the host list as text in code page
                                        // 1251, in the form ParseIpAddresses expects.
                                        string sIP = Encoding.GetEncoding(1251).GetString(DecoderSA.String2ByteArray(daResp.GetField(DecoderSA.ESAField.SAF_FILE_DATA)));
                                        var lIP = ParseIpAddresses(sIP);
                                        DecoderSA reqSa2 = new DecoderSA();
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_OPER_ID, DecoderSA.OPER_SSL_CONNECTION);
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_CMD_MODE2, mode2);
                                        // Close replies 0 when every matched connection closed
                                        // without error and 1 otherwise, including when the host
                                        // list did not parse.
                                        if (mode1 == DecoderSA.SSL_CLOSE_CONECTION)
                                        {
                                            bool blCloseOk = CloseHostConnection(lIP);
                                            reqSa2.SetField(DecoderSA.ESAField.SAF_RESULT, blCloseOk ? 0 : 1);
                                        }
                                        else
                                        {                                         
                                            // Certificate text comes from ADDITIONAL_TRX_DATA,
                                            // which sets blPKCS, or failing that from PULSAR_TAGS;
                                            // with neither, sCerts stays null and no certificates
                                            // are loaded.
                                            byte[] bcert = daResp.GetFieldBin(DecoderSA.ESAField.SAF_ADDITIONAL_TRX_DATA);
                                            string sCerts = null;
                                            bool blPKCS = false;
                                            if(bcert!=null && bcert.Length>0)
                                            {
                                                sCerts = Encoding.GetEncoding(1251).GetString(bcert);
                                                blPKCS = true;
                                            }
                                            else
                                            {
                                                byte[] bPulsarTags = daResp.GetFieldBin(DecoderSA.ESAField.SAF_PULSAR_TAGS);
                                                if (bPulsarTags != null && bPulsarTags.Length > 0)
                                                    sCerts = Encoding.GetEncoding(1251).GetString(bPulsarTags);
                                            }

                                            // bCreateCC ends up true only when the text came from
                                            // ADDITIONAL_TRX_DATA and FillCertCollection
                                            // succeeded. bCreatePKCS is true when PKCS#12 bytes
                                            // sit in certStore or the text did not come from
                                            // ADDITIONAL_TRX_DATA. Example: CC and CA blocks with
                                            // no PK block and no earlier PKCS#12 give true and
                                            // false, so SSL is built now and the result is 0.
                                            // Adding a PK block makes bCreatePKCS true, so the
                                            // result is 2 and a key pair is sent for the password.
                                            bool bCreateCC = false;
                                            if(!string.IsNullOrEmpty(sCerts))
                                                bCreateCC = FillCertCollection(sCerts, ref certStore);
                                            bCreateCC &= blPKCS;
                                            bool bCreatePKCS = certStore.cryptPKCS12cert != null || !blPKCS;
                                            // Connections are opened whatever the certificate
                                            // outcome; endpoints already connected are skipped
                                            // inside OpenHostConnection.
                                            bool blOpenOk = OpenHostConnection(lIP);
                                            int result = blOpenOk ? 0 : 1;
                                            // Result 2 is set only when the connections opened and
                                            // PKCS#12 data from ADDITIONAL_TRX_DATA still needs
                                            // its password.
                                            if (result == 0)
                                            {
                                                if (blPKCS)
                                                {
                                                    if (bCreatePKCS)
                                                        result = 2;
                                                }
                                            }
                                            reqSa2.SetField(DecoderSA.ESAField.SAF_RESULT, result);
                                            if(tcpClients!=null)
                                            {
                                                // Builds an SSL stream on every client in the list,
                                                // including ones opened by earlier commands.
                                                // Per-client failures are only logged and do not
                                                // change the result already set.
                                                if (bCreateCC && !bCreatePKCS)
                                                {
                                                   foreach (OutputClient item in tcpClients)
                                                   {
                                                       try
                                                       {
                                                            string sName = GetCertificationName(paramOut.SslCertName, certStore);
                                                            item.CreateSslStream(sName, certStore.certCollection, paramOut.CheckCertName);
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                           Trace.TraceError("Error Create SSL channel 1. {0}", ex.Message);
                                                       }
                                                   }
                                               }                                  
                                            }
                                            // A fresh 1024-bit pair replaces any earlier one, so
                                            // only the newest pair can decrypt the device's next
                                            // reply. The public modulus and exponent go back as
                                            // FILE_DATA and DATA_MD5, turned into text by
                                            // DecoderSA.ByteArray2String.
                                            if (bCreatePKCS)
                                            {
                                                if (rsaConnector != null)
                                                    rsaConnector.Clear();
                                                rsaConnector = new RSACryptoServiceProvider(1024);
                                                RSAParameters rsaPar = rsaConnector.ExportParameters(false);
                                                string sExp = DecoderSA.ByteArray2String(rsaPar.Exponent);
                                                string sModulus = DecoderSA.ByteArray2String(rsaPar.Modulus);
                                                Trace.TraceInformation("RSA open key: {0}", sModulus);
                                                Trace.TraceInformation("RSA Modulus: {0}", sExp);
                                                reqSa2.SetField(DecoderSA.ESAField.SAF_FILE_DATA, sModulus);
                                                reqSa2.SetField(DecoderSA.ESAField.SAF_DATA_MD5, sExp);
                                            }                                          
                                        }
                                        // The reply is framed the same way as the first request. A
                                        // failed write ends the run with ERR_DEVICE_EXCHANGE and
                                        // closes the transport.
                                        reqSa2.TraceFields();
                                        byte[] binBody2;
                                        reqSa2.MakeBody(out binBody2);
                                        byte[] trBytes2;
                                        TransportSA.GetTransportPacket(binBody2, out trBytes2);

                                        terr = tranSA.WritePacket(trBytes2);
                                        if (terr != TransportSA.Error.OK)
                                        {
                                            sErr = TransportSA.GetErrorDescription(terr);
                                            Trace.TraceWarning(sErr);
                                            Error = ERROR.ERR_DEVICE_EXCHANGE;
                                            Status = STATUS.END;
                                            tranSA.CloseConnection();
                                            return;
                                        }
                                    }
                                    break;
                                case DecoderSA.SSL_WRITE_TO_HOST: //mode2
                                    {
                                        DecoderSA reqSa2 = new DecoderSA();
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_OPER_ID, DecoderSA.OPER_SSL_CONNECTION);
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_CMD_MODE2, mode2);
                                        bool blSuccess = false;
                                        // mode1 0 sends the FILE_DATA bytes to every host
                                        // connection; any other mode1 reads from the hosts
                                        // instead.
                                        if(mode1 == 0)
                                        {
                                            string sDatas = daResp.GetField(DecoderSA.ESAField.SAF_FILE_DATA);
                                            byte[] binRemData = DecoderSA.String2ByteArray(sDatas);
                                            // With no data or no connections blSuccess stays false
                                            // and the device gets result 1. With data, one failed
                                            // write turns the result to 1 even if the other writes
                                            // succeeded.
                                            if (binRemData != null && tcpClients != null)
                                            {
                                                blSuccess = true;
                                                foreach (OutputClient item in tcpClients)
                                                {
                                                    try
                                                    {
                                                        item.Write(binRemData, 0, binRemData.Length);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string sError = "";
                                                        try
                                                        {
                                                            // The remote endpoint is read only for the log; if
                                                            // reading it throws, the log shows an empty name.
                                                            sError = item.Client.Client.RemoteEndPoint.ToString();
                                                        }
                                                        catch { }
                                                        Trace.TraceError("Error send to host {0}: {1}", sError, ex.Message);
                                                        blSuccess = false;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Takes bytes from the first connection that has any
                                            // available, once per command. Each idle connection
                                            // checked before it costs a 20 ms pause. If none has
                                            // data the result is 1 and FILE_DATA is left out.
                                            byte[] receivedData = null;
                                            // ?? makes a missing list behave like an empty one, so
                                            // no host connections simply means result 1.
                                            foreach (OutputClient item in tcpClients ?? new List<OutputClient>())
                                            {
                                                try
                                                {
                                                    int len = item.Client.Available;
                                                    if (len > 0)
                                                    {
                                                        receivedData = new byte[len];
                                                        // Read can return fewer bytes than Available
                                                        // reported, so the buffer is trimmed: Available 100
                                                        // with Read returning 60 sends 60 bytes.
                                                        int cnt = item.Read(receivedData, 0, receivedData.Length);
                                                        if (cnt < receivedData.Length)
                                                            Array.Resize(ref receivedData, cnt);
                                                        blSuccess = true;
                                                        break;
                                                    }
                                                    else
                                                        Thread.Sleep(20);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Trace.TraceError("Error send to host {0}: {1}", 
                                                        GetRemoteName(item), ex.Message);
                                                    blSuccess = false;
                                                }

                                            }
                                            if (receivedData != null)
                                                reqSa2.SetField(DecoderSA.ESAField.SAF_FILE_DATA, DecoderSA.ByteArray2String(receivedData));

                                        }
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_RESULT, blSuccess ? 0 : 1);

                                        reqSa2.TraceFields();
                                        byte[] binBody2;
                                        reqSa2.MakeBody(out binBody2);
                                        byte[] trBytes2;
                                        TransportSA.GetTransportPacket(binBody2, out trBytes2);

                                        terr = tranSA.WritePacket(trBytes2);
                                        if (terr != TransportSA.Error.OK)
                                        {
                                            sErr = TransportSA.GetErrorDescription(terr);
                                            Trace.TraceWarning(sErr);
                                            Error = ERROR.ERR_DEVICE_EXCHANGE;
                                            Status = STATUS.END;
                                            tranSA.CloseConnection();
                                            return;
                                        }
                                    }
                                        break;
                                case DecoderSA.SSL_FILE_PKCS12: //mode2
                                    {
                                        DecoderSA reqSa2 = new DecoderSA();
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_OPER_ID, DecoderSA.OPER_SSL_CONNECTION);
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_CMD_MODE2, mode2);
                                        int result = 1;
                                        // mode1 0 stores the PKCS#12 bytes and parses them with an
                                        // empty password. A parse result of 2 sends a fresh key
                                        // pair as in the open-host path; 0 builds SSL streams; any
                                        // other value is sent back to the device unchanged.
                                        if (mode1 == 0)
                                        {
                                            certStore.cryptPKCS12cert = daResp.GetFieldBin(DecoderSA.ESAField.SAF_FILE_DATA);
                                            result = certStore.ParsePKCS12("");
                                            if(result == 2)
                                            {
                                                if (rsaConnector != null)
                                                    rsaConnector.Clear();
                                                rsaConnector = new RSACryptoServiceProvider(1024);
                                                RSAParameters rsaPar = rsaConnector.ExportParameters(false);
                                                string sExp = DecoderSA.ByteArray2String(rsaPar.Exponent);
                                                string sModulus = DecoderSA.ByteArray2String(rsaPar.Modulus);
                                                Trace.TraceInformation("RSA open key: {0}", sModulus);
                                                Trace.TraceInformation("RSA Modulus: {0}", sExp);
                                                reqSa2.SetField(DecoderSA.ESAField.SAF_FILE_DATA, sModulus);
                                                reqSa2.SetField(DecoderSA.ESAField.SAF_DATA_MD5, sExp);
                                            }
                                            else if (result == 0)
                                            {
                                                // Starts at 1 and becomes 0 once any client gets an
                                                // SSL stream.
                                                result = 1;
                                                foreach (OutputClient item in tcpClients)
                                                {
                                                    try
                                                    {
                                                        string sName = GetCertificationName(paramOut.SslCertName, certStore);
                                                        item.CreateSslStream(sName, certStore.certCollection, paramOut.CheckCertName);
                                                        result = 0;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Trace.TraceError("Error Create SSL channel 1. {0}", ex.Message);
                                                    }
                                                }
                                            }
                                        }
                                        else if(mode1 == 1)
                                        {
                                            // mode1 1 carries the RSA-encrypted PFX password. It
                                            // must be exactly 128 bytes, the size of one block for
                                            // a 1024-bit key (1024 / 8 = 128).
                                            result = 1;
                                            byte[] bbpwd = daResp.GetFieldBin(DecoderSA.ESAField.SAF_FILE_DATA);
                                            if (bbpwd.Length != 128)
                                                Trace.TraceWarning("Bad length encrypt data!");
                                            else
                                            {
                                                try
                                                {
                                                    if (rsaConnector != null)
                                                    {
                                                        // false selects PKCS#1 v1.5 padding rather than
                                                        // OAEP. The key pair is cleared right after use, so
                                                        // a second encrypted message needs a new pair from
                                                        // the device flow.
                                                        byte[] pwd = rsaConnector.Decrypt(bbpwd, false);
                                                        rsaConnector.Clear();
                                                        rsaConnector = null;
                                                        if (pwd != null)
                                                        {
                                                            Trace.TraceInformation("Password PFX decrypted. Length {0}", pwd.Length);
                                                            string password = Encoding.GetEncoding(1251).GetString(pwd);
                                                            foreach (OutputClient item in tcpClients)
                                                            {
                                                                try
                                                                {
                                                                    // ParsePKCS12 runs inside the per-client loop, once
                                                                    // for each connection. The result becomes 0 if any
                                                                    // client gets an SSL stream.
                                                                    int cf = certStore.ParsePKCS12(password);
                                                                    if(cf == 0)
                                                                    {
                                                                        string sName = GetCertificationName(paramOut.SslCertName, certStore);
                                                                        item.CreateSslStream(sName, certStore.certCollection, paramOut.CheckCertName);
                                                                        result = 0;
                                                                    }
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    Trace.TraceError("Error Create SSL channel 2. {0}", ex.Message);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                        Trace.TraceError("RSA provider null!");
                                                }
                                                catch (Exception ex)
                                                {
                                                    Trace.TraceError("Error parse PFX and Create SSL channel (3). {0}", ex.Message);
                                                }
                                            }

                                        }
                                        else if (mode1 == 2)
                                        {
                                            // mode1 2 carries a 3DES key wrapped with the RSA key
                                            // in DATA_MD5 and the private key text, encrypted with
                                            // that 3DES key, in FILE_DATA. The wrapped key has the
                                            // same 128-byte length rule as mode1 1.
                                            result = 1;
                                            byte[] bbpwd = daResp.GetFieldBin(DecoderSA.ESAField.SAF_DATA_MD5);
                                            if (bbpwd.Length != 128)
                                                Trace.TraceWarning("Bad length encrypt data!(3DES)");
                                            else
                                            {
                                                try
                                                {
                                                    if (rsaConnector != null)
                                                    {
                                                        byte[] pwd = rsaConnector.Decrypt(bbpwd, false);
                                                        rsaConnector.Clear();
                                                        rsaConnector = null;
                                                        if (pwd != null)
                                                        {
                                                            Trace.TraceInformation("Key 3DES decrypted. Length {0}", pwd.Length);
                                                            byte[] keyPrivate = daResp.GetFieldBin(DecoderSA.ESAField.SAF_FILE_DATA);
                                                            
                                                            // The key size follows the decrypted length: 16
                                                            // bytes give 128 bits and 24 bytes give 192. ECB
                                                            // ignores the zero IV. Zeros padding means no
                                                            // padding is checked or removed during decryption.
                                                            TripleDESCryptoServiceProvider desCrypto = new TripleDESCryptoServiceProvider();
                                                            desCrypto.KeySize = pwd.Length * 8;
                                                            desCrypto.Key = pwd;
                                                            desCrypto.IV = new byte[8];
                                                            desCrypto.Mode = CipherMode.ECB;
                                                            desCrypto.Padding = PaddingMode.Zeros;

                                                            MemoryStream memStreamDecrypted = new MemoryStream();
                                                            CryptoStream decryptStream = new CryptoStream(memStreamDecrypted, desCrypto.CreateDecryptor(), CryptoStreamMode.Write);
                                                            try
                                                            {
                                                                decryptStream.Write(keyPrivate, 0, keyPrivate.Length);
                                                                decryptStream.FlushFinalBlock();
                                                                decryptStream.Close();
                                                            }
                                                            finally
                                                            {
                                                                if (decryptStream!=null)
                                                                    ((IDisposable)decryptStream).Dispose();
                                                            }
                                                            // Decryption runs through a CryptoStream into
                                                            // memory; FlushFinalBlock must come before ToArray
                                                            // so the last block is included.
                                                            byte[] decReqBody = memStreamDecrypted.ToArray();
                                                            memStreamDecrypted.Close();
                                                            ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                                                            string sdec = enc.GetString(decReqBody);
                                                            // Removes the NULs left by zero padding. For
                                                            // example, 1000 bytes of key text padded to 1008
                                                            // lose their 8 trailing NULs here.
                                                            string sKey = sdec.TrimEnd(new char[] { '\0' });
                                                            
                                                            // The key is attached to the client certificate
                                                            // first. SSL is then built only on clients that are
                                                            // still connected, and the result is 0 if at least
                                                            // one of them succeeds.
                                                            if (AppendPrivateKey(sKey, ref certStore))
                                                            {
                                                                foreach (OutputClient item in tcpClients)
                                                                {
                                                                    try
                                                                    {
                                                                        if(item.Client.Connected)
                                                                        {
                                                                            string sName = GetCertificationName(paramOut.SslCertName, certStore);
                                                                            item.CreateSslStream(sName, certStore.certCollection, paramOut.CheckCertName);
                                                                            result = 0;
                                                                        }
                                                                        
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Trace.TraceError("Error Create SSL channel 4. {0}", ex.Message);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Trace.TraceError("Error parse private key and Create SSL channel (5). {0}", ex.Message);
                                                }

                                            }

                                        }
                                        // Result 1 stands for any mode1 not handled above and for
                                        // every failed step.
                                        reqSa2.SetField(DecoderSA.ESAField.SAF_RESULT, result);

                                        reqSa2.TraceFields();
                                        byte[] binBody2;
                                        reqSa2.MakeBody(out binBody2);
                                        byte[] trBytes2;
                                        TransportSA.GetTransportPacket(binBody2, out trBytes2);

                                        terr = tranSA.WritePacket(trBytes2);
                                        if (terr != TransportSA.Error.OK)
                                        {
                                            sErr = TransportSA.GetErrorDescription(terr);
                                            Trace.TraceWarning(sErr);
                                            Error = ERROR.ERR_DEVICE_EXCHANGE;
                                            Status = STATUS.END;
                                            tranSA.CloseConnection();
                                            return;
                                        }
                                    }
                                    break;
                                default:
                                    // An unknown mode2 is not answered; the packet becomes the
                                    // final response below.
                                    blError = true;
                                    break;
                            }

                        }
                        else
                            blError = true;
                        // A handled SSL command keeps the exchange going; the device decides when
                        // to send its final packet.
                        if (!blError)
                            continue;
                    }

                    // A GUI request from the device mid-exchange: it is forwarded to the GUI, the
                    // answer is encoded back into a device packet, and the loop continues.
                    if (daResp.GetFieldInt(DecoderSA.ESAField.SAF_OPER_ID) == DecoderSA.OPER_TERMINAL_REQUEST)
                    {
                        DecoderSA reqSa2 = new DecoderSA();
                        SAPacket resp2;
                        SAPacket req2 = new SAPacket();
                        FillResponse(req2, daResp);
                        ProcessGUI(req2, out resp2);

                        // ProcessGUI always returns a packet, so FillRequest succeeds here and its
                        // return value is not needed.
                        FillRequest(resp2, reqSa2);
                        reqSa2.TraceFields();

                        byte[] binBody2;
                        reqSa2.MakeBody(out binBody2);
                        byte[] trBytes2;
                        TransportSA.GetTransportPacket(binBody2, out trBytes2);

                        terr = tranSA.WritePacket(trBytes2);
                        if (terr != TransportSA.Error.OK)
                        {
                            sErr = TransportSA.GetErrorDescription(terr);
                            Trace.TraceWarning(sErr);
                            Error = ERROR.ERR_DEVICE_EXCHANGE;
                            Status = STATUS.END;
                            tranSA.CloseConnection();
                            return;
                        }
                        else
                            continue;

                    }

                    // Any other packet is the final response; leaving the loop runs the normal
                    // cleanup.
                    SAresponse = new SAPacket();
                    FillResponse(SAresponse, daResp);
                    break;
                }
                else
                {
                    // A read failure ends the run with ERR_DEVICE_EXCHANGE after closing the link.
                    // Host connections are left for Dispose to close.
                    sErr = TransportSA.GetErrorDescription(error2);
                    Trace.TraceWarning(sErr);
                    Error = ERROR.ERR_DEVICE_EXCHANGE;
                    Status = STATUS.END;
                    net.Close();
                    return;
                }
            }

            // Reached on a final response, on Stop, or on DISPOSED; every one of these paths
            // reports Error OK.
            tranSA.CloseConnection();
            net.Dispose();

            CloseTcpConnections();

            Error = ERROR.OK;
            Status = STATUS.END;
        }

        /// <summary>
        /// Echoes the operation code, STAN, terminal id and command mode back with CommandResult 3.
        /// That value stays when no GUI address is configured or the exchange throws.
        /// </summary>
        private void ProcessGUI(SAPacket req, out SAPacket response)
        {          
            response = new SAPacket();
            response.OperationCode = req.OperationCode;
            response.TerminalTrxID = req.TerminalTrxID;
            response.TerminalID = req.TerminalID;
            response.CommandMode = req.CommandMode;
            response.CommandResult = 3;
            if (param.ipAddressGUI == null)
                return;

            // A command mode below 1 is sent as type 1.
            int mode = req.CommandMode;
            if (mode < 1)
                mode = 1;

            try
            {
                // Builds <request> with child elements type, data, an optional adata and timeout,
                // sends it to the GUI as code page 1251 bytes, and waits for one reply.
                XmlDocument request = new XmlDocument();
                XmlNode node = request.CreateElement(NameNodeRequest);
                request.AppendChild(node);

                XmlNode typeNode = request.CreateElement(NameNodeType);
                typeNode.InnerText = mode.ToString();
                node.AppendChild(typeNode);

                XmlNode dataNode = request.CreateElement(NameNodeData);
                dataNode.InnerText = req.CashierRequest;
                node.AppendChild(dataNode);

                if(!string.IsNullOrEmpty(req.CashierResponse))
                {
                    XmlNode  dataNode2 = request.CreateElement(NameNodeAData);
                    dataNode2.InnerText = req.CashierResponse;
                    node.AppendChild(dataNode2);
                }

                XmlNode timeoutNode = request.CreateElement(NameNodeTimeout);
                // A card wait timeout of zero or less is sent as 30.
                timeoutNode.InnerText = (req.CardWaitTimeout > 0) ? req.CardWaitTimeout.ToString() : "30";
                node.AppendChild(timeoutNode);

                Byte[] data = Encoding.GetEncoding(1251).GetBytes(request.InnerXml);
                TcpClient clientTcp = new TcpClient();
                clientTcp.Connect(param.ipAddressGUI);
                clientTcp.GetStream().Write(data, 0, data.Length);

                // Checks every 100 ms while the socket is alive. The first time data is available,
                // the whole reply is loaded as one XML document and the loop ends; if the GUI
                // closes without answering, the result stays 3.
                while (IP.IsSocketLive(clientTcp))
                {
                    if (clientTcp.Available > 0)
                    {
                        XmlDocument respDoc = new XmlDocument();
                        // A null XmlResolver stops the parser from fetching external entities or
                        // DTDs named in the reply.
                        respDoc.XmlResolver = null;
                        respDoc.Load(clientTcp.GetStream());
                        XmlNode respNode = respDoc.SelectSingleNode(NameNodeResponse);
                        if(respNode != null && !string.IsNullOrEmpty(respNode.InnerText))
                        {
                            dataNode = respNode.SelectSingleNode(NameNodeData);
                            if (dataNode != null && !string.IsNullOrEmpty(dataNode.InnerText))
                                response.CashierRequest = dataNode.InnerText;
                            timeoutNode = respNode.SelectSingleNode(NameNodeAData);
                            if (timeoutNode != null && !string.IsNullOrEmpty(timeoutNode.InnerText))
                                response.CashierResponse = timeoutNode.InnerText;
                        }

                        // Any reply counts as success unless data holds one of three numeric
                        // codes. 16 (0x10) gives result 2, 32 (0x20) gives 1 and 64 (0x40) gives
                        // 3, and each resets CashierRequest to "0". Other text, or no data, leaves
                        // the result at 0.
                        response.CommandResult = 0;
                        int val_resp;
                        if (int.TryParse(response.CashierRequest, out val_resp))
                        {
                            if (val_resp == 0x10)
                            {
                                response.CommandResult = 2;
                                response.CashierRequest = "0";
                            }
                            else if (val_resp == 0x20)
                            {
                                response.CommandResult = 1;
                                response.CashierRequest = "0";
                            }
                            else if (val_resp == 0x40)
                            {
                                response.CommandResult = 3;
                                response.CashierRequest = "0";
                            }
                            
                        }
                        
                        break;
                    }
                    Thread.Sleep(100);
                }
                clientTcp.Close();
            }
            catch (Exception e)
            {
                Trace.TraceError("Exchange GUI error:{0}", e.Message);
            }

        }


        /// <summary>
        /// Only flips Status. The worker loop sees it at its next check, between packets or in the
        /// first-packet poll.
        /// </summary>
        public void Stop()
        {
            Status = STATUS.END;
        }
        /// <summary>
        /// Copies into the caller's packet through CloneTo, and does nothing while there is no
        /// response yet.
        /// </summary>
        public void GetResponse(SAPacket packet)
        {
            if(SAresponse!=null && packet!=null)
                SAresponse.CloneTo(packet);
        }


        /// <summary>
        /// Copies packet fields into DecoderSA fields. Integer fields equal to INT_DUMMY are
        /// skipped so they are absent from the body, while string fields are always passed to
        /// SetField. Returns 0 on success, 1 on a null argument and 2 when the packet is not an
        /// SAPacket.
        /// </summary>
        private static int FillRequest(ISAPacket request, DecoderSA reqSA)
        {
            if (request == null || reqSA == null)
                return 1;
            SAPacket req = request as SAPacket;
            if (req == null)
                return 2;

            reqSA.SetField(DecoderSA.ESAField.SAF_TRX_AMOUNT, req.Amount);
            reqSA.SetField(DecoderSA.ESAField.SAF_TRX_ADD_AMOUNT, req.AdditionalAmount);
            reqSA.SetField(DecoderSA.ESAField.SAF_TRX_CURRENCY_CODE, req.CurrencyCode);
            reqSA.SetField(DecoderSA.ESAField.SAF_TRX_DATE_TIME_HOST, req.DateTimeHost);

            if (req.CardEntryMode != SAPacket.INT_DUMMY)
                reqSA.SetField(DecoderSA.ESAField.SAF_CARD_ENTRY_MODE, req.CardEntryMode);
            if (req.PINCodingMode != SAPacket.INT_DUMMY)
                reqSA.SetField(DecoderSA.ESAField.SAF_PIN_ENTRY_MODE, req.PINCodingMode);

            reqSA.SetField(DecoderSA.ESAField.SAF_PAN, req.PAN);
            reqSA.SetField(DecoderSA.ESAField.SAF_EXP_DATE, req.CardExpiryDate);
            reqSA.SetField(DecoderSA.ESAField.SAF_TRACK2_DATA, req.TRACK2);
            reqSA.SetField(DecoderSA.ESAField.SAF_AUTH_CODE, req.AuthorizationCode);
            reqSA.SetField(DecoderSA.ESAField.SAF_RRN, req.ReferenceNumber);
            reqSA.SetField(DecoderSA.ESAField.SAF_RESPONSE_CODE, req.ResponseCodeHost);
            reqSA.SetField(DecoderSA.ESAField.SAF_PIN_DATA, req.PinBlock);

            reqSA.SetField(DecoderSA.ESAField.SAF_WORK_KEY_PIN, req.PinKey);
            reqSA.SetField(DecoderSA.ESAField.SAF_WORK_KEY_MAC, req.WorkKey);
            reqSA.SetField(DecoderSA.ESAField.SAF_ADD_RESPONSE_DATA, req.TextResponse);
            reqSA.SetField(DecoderSA.ESAField.SAF_TRX_ORG_DATE_TIME, req.TerminalDateTime);

            if (req.TrxID != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_TRX_ID, req.TrxID);
            if (req.OperationCode != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_OPER_ID, req.OperationCode);
            if (req.TerminalTrxID != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_STAN, req.TerminalTrxID);
            reqSA.SetField(DecoderSA.ESAField.SAF_TERMINAL_ID, req.TerminalID);
            reqSA.SetField(DecoderSA.ESAField.SAF_MERCHANT_ID, req.MerchantID);

            reqSA.SetField(DecoderSA.ESAField.SAF_SETTL_DEB_AMN, req.DebitAmount);
            reqSA.SetField(DecoderSA.ESAField.SAF_SETTL_DEB_CNT, req.DebitCount);
            reqSA.SetField(DecoderSA.ESAField.SAF_SETTL_CRED_AMN, req.CreditAmount);
            reqSA.SetField(DecoderSA.ESAField.SAF_SETTL_CRED_CNT, req.CreditCount);

            if (req.OrigOperation != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_ORG_OPER_ID, req.OrigOperation);
            reqSA.SetField(DecoderSA.ESAField.SAF_MAC, req.MAC);
            if (req.Status != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_TRX_STATUS, req.Status);

            reqSA.SetField(DecoderSA.ESAField.SAF_TRACK2_DATA_MERCH, req.AdminTrack2);
            reqSA.SetField(DecoderSA.ESAField.SAF_PIN_DATA_MERCH, req.AdminPinBlock);
            reqSA.SetField(DecoderSA.ESAField.SAF_PAN_MERCH, req.AdminPAN);
            reqSA.SetField(DecoderSA.ESAField.SAF_EXP_DATE_MERCH, req.AdminCardExpiryDate);

            if (req.AdminCardEntryMode != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_TRACK2_MODE, req.AdminCardEntryMode);

            reqSA.SetField(DecoderSA.ESAField.SAF_SETT_DEB_VOID_AMN, req.VoidDebitAmount);
            reqSA.SetField(DecoderSA.ESAField.SAF_SETT_DEB_VOID_CNT, req.VoidDebitCount);
            reqSA.SetField(DecoderSA.ESAField.SAF_SETT_CRED_VOID_AMN, req.VoidCreditAmount);
            reqSA.SetField(DecoderSA.ESAField.SAF_SETT_CRED_VOID_CNT, req.VoidCreditCount);

            if (req.ProcessingFlag != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_PROCESSING_FLAG, req.ProcessingFlag);

            if (req.HostTrxID != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_STAN_HOST, req.HostTrxID);
            if (req.RecipientAddress != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_RECIPIENT_ADDRESS, req.RecipientAddress);
            if (req.CardWaitTimeout != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_CARD_TIMEOUT, req.CardWaitTimeout);

            // CommandMode, CommandMode2 and CommandResult map to CMD_MODE1, CMD_MODE2 and RESULT,
            // the fields the SSL and GUI branches of Process read.
            if (req.CommandMode != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_CMD_MODE1, req.CommandMode);
            if (req.CommandMode2 != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_CMD_MODE2, req.CommandMode2);
            if (req.CommandResult != SAPacket.INT_DUMMY) reqSA.SetField(DecoderSA.ESAField.SAF_RESULT, req.CommandResult);
            reqSA.SetField(DecoderSA.ESAField.SAF_DEVICE_SER_NUMBER, req.DeviceSerNumber);
            reqSA.SetField(DecoderSA.ESAField.SAF_FILE_DATA, req.FileData);
            reqSA.SetField(DecoderSA.ESAField.SAF_FORCED_REQUEST, req.CashierRequest);
            reqSA.SetField(DecoderSA.ESAField.SAF_FORCED_RESPONSE, req.CashierResponse);
            reqSA.SetField(DecoderSA.ESAField.SAF_ACCOUNT_TYPE, req.AccountType);
            reqSA.SetField(DecoderSA.ESAField.SAF_COMMODITY_CODE, req.CommodityCode);
            reqSA.SetField(DecoderSA.ESAField.SAF_PAYMENT_DETAILS, req.PaymentDetails);
            reqSA.SetField(DecoderSA.ESAField.SAF_PROVIDER_CODE, req.ProviderCode);
            reqSA.SetField(DecoderSA.ESAField.SAF_ADDITIONAL_TRX_DATA, req.AdditionalData);
            reqSA.SetField(DecoderSA.ESAField.SAF_RECEIPT_DATA, req.ReceiptData);

            return 0;
        }

        /// <summary>
        /// Copies every non-empty decoder field into the packet. Numeric fields are re-read through
        /// GetFieldInt, and empty fields are skipped so the packet keeps whatever value it already
        /// held. Returns 0 on success, 1 on a null argument and 2 when the packet is not an
        /// SAPacket.
        /// </summary>
        private static int FillResponse(ISAPacket response, DecoderSA decoder)
        {
            if (response == null || decoder == null)
                return 1;
            SAPacket resp = response as SAPacket;
            if (resp == null)
                return 2;

            // Casts every integer from SAF_TRX_AMOUNT up to, but not including, SAF_LAST; values
            // with no case below are ignored.
            for (int ind = (int)DecoderSA.ESAField.SAF_TRX_AMOUNT; ind < (int)DecoderSA.ESAField.SAF_LAST; ind++)
            {
                string sData = decoder.GetField((DecoderSA.ESAField)ind);
                if (string.IsNullOrEmpty(sData)) continue;

                switch ((DecoderSA.ESAField)ind)
                {
                    case DecoderSA.ESAField.SAF_TRX_AMOUNT:
                        response.Amount = sData;
                        break;
                    case DecoderSA.ESAField.SAF_TRX_ADD_AMOUNT:
                        response.AdditionalAmount = sData;
                        break;
                    case DecoderSA.ESAField.SAF_TRX_CURRENCY_CODE:
                        response.CurrencyCode = sData;
                        break;
                    case DecoderSA.ESAField.SAF_TRX_DATE_TIME_HOST:
                        response.DateTimeHost = sData;
                        break;
                    case DecoderSA.ESAField.SAF_CARD_ENTRY_MODE:
                        response.CardEntryMode = decoder.GetFieldInt(DecoderSA.ESAField.SAF_CARD_ENTRY_MODE);
                        break;
                    case DecoderSA.ESAField.SAF_PIN_ENTRY_MODE:
                        response.PINCodingMode = decoder.GetFieldInt(DecoderSA.ESAField.SAF_PIN_ENTRY_MODE);
                        break;
                    case DecoderSA.ESAField.SAF_PAN:
                        response.PAN = sData;
                        break;
                    case DecoderSA.ESAField.SAF_EXP_DATE:
                        response.CardExpiryDate = sData;
                        break;
                    case DecoderSA.ESAField.SAF_TRACK2_DATA:
                        response.TRACK2 = sData;
                        break;
                    case DecoderSA.ESAField.SAF_AUTH_CODE:
                        response.AuthorizationCode = sData;
                        break;
                    case DecoderSA.ESAField.SAF_RRN:
                        response.ReferenceNumber = sData;
                        break;
                    case DecoderSA.ESAField.SAF_RESPONSE_CODE:
                        response.ResponseCodeHost = sData;
                        break;
                    case DecoderSA.ESAField.SAF_PIN_DATA:
                        response.PinBlock = sData;
                        break;
                    
                    case DecoderSA.ESAField.SAF_WORK_KEY_PIN:
                        response.PinKey = sData;
                        break;
                    case DecoderSA.ESAField.SAF_WORK_KEY_MAC:
                        response.WorkKey = sData;
                        break;
                    case DecoderSA.ESAField.SAF_ADD_RESPONSE_DATA:
                        response.TextResponse = sData;
                        break;
                    case DecoderSA.ESAField.SAF_TRX_ORG_DATE_TIME:
                        response.TerminalDateTime = sData;
                        break;
                    case DecoderSA.ESAField.SAF_TRX_ID:
                        response.TrxID = decoder.GetFieldInt(DecoderSA.ESAField.SAF_TRX_ID);
                            break;
                    case DecoderSA.ESAField.SAF_OPER_ID:
                        response.OperationCode = decoder.GetFieldInt(DecoderSA.ESAField.SAF_OPER_ID);
                        break;
                    case DecoderSA.ESAField.SAF_STAN:
                        response.TerminalTrxID = decoder.GetFieldInt(DecoderSA.ESAField.SAF_STAN);
                        break;
                    case DecoderSA.ESAField.SAF_TERMINAL_ID:
                        response.TerminalID = sData;
                        break;
                    case DecoderSA.ESAField.SAF_MERCHANT_ID:
                        response.MerchantID = sData;
                        break;

                    case DecoderSA.ESAField.SAF_SETTL_DEB_AMN:
                        response.DebitAmount = sData;
                        break;
                    case DecoderSA.ESAField.SAF_SETTL_DEB_CNT:
                        response.DebitCount = sData;
                        break;

                    case DecoderSA.ESAField.SAF_SETTL_CRED_AMN:
                        response.CreditAmount = sData;
                        break;
                    case DecoderSA.ESAField.SAF_SETTL_CRED_CNT:
                        response.CreditCount = sData;
                        break;

                    case DecoderSA.ESAField.SAF_ORG_OPER_ID:
                        response.OrigOperation = decoder.GetFieldInt(DecoderSA.ESAField.SAF_ORG_OPER_ID);
                        break;

                    case DecoderSA.ESAField.SAF_MAC:
                        response.MAC = sData;
                        break;

                    case DecoderSA.ESAField.SAF_TRX_STATUS:
                        response.Status = decoder.GetFieldInt(DecoderSA.ESAField.SAF_TRX_STATUS);
                        break;

                    case DecoderSA.ESAField.SAF_TRACK2_DATA_MERCH:
                        response.AdminTrack2 = sData;
                        break;
                    case DecoderSA.ESAField.SAF_PIN_DATA_MERCH:
                        response.AdminPinBlock = sData;
                        break;
                    case DecoderSA.ESAField.SAF_PAN_MERCH:
                        response.AdminPAN = sData;
                        break;
                    case DecoderSA.ESAField.SAF_EXP_DATE_MERCH:
                        response.AdminCardExpiryDate = sData;
                        break;

                    case DecoderSA.ESAField.SAF_TRACK2_MODE:
                        response.AdminCardEntryMode = decoder.GetFieldInt(DecoderSA.ESAField.SAF_TRACK2_MODE);
                        break;

                    case DecoderSA.ESAField.SAF_SETT_DEB_VOID_AMN:
                        response.VoidDebitAmount = sData;
                        break;
                    case DecoderSA.ESAField.SAF_SETT_DEB_VOID_CNT:
                        response.VoidDebitCount = sData;
                        break;

                    case DecoderSA.ESAField.SAF_SETT_CRED_VOID_AMN:
                        response.VoidCreditAmount = sData;
                        break;
                    case DecoderSA.ESAField.SAF_SETT_CRED_VOID_CNT:
                        response.VoidCreditCount = sData;
                        break;


                    case DecoderSA.ESAField.SAF_PROCESSING_FLAG:
                        response.ProcessingFlag = decoder.GetFieldInt(DecoderSA.ESAField.SAF_PROCESSING_FLAG);
                        break;

                    case DecoderSA.ESAField.SAF_STAN_HOST:
                        response.HostTrxID = decoder.GetFieldInt(DecoderSA.ESAField.SAF_STAN_HOST);
                        break;

                    case DecoderSA.ESAField.SAF_RECIPIENT_ADDRESS:
                        response.RecipientAddress = decoder.GetFieldInt(DecoderSA.ESAField.SAF_RECIPIENT_ADDRESS);
                        break;

                    case DecoderSA.ESAField.SAF_CARD_TIMEOUT:
                        response.CardWaitTimeout = decoder.GetFieldInt(DecoderSA.ESAField.SAF_CARD_TIMEOUT);
                        break;

                    case DecoderSA.ESAField.SAF_DEVICE_SER_NUMBER:
                        response.DeviceSerNumber = sData;
                        break;

                    case DecoderSA.ESAField.SAF_CMD_MODE1:
                        response.CommandMode = decoder.GetFieldInt(DecoderSA.ESAField.SAF_CMD_MODE1);
                        break;
                    case DecoderSA.ESAField.SAF_CMD_MODE2:
                        response.CommandMode2 = decoder.GetFieldInt(DecoderSA.ESAField.SAF_CMD_MODE2);
                        break;
                    case DecoderSA.ESAField.SAF_RESULT:
                        response.CommandResult = decoder.GetFieldInt(DecoderSA.ESAField.SAF_RESULT);
                        break;
                    case DecoderSA.ESAField.SAF_FILE_DATA:
                        response.FileData = decoder.GetField(DecoderSA.ESAField.SAF_FILE_DATA);
                        break;
                    case DecoderSA.ESAField.SAF_FORCED_REQUEST:
                        response.CashierRequest = sData;
                        break;
                    case DecoderSA.ESAField.SAF_FORCED_RESPONSE:
                        response.CashierResponse = sData;
                        break;
                    case DecoderSA.ESAField.SAF_ACCOUNT_TYPE:
                        response.AccountType = sData;
                        break;
                    case DecoderSA.ESAField.SAF_COMMODITY_CODE:
                        response.CommodityCode = sData;
                        break;
                    case DecoderSA.ESAField.SAF_PAYMENT_DETAILS:
                        response.PaymentDetails = sData;
                        break;
                    case DecoderSA.ESAField.SAF_PROVIDER_CODE:
                        response.ProviderCode = sData;
                        break;
                    // The acquirer id is read from device packets but is not among the fields
                    // FillRequest sends.
                    case DecoderSA.ESAField.SAF_ID_ACQUIRER:
                        response.Acquirer = sData;
                        break;
                    case DecoderSA.ESAField.SAF_ADDITIONAL_TRX_DATA:
                        response.AdditionalData = sData;
                        break;
                    case DecoderSA.ESAField.SAF_RECEIPT_DATA:
                        response.ReceiptData = sData;
                        break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns an empty string when the socket or its endpoint cannot be read, for example
        /// after the connection has closed.
        /// </summary>
        private static string GetRemoteName(OutputClient item)
        {
            try
            {
                return item.Client.Client.RemoteEndPoint.ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Parses text of the form address;port;address;port into endpoints. Four items give two
        /// endpoints, and an odd trailing item is ignored. A pair with a bad address or a port
        /// outside 1..65535 is skipped silently. Returns null when no pair is valid, which Open and
        /// CloseHostConnection treat as failure.
        /// </summary>
        private static List<IPEndPoint> ParseIpAddresses(string data)
        {
            List<IPEndPoint> ips = null;
            if(!string.IsNullOrEmpty(data))
            {
                string[] adrs = data.Split(new char[]{ ';' }, StringSplitOptions.None);
                if (adrs.Length > 0 || adrs.Length % 2 == 0)
                {
                    // ii + 1 < adrs.Length makes sure each address has a port item after it.
                    for (int ii = 0; ii + 1 < adrs.Length; ii += 2)
                    {
                        IPAddress ipad;
                        int port;
                        if(IPAddress.TryParse(adrs[ii], out ipad))
                        {
                            if(int.TryParse(adrs[ii+1], out port ) && 
                                port > 0 && port <= 65535)
                            {
                                IPEndPoint item = new IPEndPoint(ipad, port);
                                if (ips == null)
                                    ips = new List<IPEndPoint>(adrs.Length / 2);
                                ips.Add(item);
                            }
                        }
                    }
                }
            }
            return ips;
        }
        /// <summary>
        /// Connects synchronously to each endpoint that has no live connection to the same remote
        /// endpoint. The first failure is logged and returns false, but connections made before it
        /// stay in tcpClients. A null list returns false; an empty list returns true.
        /// </summary>
        private bool OpenHostConnection(List<IPEndPoint> listAddr)
        {
            if (listAddr == null)
                return false;

            foreach (IPEndPoint item in listAddr)
            {
                bool blOpen = true;
                if (tcpClients != null)
                {
                    foreach (OutputClient tcpItem in tcpClients)
                    {
                        if (tcpItem.Client.Connected && item.Equals(tcpItem.Client.Client.RemoteEndPoint))
                        {
                            blOpen = false;
                            break;
                        }
                    }
                }
                if (!blOpen)
                    continue;
                try
                {
                    TcpClient client = new TcpClient();
                    client.Connect(item);
                    OutputClient tcpClient = new OutputClient(client);
                    if (tcpClients == null)
                        tcpClients = new List<OutputClient>();
                    tcpClients.Add(tcpClient);

                }
                catch (Exception ex)
                {
                    Trace.TraceError("Error TCP connection {0}: {1}", item.ToString(), ex.Message);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Matches connections by the string form of their remote endpoint, closes the SSL stream
        /// or else the socket, and removes the entry. A failed close makes the result false but the
        /// remaining endpoints are still handled. Endpoints with no match leave the result true.
        /// </summary>
        private bool CloseHostConnection(List<IPEndPoint> listAddr)
        {
            if (listAddr == null)
                return false;

            bool blResult = true;

            foreach (IPEndPoint item in listAddr)
            {
                if (tcpClients != null)
                {
                    foreach (OutputClient tcpItem in tcpClients)
                    {
                        if (tcpItem.Client.Connected)
                        {
                            if (tcpItem.Client.Client != null)
                            {
                                if (tcpItem.Client.Client.RemoteEndPoint.ToString() == item.ToString())
                                {
                                    try
                                    {
                                        if (tcpItem.SecurityStream != null)
                                        {
                                            tcpItem.SecurityStream.Close();
                                            tcpItem.SecurityStream.Dispose();
                                        }
                                        else if (tcpItem.Client != null)
                                            tcpItem.Client.Close();
                                        // Breaking right after Remove leaves the foreach before it
                                        // can advance over the changed list, which would throw.
                                        tcpClients.Remove(tcpItem);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.TraceError("Error close connection {0}: {1}", item.ToString(), ex.Message);
                                        blResult = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return blResult;
        }

        /// <summary>
        /// A configured name wins. Otherwise the CN is taken from the client certificate subject,
        /// up to the next comma: "CN=host, O=Org" gives "host", and "O=Org, CN=host" gives "host".
        /// With no usable CN the empty or null setting is returned.
        /// </summary>
        private static string GetCertificationName(string paramName, CertLocalStore store)
        {
            string sName = paramName;
            if (string.IsNullOrEmpty(sName))
            {
                X509Certificate2 cacert = store.GetCertByType(CertLocalStore.CertTypes.CERT_CC);
                if (cacert != null && !string.IsNullOrEmpty(cacert.Subject))
                {
                    int indCN = cacert.Subject.IndexOf("CN=");
                    if (indCN >= 0)
                    {
                        indCN += 3;
                        if (indCN < cacert.Subject.Length)
                        {
                            int indEnd = cacert.Subject.IndexOf(',', indCN);
                            if (indEnd < 0)
                                indEnd = cacert.Subject.Length;
                            sName = cacert.Subject.Substring(indCN, indEnd - indCN);
                        }
                    }
                }
            }
            return sName;

        }

        /// <summary>
        /// Loads the client certificate after CC:, the CA certificate after CA:, and any PK block
        /// into certStore; missing blocks are simply skipped. Returns false on any exception, for
        /// example a CC: marker with no CERTIFICATE block, which makes the Base64 decode of null
        /// throw. Also returns false when ParsePKCS12 reports 1. Certificates added before a
        /// failure stay in the store.
        /// </summary>
        private static bool FillCertCollection(string strcerts, ref CertLocalStore certStore)
        {
            try
            {
                byte[] rawcert = GetRawCertData(strcerts, clientcertId);
                if (rawcert != null)
                {
                    X509Certificate2 cert = new X509Certificate2(rawcert);
                    certStore.Add(cert, CertLocalStore.CertTypes.CERT_CC);
                }
                byte[] rawcacert = GetRawCertData(strcerts, CACertId);
                if (rawcacert != null)
                {
                    X509Certificate2 cacert = new X509Certificate2(rawcacert);
                    certStore.Add(cacert, CertLocalStore.CertTypes.CERT_CA);
                }
                byte[] pkcscert = GetRawCertDataASCII(strcerts, PKCS);
                if (pkcscert != null)
                {
                    certStore.cryptPKCS12cert = pkcscert;
                    // An empty password is tried first. A result of 2 still counts as success
                    // here; Process then asks the device for the password through the RSA
                    // exchange.
                    int r = certStore.ParsePKCS12("");
                    if (r == 1)
                        return false;
                }
            }
            catch
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Searches the whole text for the header's block, with no marker offset, and converts the
        /// body with String2ByteArray. Returns null when the block is absent.
        /// </summary>
        private static byte[] GetRawCertDataASCII(string baseAscii, string prefix)
        {
            string pemstr = GetPEMdata(baseAscii, prefix);
            if (!string.IsNullOrEmpty(pemstr))
                return DecoderSA.String2ByteArray(pemstr);
            return null;
        }
        /// <summary>
        /// Starting the search at the prefix selects the block that follows it. In text holding
        /// "CC:" then a CERTIFICATE block, then "CA:" then another, searching from "CA:" finds the
        /// second block. An empty prefix searches from the start, and a missing prefix returns
        /// null.
        /// </summary>
        private static byte[] GetRawCertData(string base64str, string prefix)
        {
            int findInd = 0;
            if (!string.IsNullOrEmpty(prefix))
            {
                findInd = base64str.IndexOf(prefix);
                if (findInd < 0)
                    return null;
            }
            string pemstr = GetPEMdata(base64str.Substring(findInd), certificate);

            // The PEM body still holds line breaks; Convert.FromBase64String skips white space, so
            // they do not break decoding.
            return Convert.FromBase64String(pemstr);
        }

        /// <summary>
        /// Returns the text between the first BEGIN marker and the first END marker for the header.
        /// With header PK, "-----BEGIN PK-----ABCD-----END PK-----" gives "ABCD". Returns null when
        /// either marker is missing.
        /// </summary>
        private static string GetPEMdata(string pemstr, string header)
        {
            string beginMarker = string.Format(beginCert, header);
            string endMarker = string.Format(endCert, header);
            int findBeg = pemstr.IndexOf(beginMarker);
            if (findBeg >= 0)
                findBeg += beginMarker.Length;
            else
                return null;
            int findEnd = pemstr.IndexOf(endMarker);

            if (findEnd < 0)
                return null;

            return pemstr.Substring(findBeg, findEnd - findBeg);
        }
        /// <summary>
        /// Tries a "PRIVATE KEY" block, decoded with opensslkey.DecodePrivateKeyInfo, and falls
        /// back to "RSA PRIVATE KEY" with opensslkey.DecodeRSAPrivateKey. The key is attached to
        /// the client certificate. Returns false when no key was decoded, the store is empty, or
        /// the assignment throws.
        /// </summary>
        private static bool AppendPrivateKey(string filedata, ref CertLocalStore store)
        {
            RSACryptoServiceProvider rsa = null;
            string privateKey = GetPEMdata(filedata, PrivateKey);
            if (!string.IsNullOrEmpty(privateKey))
            {
                byte[] privatekeybytes = Convert.FromBase64String(privateKey);
                rsa = opensslkey.DecodePrivateKeyInfo(privatekeybytes);
            }
            else
            {
                privateKey = GetPEMdata(filedata, RSAPrivateKey);
                if (!string.IsNullOrEmpty(privateKey))
                {
                    byte[] privateBits = Convert.FromBase64String(GetPEMdata(filedata, RSAPrivateKey));
                    rsa = opensslkey.DecodeRSAPrivateKey(privateBits);
                }
            }
            // Needs at least one certificate in the store; a key with nowhere to go returns false.
            if (rsa != null && store!=null && store.certCollection.Count > 0)
            {
                X509Certificate2 mycert = store.GetCertByType(CertLocalStore.CertTypes.CERT_CC);
                try
                {
                    // If the store has no client certificate, mycert is null and this assignment
                    // throws inside the try, so the method returns false.
                    mycert.PrivateKey = rsa;
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;

        }
    }
}
