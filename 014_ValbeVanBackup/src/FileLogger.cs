/*
 * Routes logging through the shared base file logger. It supplies a new FileProvider for file
 * access and sends console output to standard output.
 */
using ValbeVan.Common.Desktop.Logging;
using System;

namespace ValbeVan.Backup
{
    public class FileLogger : BaseFileLogger
    {
        public FileLogger(string folderName, string fileName, string prefix = "") : base(folderName, fileName, FileProvider.Create(), prefix)
        {

        }

        public override void WriteToConsole(string log)
        {
            Console.WriteLine(log);
        }
    }
}
