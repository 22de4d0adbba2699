/*
 * Prints a start message, awaits one BackupServiceWorker run, then prints a completion message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValbeVan.Backup.Console
{
    class Program
    {
        static async Task Main(string[] args)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

            System.Console.WriteLine("Backup tool is initializing....");

            BackupServiceWorker backupServiceWorker = new BackupServiceWorker();
            await backupServiceWorker.ExecuteAsync(cancellationTokenSource.Token);

            // Reached only after the worker's task completes; an exception thrown by ExecuteAsync
            // skips this message.
            System.Console.WriteLine("Backup is complete!");
        }
    }
}
