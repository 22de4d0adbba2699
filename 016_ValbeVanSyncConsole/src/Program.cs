/*
 * Runs one synchronization pass from the console. It prints a banner and then tries to start a
 * message listener. Next it builds a StoreSync and, only when the matching flag is set, downloads
 * webstore orders, uploads webstore stocks and runs the cloud sync, in that order. Each async step
 * is waited on before the next begins. Any exception ends the remaining steps and is reported with
 * its message and a timestamp.
 */
using ValbeVan.Sync;
using System;
using ValbeVan.Common;

namespace ValbeVan.Sync.Console
{
    using Console = System.Console;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                Console.WriteLine("*************************************************************************");
                Console.WriteLine("*                                                                       *");
                Console.WriteLine("*                    Welcome to ValbeVan Sync Tool                      *");
                Console.WriteLine("*                                                                       *");
                Console.WriteLine("*************************************************************************");
                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine(string.Format("Synchronization started at {0:dd MMM yyy HH:mm:ss ffff}", DateTime.Now));
                Console.WriteLine("Synchronization is running, this window will automatically close where synchronization is complete!");
                Console.WriteLine("");

                // This runs before StoreSync is created, and its own catch means a listener
                // failure never stops the synchronization.
                StartMessageHandler();

                Console.WriteLine("Initializing synchronization tools...");
                var storeSync = new StoreSync();
                Console.WriteLine("Initialization complete");
                Console.WriteLine("");
                if (storeSync.WebStoreSyncIsActive)
                {
                    Console.WriteLine("Downloading orders from webstore...");
                    // GetAwaiter().GetResult() blocks the synchronous Main until the task ends and
                    // rethrows the task's own exception rather than an AggregateException, so the
                    // outer catch can print its message.
                    storeSync.WebStore.DownloadOrders().GetAwaiter().GetResult();
                    Console.WriteLine("Webstore orders downloaded");
                    Console.WriteLine("");
                    Console.WriteLine("Uploading stocks to webstore...");
                    storeSync.WebStore.UploadStocks().GetAwaiter().GetResult();
                    Console.WriteLine("Webstore stocks downloaded");
                    Console.WriteLine("");
                }

                // The cloud step is checked independently, so it runs even when webstore sync is
                // inactive.
                if (storeSync.CloudSyncIsActive)
                {
                    Console.WriteLine("Running cloud synchronization...");
                    storeSync.CloudStore.Run().GetAwaiter().GetResult();
                    Console.WriteLine("Cloud synchronization completed");
                    Console.WriteLine("");
                }

                Console.WriteLine(string.Format("Synchronization completed successfully at {0:dd MMM yyy HH:mm:ss ffff}", DateTime.Now));
            }
            catch (Exception ex) 
            {
                Console.WriteLine(string.Format("Synchronization could not be completed at {0:dd MMM yyy HH:mm:ss ffff} because {1}", DateTime.Now, ex.Message));
            }
        }

        private static void StartMessageHandler()
        {
            try
            {
                Console.WriteLine("Attempting to start message listener...");
                var logger = new EventLogger();
                var handler = new MessageHandler(logger);
                handler.StartListening();
                Console.WriteLine("Now listening for messages");
                Console.WriteLine("");
            }
            catch
            {}
        }
    }
}
