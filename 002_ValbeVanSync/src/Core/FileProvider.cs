using Newtonsoft.Json;
using ValbeVan.Common.Desktop.Abstractions;

namespace ValbeVan.Sync.Core;

public class FileProvider : IFileProvider
{
    /// <summary>
    /// Deletes the files in the folder created more than one day ago.
    /// </summary>
    public void ClearFileInFolder(string path)
    {
        Directory.GetFiles(path)
            .Select(f => new FileInfo(f))
            .Where(f => f.CreationTime < DateTime.Now.AddDays(-1))
            .ToList()
            .ForEach(f => f.Delete());
    }

    public void CreateDirectory(string path)
    {
        if (!DirectoryExists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public void DeleteFile(string filename)
    {
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }
    }

    public bool DirectoryExists(string path) => Directory.Exists(path);

    public bool FileExists(string filename) => File.Exists(filename);

    public T Read<T>(string filename) => JsonConvert.DeserializeObject<T>(ReadAsString(filename));

    public T ReadWithRetry<T>(string filename, int maxRetries = 3, int delayMs = 500)
    {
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
        if (!File.Exists(filename))
        {
            throw new FileNotFoundException($"The file: {filename} does not exist");
        }

        return File.ReadAllText(filename);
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
        if (!Directory.Exists(folder))
        {
            throw new FileNotFoundException($"The folder: {folder} does not exist");
        }

        WriteTexts(Path.Combine(folder, filename), append, texts);
    }

    public void WriteTexts(string fullFilename, bool append, params string[] texts)
    {
        if (texts.Length == 0) return;

        using var sw = new StreamWriter(fullFilename, append);
        foreach (var text in texts)
        {
            sw.WriteLine(text);
        }
    }
}
