/*
 * Implements the shared file-access abstraction on the local disk: it checks, creates and deletes
 * files and folders, reads and writes plain text, and round-trips objects as JSON through
 * Newtonsoft.Json. The object methods build on the text methods: Read<T> uses ReadAsString and
 * WriteObject uses WriteTexts. So the existence checks and exceptions of the text layer apply to
 * both. No state is kept between calls, and Create returns a fresh instance, which is how the file
 * logger obtains one.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Desktop.Abstractions;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace ValbeVan.Backup
{
    public class FileProvider : IFileProvider
    {
        public void ClearFileInFolder(string path)
        {
            // Looks only at the folder's top level and deletes each file whose creation time is
            // more than one day before now; a file created 25 hours ago is removed, one created 23
            // hours ago stays.
            Directory
                .GetFiles(path)
                .Select(f => new FileInfo(f))
                .Where(f => f.CreationTime < DateTime.Now.AddDays(-1))
                .ToList()
                .ForEach(f => f.Delete());
        }

        public void CreateDirectory(string path)
        {
            if(!DirectoryExists(path))
            {
                Directory.CreateDirectory(path ?? "");
            }
        }

        public void DeleteFile(string filename)
        {
            if(File.Exists(filename))
            {
                File.Delete(filename);
            }
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public bool FileExists(string filename)
        {
            return File.Exists(filename);
        }

        public T Read<T>(string filename)
        {
            return JsonConvert.DeserializeObject<T>(ReadAsString(filename));
        }

        /// <summary>
        /// Tries up to maxRetries times in all, waiting delayMs after each failed read but the
        /// last, whose error reaches the caller.
        /// </summary>
        public T ReadWithRetry<T>(string filename, int maxRetries = 3, int delayMs = 500)
        {
            // The loop has no exit test of its own: it ends by returning a value or when the
            // exception filter fails and the IOException propagates. FileNotFoundException derives
            // from IOException, so a missing file is retried too. With the defaults, attempts 1
            // and 2 each wait 500 ms and attempt 3 throws, about one second of waiting at most; a
            // maxRetries of 1 or less means a single try.
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return Read<T>(filename);
                }
                catch (IOException) when (attempt < maxRetries)
                {
                    Thread.Sleep(delayMs);
                }
            }
        }

        public string ReadAsString(string filename)
        {
            if(!File.Exists(filename))
            {
                throw new FileNotFoundException($"The file: {filename} does not exist");
            }

            using (var sr = new StreamReader(filename))
            {
                return sr.ReadToEnd();
            }
        }

        public void WriteObject<T>(string folder, string filename, bool append, T content)
        {
            WriteTexts(folder, filename, append, JsonConvert.SerializeObject(content));
        }

        public void WriteObject<T>(string fullFilename, bool append, T content)
        {
            WriteTexts(fullFilename, append, JsonConvert.SerializeObject(content));
        }

        public void WriteTexts(string folder, string filename, bool append, params string[] texts)
        {
            if(!Directory.Exists(folder))
            {
                // A missing folder is reported as FileNotFoundException, so callers must catch
                // that type or IOException.
                throw new FileNotFoundException($"The folder: {folder} does not exist");
            }

            WriteTexts(Path.Combine(folder, filename), append, texts);
        }

        public void WriteTexts(string fullFilename, bool append, params string[] texts)
        {
            // With no texts the method returns before opening the file, so the file is neither
            // created nor truncated even when append is false.
            if (texts.Length == 0) return;

            // With append false an existing file is overwritten; each text is written as its own
            // line.
            using (var sw = new StreamWriter(fullFilename, append))
            {
                texts.ToList().ForEach(log => sw.WriteLine(log));
            }
        }

        public static FileProvider Create()
        {
            return new FileProvider();
        }
    }
}
