/*
 * Concrete file logger that passes path, file name, file provider and prefix to BaseFileLogger and
 * writes console output to standard output.
 */
using ValbeVan.Common.Desktop.Abstractions;
using ValbeVan.Common.Desktop.Logging;

namespace ValbeVan.Sync.Core;

public class FileLogger : BaseFileLogger
{
    public FileLogger(string rootPath, string fileName, IFileProvider fileProvider, string prefix = "") : base(rootPath, fileName, fileProvider, prefix)
    {
    }

    public override void WriteToConsole(string log)
    {
        Console.WriteLine(log);
    }
}
