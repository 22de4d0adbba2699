/*
 * Turns backup files into ZIP archives (through DotNetZip) or GZip files, and turns such files
 * back into .bak output. Each method writes next to its input under a changed extension. It
 * returns the new path on success. When an IOException occurs it logs the error and returns the
 * input path instead, so callers can check which file they got. The compress methods delete the
 * source once the output is written, and the decompress methods keep it. The logger is the only
 * shared state.
 */
using Ionic.Zip;
using ValbeVan.Objects;
using System;
using System.IO;
using System.IO.Compression;
using ZipFile = Ionic.Zip.ZipFile;

namespace ValbeVan.Backup
{
    public class FileCompressor
    {
        public Logger _logger;

        public FileCompressor(Logger logger)
        {
            _logger = logger;
        }

        public string CompressToZIP(string fileName)
        {
            bool isSuccess = false;
            // The archive sits next to the input, for example "d:\store\db.bak" becomes
            // "d:\store\db.zip".
            string newFileName = Path.ChangeExtension(new FileInfo(fileName).FullName, ".zip");
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.Default;
                    // Zip64 is used only when sizes need it, so a backup larger than 4 GB can
                    // still be saved.
                    zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    // The empty directory path stores the file at the archive root, without its
                    // folder names.
                    zip.AddFile(fileName, "");
                    zip.Save(newFileName);
                    isSuccess = true;
                }

                // The source is deleted only after Save has succeeded. If this delete throws,
                // isSuccess is already true, so the zip path is returned while the source file
                // remains.
                File.Delete(fileName);
            }
            catch (IOException ex)
            {
                _logger.LogLine("Error occurred while compressing files:\n" + ex.Message + ".", false);
                _logger.AddSpace();
            }

            // Only IOException is caught; any other exception leaves the method without a log
            // entry.
            return isSuccess ? newFileName : fileName;
        }

        public string DecompressFromZIP(string fileName)
        {
            var isSuccess = false;
            var newFileName = Path.ChangeExtension(new FileInfo(fileName).FullName, ".bak");
            try
            {
                using (ZipFile zip = ZipFile.Read(fileName))
                {
                    // Every entry is extracted under the .bak-named path, and the archive itself
                    // is kept.
                    zip.ExtractAll(newFileName);
                }

                isSuccess = true;
            }
            catch (IOException ex)
            {
                _logger.LogLine("Error occurred while decompressing files:\n" + ex.Message + ".", false);
                _logger.AddSpace();
            }

            return isSuccess ? newFileName : fileName;
        }

        public string CompressToGZ(string fileName)
        {
            var isSuccess = false;
            var file = new FileInfo(fileName);
            var newFileName = Path.ChangeExtension(file.FullName, ".gz");
            try
            {
                using (var originalFileStream = file.OpenRead())
                {
                    using (var compressedFileStream = File.Create(newFileName))
                    {
                        // Disposing this stream first writes the gzip trailer and then closes the
                        // file stream it wraps.
                        using (var compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                        {
                            originalFileStream.CopyTo(compressionStream);
                        }
                    }
                }

                // Set only once the streams are disposed, so a failure while writing the final
                // block returns the input path.
                isSuccess = true;
                File.Delete(fileName);
            }
            catch (IOException ex)
            {
                _logger.LogLine("Error occurred while compressing gz files:\n" + ex.Message + ".", false);
                _logger.AddSpace();
            }

            return isSuccess ? newFileName : fileName;
        }

        public string DecompressFromGZ(string fileName)
        {
            var isSuccess = false;
            var file = new FileInfo(fileName);
            // For example "db.gz" becomes "db.bak". Unlike the compress methods, this one does not
            // delete the .gz input.
            var newFileName = Path.ChangeExtension(file.FullName, ".bak");
            try
            {
                using (var originalFileStream = file.OpenRead())
                {
                    using (var decompressedFileStream = File.Create(newFileName))
                    {
                        using (var decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                        {
                            decompressionStream.CopyTo(decompressedFileStream);
                        }
                    }
                }

                isSuccess = true;
            }
            catch (IOException ex)
            {
                _logger.LogLine("Error occurred while decompressing gz files:\n" + ex.Message + ".", false);
                _logger.AddSpace();
            }

            return isSuccess ? newFileName : fileName;
        }
    }
}
