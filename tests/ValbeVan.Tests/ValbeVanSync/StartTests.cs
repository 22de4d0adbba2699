/*
 * Runs the console sync tool's non-public static Main through reflection with no arguments and
 * captures everything it writes to Console.Out. The assertions require the failure path: local
 * configuration is loaded, but initialization never completes, business information is never
 * fetched, and the run reports that synchronization could not be completed.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace ValbeVan.Tests.ValbeVanSync
{
    public class StartTests
    {
        [Fact]
        public void ConsoleStartReportsWhyTheSyncStoppedAndReturnsWhenTheStoreDatabaseCannotBeReached()
        {
            var main = Assembly.Load("ValbeVan.Sync.Console").GetType("ValbeVan.Sync.Console.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var output = new StringWriter();
            // The original writer is kept and restored in finally, so an exception from Main still
            // leaves later tests writing to the real console.
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
            }

            var text = output.ToString();
            Assert.Contains("Welcome to ValbeVan Sync Tool", text);
            Assert.Contains("Attempting to start message listener...", text);
            Assert.DoesNotContain("Now listening for messages", text);
            Assert.Contains("Initializing synchronization tools...", text);
            Assert.Contains("Loading local configurations...", text);
            Assert.DoesNotContain("Initialization complete", text);
            Assert.DoesNotContain("Fetching business information...", text);
            Assert.Contains("Synchronization could not be completed at", text);
            Assert.DoesNotContain("Synchronization completed successfully", text);
        }
    }
}
