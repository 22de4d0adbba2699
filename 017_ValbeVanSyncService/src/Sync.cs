/*
 * Runs as a Windows service that, every ten minutes, creates a StoreSync, downloads web store
 * orders, uploads stocks, and then runs the cloud store. Start, stop and failure messages go to
 * the "Sync" event log. A timer started in OnStart calls RunSync through OnElapsedTime, and the
 * running flag makes a tick that overlaps a pass return without doing any work. Each store step
 * has its own catch, so a failure in one store does not stop the other.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Timers;

namespace ValbeVan.Sync.Service
{
    public class Sync : ServiceBase
    {
        private readonly EventLog eventLog;
        private readonly Timer runTimer = new Timer();

        /// <summary>
        /// Set for the length of one pass, so a tick that arrives during a slow pass skips instead
        /// of creating a second StoreSync.
        /// </summary>
        private bool running = false;
        private IContainer components = null;

        public Sync()
        {
            this.InitializeComponent();

            try
            {
                this.eventLog = new EventLog();
                // Creating an event source can fail without administrator rights. The empty catch
                // then keeps the service alive, and any later write failures are absorbed inside
                // LogInformation.
                if (!EventLog.SourceExists("ValbeVan"))
                    EventLog.CreateEventSource("ValbeVan", "Sync");

                eventLog.Source = "ValbeVan";
                eventLog.Log = "Sync";
            }
            catch
            { }
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                runTimer.Elapsed += new ElapsedEventHandler(this.OnElapsedTime);
                // 10 × 60,000 ms = 600,000 ms, so the timer ticks every ten minutes. The first
                // pass runs one interval after start, not at start.
                runTimer.Interval = (10* 60000);
                runTimer.Enabled = true;

                this.LogInformation($"Service is started at { DateTime.Now }", EventLogEntryType.Information);
            }
            catch
            { }
        }

        protected override void OnStop()
        {
            this.LogInformation($"Service is stopped at { DateTime.Now }", EventLogEntryType.Information);
        }

        private void OnElapsedTime(object source, ElapsedEventArgs e)
        {
            this.RunSync();
        }

        public void RunSync()
        {
            try
            {
                if (!running)
                {
                    running = true;
                    try
                    {
                        StoreSync sync = new StoreSync();

                        // Web store
                        try
                        {
                            if (sync.WebStoreSyncIsActive)
                            {
                                // GetAwaiter().GetResult() blocks the timer thread until each task
                                // ends and rethrows the task's own exception. Orders are
                                // downloaded before stocks are uploaded, and a failed download
                                // skips the upload.
                                sync.WebStore.DownloadOrders().GetAwaiter().GetResult();
                                sync.WebStore.UploadStocks().GetAwaiter().GetResult();
                            }
                        }
                        catch (Exception ex)
                        {
                            this.LogInformation($"Something went wrong while running WebSync\n\n{ ex }", EventLogEntryType.Error);
                        }

                        // Cloud store
                        try
                        {
                            // The cloud step still runs when the web step failed, because that
                            // failure was already caught above.
                            if (sync.CloudSyncIsActive)
                                sync.CloudStore.Run().GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            this.LogInformation($"Something went wrong while running CloudSync\n\n{ ex }", EventLogEntryType.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the StoreSync constructor can throw to this point, and in that case
                        // neither store runs.
                        this.LogInformation($"Something went wrong while initializing Sync\n\n{ ex }", EventLogEntryType.Error);
                    }

                    // Cleared after both store attempts, whatever they threw, so the next tick can
                    // start a new pass.
                    running = false;
                }
            }
            catch (Exception ex)
            {
                this.LogInformation($"Something went wrong while running Sync\n\n{ ex }", EventLogEntryType.Error);
            }
        }

        public void LogInformation(string message, EventLogEntryType type = EventLogEntryType.Information)
        {
            try
            {
                eventLog.WriteEntry(message, type);
            }
            catch
            { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ServiceName = "ValbeVan Sync";
        }
    }
}
