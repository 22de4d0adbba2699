/*
 * Groups file-system operations behind one interface: existence checks for files and folders,
 * directory creation, clearing and deleting files, typed or string reads, and object or text
 * writes.
 */
namespace ValbeVan.Desktop.Common
{
    public interface IFileProvider
    {
        void ClearFileInFolder(string path);
        void CreateDirectory(string path);

        void DeleteFile(string filename);

        bool DirectoryExists(string path);

        bool FileExists(string filename);

        T Read<T>(string filename);

        string ReadAsString(string filename);

        /// <summary>
        /// Each write comes in two overloads: one takes a folder and a file name, the other a
        /// single full path.
        /// </summary>
        void WriteObject<T>(string folder, string filename, bool append, T content);

        void WriteObject<T>(string fullFilename, bool append, T content);

        void WriteTexts(string folder, string filename, bool append, params string[] texts);

        void WriteTexts(string fullFilename, bool append, params string[] texts);
    }
}
