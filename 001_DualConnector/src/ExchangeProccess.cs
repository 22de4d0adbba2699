/*
 * Runs one request against several devices at once and keeps the result of the first one that
 * succeeds or becomes active. DoProcess checks the inputs and starts a background thread. Process
 * starts a ProcessDevice per device, polls them every 100 ms and flags the others DISPOSED. It
 * then copies the winner's reply into Response and can send receipt text to a printer. Callers set
 * Request, devices and Response, then poll Status until END before reading Error and Response.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;

namespace DualConnector
{
    internal class ExchangeProccess : IDisposable
    {
        /// <summary>
        /// Must be set before DoProcess; processes receive it through an 'as SAPacket' cast, so
        /// another ISAPacket type reaches them as null.
        /// </summary>
        public ISAPacket Request;
        /// <summary>
        /// Must be non-null by the end of processing for any result to be copied into it; if it is
        /// null, both GetResponse and printing are skipped.
        /// </summary>
        public ISAPacket Response;

        /// <summary>
        /// One ProcessDevice is started per entry, and PRINTER entries are searched again when a
        /// receipt has to be printed.
        /// </summary>
        public List<DeviceParameters> devices;
        public readonly OutputParameters outParameters;

        public DCLink.ErrCode Error { get; private set; }
        public enum STATUS
        {
            START,
            WORK,
            END
        }
        /// <summary>
        /// Set to END last in Process, after Error and Response are final, so END signals that the
        /// results can be read.
        /// </summary>
        public STATUS Status { get; private set; }

        private Thread proc;
        /// <summary>
        /// Created by Process on the worker thread and cleared when it finishes; Dispose flags and
        /// disposes whatever is left.
        /// </summary>
        private List<ProcessDevice> processes;

        public ExchangeProccess(OutputParameters outParams)
        {
            Request = null;
            devices = null;
            processes = null;
            outParameters = outParams;
            Status = STATUS.START;
        }

        public void Dispose()
        {
            if (processes != null)
            {
                foreach (var pd in processes)
                {
                    pd.Flag = ProcessDevice.FLAG.DISPOSED;
                    pd.Dispose();
                }
                processes.Clear();
            }
        }

        /// <summary>
        /// Returns immediately: a missing Request or devices sets REQUEST_ERROR and END
        /// synchronously, otherwise the work runs on a new thread and Status stays WORK until it
        /// ends.
        /// </summary>
        public void DoProcess()
        {
            Status = STATUS.WORK;
            if (Request == null || devices == null)
            {
                Error = DCLink.ErrCode.REQUEST_ERROR;
                Status = STATUS.END;
                return;
            }

            proc = new Thread(Process);
            proc.Start();
        }

        /// <summary>
        /// Error starts as OK and is overwritten only by a single-device connect or exchange
        /// failure, by every one of several devices failing to connect or exchange, or by a print failure.
        /// </summary>
        private void Process()
        {
            Error = DCLink.ErrCode.OK;
            processes = new List<ProcessDevice>(devices.Count);
            foreach (var dev in devices)
            {
                processes.Add(new ProcessDevice(dev, outParameters));
            }
            foreach (var p in processes)
            {
                p.Run(Request as SAPacket);
            }
            // Each pass sets fin to true and clears it on meeting a process not yet at END; passes
            // repeat every 100 ms.
            Boolean fin = false;
            while (!fin)
            {
                fin = true;
                foreach (var p in processes)
                {
                    if (p.Status != ProcessDevice.STATUS.END)
                    {
                        fin = false;
                        // The first process to report ACTIVE wins: every process still in WORK is
                        // flagged DISPOSED, again on each pass while it runs.
                        if (p.Status == ProcessDevice.STATUS.ACTIVE)
                        {// main activity - disposed all other processes
                            foreach (var pinner in processes)
                            {
                                if (pinner.Status == ProcessDevice.STATUS.WORK && pinner.Flag != ProcessDevice.FLAG.DISPOSED)
                                {
                                    pinner.Flag = ProcessDevice.FLAG.DISPOSED;
                                    Trace.TraceInformation(
                                        "Set DISPOSE flag after main activity to process {0}", pinner.param.ComPort);
                                }
                            }
                        }                      
                    }
                    else if (p.Error != ProcessDevice.ERROR.OK)
                    {
                        // Logs each failed process only once, because the flag changes from NO_ACKED
                        // to DISPOSED here.
                        if (p.Flag == ProcessDevice.FLAG.NO_ACKED)
                        {
                            Trace.TraceError("Process ended with error: {0}", p.Error.ToString());
                            p.Flag = ProcessDevice.FLAG.DISPOSED;

                            // With a single device a connect or exchange failure becomes
                            // ERROR_CONNECT here; with several devices this is decided after the
                            // loop.
                            if (processes.Count == 1 && 
                                (p.Error == ProcessDevice.ERROR.ERR_DEVICE_CONNECT || p.Error == ProcessDevice.ERROR.ERR_DEVICE_EXCHANGE))
                            {
                                Error = DCLink.ErrCode.ERROR_CONNECT;
                            }
                        }
                    }
                    else if (p.Flag != ProcessDevice.FLAG.DISPOSED)
                    {
                        // finished as SUCCESS - set flag disposed to all other proceses
                        foreach (var other in processes)
                        {
                            if (other != p && other.Status != ProcessDevice.STATUS.END && other.Flag != ProcessDevice.FLAG.DISPOSED)
                            {
                                other.Flag = ProcessDevice.FLAG.DISPOSED;
                                Trace.TraceInformation(
                                    "Set DISPOSE flag after main finished to process {0}", other.param.ComPort);
                            }
                        }
                        // Ends this pass at the successful process, so later processes in the list
                        // are not checked; fin stays true if all before it had ended.
                        break;
                    }
                }
                Thread.Sleep(100);
            }
            // Example: three devices ending ERR_DEVICE_CONNECT, ERR_DEVICE_CONNECT and
            // ERR_DEVICE_EXCHANGE give ERROR_CONNECT; one OK or other error leaves Error
            // unchanged.
            if (processes.Count > 1 && processes.TrueForAll(x =>
                x.Error == ProcessDevice.ERROR.ERR_DEVICE_CONNECT || x.Error == ProcessDevice.ERROR.ERR_DEVICE_EXCHANGE))
            {
                Error = DCLink.ErrCode.ERROR_CONNECT;
            }
            foreach (var p in processes)
            {
                // Only a process that ended OK and was never flagged DISPOSED, normally the
                // winner, fills Response.
                if (p.Error == ProcessDevice.ERROR.OK && p.Flag != ProcessDevice.FLAG.DISPOSED && Response != null)
                {
                    p.GetResponse(Response as SAPacket);
                    // если нет ошибки выполнения, то переходим к печати чека (если есть)
                    if (!p.IsTerminal && !String.IsNullOrEmpty(Response.ReceiptData))
                    {
                        foreach(var d in devices)
                        {
                            if (d.TypeDevice == DeviceParameters.Type.PRINTER)
                            {                            
                                var printProc = new ProcessDevice(d, outParameters);
                                var request = new SAPacket();
                                // The print request carries only operation code 41 and the receipt
                                // text from the response.
                                request.OperationCode = 41;
                                request.ReceiptData = Response.ReceiptData;
                                printProc.Run(request);
                                // Blocks the worker thread, polling every 100 ms, until the print
                                // process reports END.
                                while (true)
                                {
                                    if (printProc.Status == ProcessDevice.STATUS.END)
                                    {
                                        if (printProc.Error != ProcessDevice.ERROR.OK)
                                        {
                                            Trace.TraceError("Process printing ended with error: {0}", printProc.Error.ToString());
                                            printProc.Flag = ProcessDevice.FLAG.DISPOSED;
                                            Error = DCLink.ErrCode.PRINT_ERROR;
                                        }
                                        break;
                                    }
                                    Thread.Sleep(100);
                                }
                                // Only the first PRINTER in devices is used.
                                break;
                            }
                        }
                    }
                }
                p.Dispose();
            }
            processes.Clear();
            Status = STATUS.END;
        }
    }
}
