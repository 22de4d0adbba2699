/*
 * Runs backups repeatedly until the token is cancelled. Each pass calls RunTaskAsync, which builds
 * a BackupTool from the config loaded in the constructor, and then Wait pauses for the configured
 * interval. Exceptions are written to the console rather than rethrown, so a failed backup does
 * not end the loop.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Desktop.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValbeVan.Backup
{
    public class BackupServiceWorker
    {
        private readonly StoreConfig _config;
        /// <summary>
        /// Set to true just before the awaited backup run and cleared after it.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// If ConfigFactory.GetConfig throws, the exception is only logged, which leaves _config
        /// null.
        /// </summary>
        public BackupServiceWorker()
        {
            try
            {
                this.AddLog("Initializing BackupServiceWorker...");
                _config = ConfigFactory.GetConfig();
                this.AddLog("BackupServiceWorker initialized successfully.");
            }
            catch (Exception ex)
            {
                this.AddLog(ex);
            }
        }

        private void AddLog(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Prints the short message, then the full ex.ToString() output between separator lines.
        /// </summary>
        private void AddLog(Exception ex)
        {
            this.AddLog($"Error occurred while running BackupServiceWorker task: {ex.Message}");
            Console.WriteLine("");
            Console.WriteLine("============== Error Details ==============");
            Console.WriteLine("");
            Console.WriteLine(ex.ToString());
            Console.WriteLine("");
            Console.WriteLine("=================== END ===================");
            Console.WriteLine("");
        }

        private void AddLines()
        {
            Console.WriteLine("");
            Console.WriteLine("===========================================");
            Console.WriteLine("===========================================");
            Console.WriteLine("===========================================");
            Console.WriteLine("");
        }


        public async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                this.AddLog("Backup service started.");
                while (!stoppingToken.IsCancellationRequested)
                {
                    this.AddLines();
                    this.AddLog("Starting backup task...");
                    // The flag is cleared only after RunTaskAsync returns, and RunTaskAsync
                    // catches its own exceptions, so the flag does not stay true after a failed
                    // backup.
                    if (!_isRunning)
                    {
                        _isRunning = true;
                        await RunTaskAsync(stoppingToken);
                        this.AddLog($"Backup task completed.");
                        _isRunning = false;
                    }
                    this.AddLines();

                    await this.Wait(stoppingToken);
                }
                this.AddLog("BackupServiceWorker stopped.");
            }
            catch (Exception ex)
            {
                this.AddLog(ex);
            }
        }

        /// <summary>
        /// Counts down in one-minute steps so that progress is logged each minute. For example, a
        /// BackupInterval of 3 logs "3 minutes", then "2 minutes", then "1 minute". An interval of
        /// zero or less skips the loop, so the next backup starts at once.
        /// </summary>
        private async Task Wait(CancellationToken stoppingToken)
        {
            var intervalMinutes = _config.BackupInterval;
            var remainingMinutes = intervalMinutes;

            while (remainingMinutes > 0)
            {
                this.AddLog($"Waiting for {remainingMinutes} minute{(remainingMinutes == 1 ? "" : "s")} before next backup...");
                // If the token is cancelled during the delay, Task.Delay throws
                // TaskCanceledException, which ExecuteAsync's catch logs as an error.
                await Task.Delay(TimeSpan.FromMinutes(1), stoppingToken);

                if (stoppingToken.IsCancellationRequested)
                {
                    this.AddLog("Cancellation requested. Exiting wait loop.");
                    break;
                }

                remainingMinutes--;
            }
        }

        private async Task RunTaskAsync(CancellationToken stoppingToken)
        {
            try
            {
                this.AddLog($"Running BackupServiceWorker task at: {DateTimeOffset.Now}");
                var backupTool = new BackupTool(_config);
                await backupTool.RunBackup();
            }
            catch (Exception ex)
            {
                this.AddLog(ex);
            }
        }
    }
}
