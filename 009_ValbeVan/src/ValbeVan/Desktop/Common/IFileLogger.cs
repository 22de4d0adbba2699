/*
 * Contract for a logger that writes text lines or exceptions and saves them; the exception
 * overload skips the console by default, and the text overload does not.
 */
using System;

namespace ValbeVan.Desktop.Common
{
    public interface IFileLogger
    {
        void AddSpace();

        void ClearStaleLog();

        void LogLine(Exception ex, bool skipConsole = true);

        void LogLine(string log, bool skipConsole = false);

        void SaveLog();
    }
}
