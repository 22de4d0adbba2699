/*
 * Sends zipped backups to an Azure blob container and prunes old ones there, all under a blob path
 * taken from the outlet's storage info. UploadToAzure parses the connection string from
 * OutletLimit and opens or creates the container. It then pushes any missing full backups from the
 * same local folder through EnsureFullBackup and uploads the given file. Both upload paths go
 * through UploadFileWithProgress, which picks a single-shot or a 4 MB block upload and feeds byte
 * counts to a throttled tracker that logs percentage and speed. CleanOldFilesFromAzure deletes
 * blobs older than the retention period.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using ValbeVan.Common;
using ValbeVan.Permit.Serializers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ValbeVan.Backup.Services
{
    public class AzureBackupService
    {
        private readonly FileLogger _logger;
        /// <summary>
        /// Supplies the stored connection string and the outlet's blob path for every call.
        /// </summary>
        private readonly OutletLimit _outletLimit;

        public AzureBackupService(FileLogger logger, OutletLimit outletLimit)
        {
            _logger = logger;
            _outletLimit = outletLimit;
        }

        /// <summary>
        /// Uploads one zipped backup into the valbevan-backup container. Any backup whose name
        /// lacks "full" first makes sure the full backups beside it are in the cloud. Errors are
        /// logged and rethrown, and the log is then not saved.
        /// </summary>
        public async Task UploadToAzure(string fileName, string folder)
        {
            try
            {
                // Used only for its Name and Directory here; the file's bytes are read later by
                // UploadFileWithProgress.
                var fileInfo = new FileInfo(fileName);

                _logger.LogLine($"Preparing to upload backup file - {fileName} to the cloud...", false);
                
                // Retrieve storage account from connection-string.
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConnectionStringSerializer.Deserialize(_outletLimit.StorageConnectionString));
                
                // Create the blob client.
                _logger.LogLine("Connecting to azure blob...", false);
                // The connection string is stored serialized and is decoded by
                // ConnectionStringSerializer before parsing; a value that cannot be parsed throws
                // into the catch below.
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

                // Retrieve reference to a previously created container.
                _logger.LogLine($"Creating azure blob container - {_outletLimit.OutletStorageInfo.FullPath}...", false);
                // The container name is fixed, so all outlets share one container and are kept
                // apart by the blob path built below.
                var cloudBlobContainer = blobClient.GetContainerReference("valbevan-backup");

                // CreateIfNotExists returns true only when this call created the container, and
                // only then is public access switched off; an existing container keeps its
                // permissions. The three-hour server timeout applies to this request.
                var containerCreated = cloudBlobContainer.CreateIfNotExists(new BlobRequestOptions { ServerTimeout = TimeSpan.FromHours(3) });
                if(containerCreated)
                {
                    _logger.LogLine($"Container - {_outletLimit.OutletStorageInfo.FullPath} does not exist, creating it...", false);
                    cloudBlobContainer.SetPermissions(new BlobContainerPermissions { PublicAccess = BlobContainerPublicAccessType.Off });
                }

                // The blob name comes from the outlet's storage info, the folder and the bare file
                // name. EnsureFullBackup builds names the same way, so a local file maps to the
                // same blob in both places.
                var fullPath = Helpers.GetFullBackupBlobPath(_outletLimit.OutletStorageInfo, folder, fileInfo.Name);
                _logger.LogLine($"Getting blob referrence - {fullPath}...", false);
                var blockBlob = cloudBlobContainer.GetBlockBlobReference(fullPath);

                _logger.LogLine($"Ensuring full backup file upload for {folder}...", false);
                // Case-insensitive test on the whole fileName string, directory included:
                // sales-diff.zip triggers the full-backup check, while sales-full.zip or
                // SALES-FULL.zip skips it.
                if(!fileName.ToLower().Contains("full"))
                {
                    // Runs before the main upload, so any full backups from the same local folder
                    // are in the container before this file.
                    await EnsureFullBackup(cloudBlobContainer, fileInfo.Directory, folder);
                }

                _logger.LogLine($"Uploading backup file - {fileName}...", false);
                await UploadFileWithProgress(blockBlob, fileName);
                _logger.LogLine($"{fileName} was successfully uploaded to the cloud", false);
                _logger.AddSpace();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while uploading backup file to the cloud:\n{ex.Message}.", false);
                _logger.AddSpace();
                _logger.LogLine("--------", false);
                _logger.LogLine($"{ex.ToString()}", false);
                _logger.LogLine("--------", false);
                _logger.AddSpace();
                throw;
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads each *-full.zip in the given local folder whose blob is not yet in the
        /// container. Any error is logged and swallowed, so UploadToAzure still goes on to upload
        /// its own file. Files after the failing one are not tried.
        /// </summary>
        public async Task EnsureFullBackup(CloudBlobContainer cloudBlobContainer, DirectoryInfo directory, string folder)
        {
            try
            {
                _logger.LogLine($"Fetching full backup files from {directory.FullName}...", false);

                var files = directory.GetFiles("*-full.zip");

                foreach (var file in files)
                {
                    var fullPath = Helpers.GetFullBackupBlobPath(_outletLimit.OutletStorageInfo, folder, file.Name);
                    var blockBlob = cloudBlobContainer.GetBlockBlobReference(fullPath);
                    // Existence alone decides; a changed local file with the same name is not
                    // uploaded again.
                    if (blockBlob.Exists())
                    {
                        _logger.LogLine($"Backup file already exits, no need to upload {file.Name}...", false);
                        continue;
                    }

                    _logger.LogLine($"Uploading backup file - {file.FullName}...", false);
                    await UploadFileWithProgress(blockBlob, file.FullName);
                    _logger.LogLine($"{file.FullName} was successfully uploaded to the cloud", false);
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while uploading backup file to the cloud:\n{ex.Message}.", false);
                _logger.AddSpace();
            }
        }

        /// <summary>
        /// Deletes blobs under the outlet's path whose Created time is more than
        /// Helpers.RetentionPeriod days before now. A missing container ends the call at once, and
        /// any error is logged and not rethrown, so a failure here does not reach the caller.
        /// </summary>
        public void CleanOldFilesFromAzure()
        {
            try
            {
                _logger.LogLine("Preparing to clean up old files from the cloud...", false);

                // Retrieve storage account from connection-string.
                _logger.LogLine("Preparing to connect to azure blob...", false);
                // Parsed again on each call; nothing from UploadToAzure is shared.
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConnectionStringSerializer.Deserialize(_outletLimit.StorageConnectionString));
                
                // Create the blob client.
                _logger.LogLine("Connecting to azure blob...", false);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

                // Retrieve reference to a previously created container.
                _logger.LogLine("Creating azure blob container - valbevan-backup...", false);
                var cloudBlobContainer = blobClient.GetContainerReference("valbevan-backup");
                // Checked rather than created, since a missing container holds nothing to clean.
                if(!cloudBlobContainer.Exists())
                {
                    return;
                }

                _logger.LogLine("Getting blob referrence...", false);
                // A virtual directory: the set of blobs whose names start with the outlet's
                // FullPath.
                CloudBlobDirectory directory = cloudBlobContainer.GetDirectoryReference(_outletLimit.OutletStorageInfo.FullPath);

                _logger.LogLine("Fetching stale files...", false);
                // Passing true asks for a flat listing, so blobs in nested virtual folders come
                // back as blobs rather than directory entries, which the cast relies on. A blob
                // with no Created value compares as false and is kept.
                var files = directory.ListBlobs(true)
                    .Select(x => (CloudBlob)x)
                    .Where(x => x.Properties.Created < DateTime.Now.AddDays(-Helpers.RetentionPeriod))
                    .ToList();

                foreach (var file in files)
                {
                    // Keeps items whose runtime type is CloudBlob or derives directly from it,
                    // such as CloudBlockBlob.
                    if(file.GetType() == typeof(CloudBlob) || file.GetType().BaseType == typeof(CloudBlob))
                    {
                        _logger.LogLine($"Removing backup file - {file.Name}...", false);

                        // DeleteIfExists does not fail if the blob vanished between listing and
                        // deletion.
                        file.DeleteIfExists();
                    }
                }

                _logger.LogLine("Stale files were successfully removed from azure blob", false);
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while removing backup filr:\n{ex.Message}.", false);
            }
        }

        /// <summary>
        /// Reads the local size first, so the tracker knows the total and the upload can choose its
        /// path. The completion line is logged only after the upload call returns.
        /// </summary>
        private async Task UploadFileWithProgress(CloudBlockBlob blob, string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            var fileSize = fileInfo.Length;

            _logger.LogLine($"Starting upload of {FormatBytes(fileSize)}...", false);

            // Subscribe to transfer progress
            var progress = new Progress<long>(new UploadProgressTracker(fileSize, _logger).Report);

            // Configure upload options for optimal transfer rate
            var options = new BlobRequestOptions
            {
                ParallelOperationThreadCount = 8,  // Use multiple threads for parallel upload
                ServerTimeout = TimeSpan.FromHours(3) // Extended timeout for large files
            };

            // Start upload with progress reporting
            await UploadWithProgressAsync(blob, filePath, fileSize, progress, options);

            _logger.LogLine($"Upload completed successfully - 100%", false);
        }

        /// <summary>
        /// Files under 4 MB (4,194,304 bytes) go up in one call. Files at or above that size are
        /// cut into 4 MB blocks, each staged with PutBlockAsync and committed together at the end
        /// with PutBlockListAsync. So the blob takes its new content only at the commit.
        /// </summary>
        private async Task UploadWithProgressAsync(
            CloudBlockBlob blob,
            string filePath,
            long fileSize,
            IProgress<long> progress,
            BlobRequestOptions options)
        {
            long bytesUploaded = 0;

            // FileShare.Read lets others read the zip during the upload but blocks writers.
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Use block-based upload for large files (more efficient)
                if (fileSize < 4 * 1024 * 1024) // Small file (< 4MB)
                {
                    await blob.UploadFromStreamAsync(fileStream, null, options, null);
                    // This path reports once, at the end, so the tracker logs only 100 percent.
                    progress?.Report(fileSize);
                }
                else // Large file - use block upload
                {
                    var blockList = new List<string>();
                    const int blockSize = 4 * 1024 * 1024; // 4MB blocks
                    byte[] buffer = new byte[blockSize];
                    int blockNumber = 0;

                    while (bytesUploaded < fileSize)
                    {
                        // The last block takes only what is left: a 10 MB file (10,485,760 bytes)
                        // gives blocks of 4,194,304, 4,194,304 and 2,097,152 bytes.
                        int bytesToRead = (int)Math.Min(blockSize, fileSize - bytesUploaded);
                        int bytesRead = await fileStream.ReadAsync(buffer, 0, bytesToRead);

                        // Stops early if the file yields fewer bytes than the size read at the
                        // start; the blocks staged so far are still committed.
                        if (bytesRead == 0) break;

                        // Generate unique block ID
                        string blockId = Convert.ToBase64String(BitConverter.GetBytes(blockNumber));
                        // Each ID is the 4 bytes of an int in Base64, so every ID has the same
                        // length, as the block service requires within one blob. The list keeps
                        // the order in which blocks are committed.
                        blockList.Add(blockId);

                        // Upload block
                        using (var blockStream = new MemoryStream(buffer, 0, bytesRead))
                        {
                            // The MemoryStream wraps only the first bytesRead bytes of the shared
                            // buffer, and the await finishes before the next pass refills that
                            // buffer.
                            await blob.PutBlockAsync(
                                blockId,
                                blockStream,
                                null,
                                null,
                                options,
                                null);
                        }

                        bytesUploaded += bytesRead;
                        blockNumber++;

                        // Report progress
                        progress?.Report(bytesUploaded);
                    }

                    // Commit all blocks
                    await blob.PutBlockListAsync(blockList, null, options, null);
                }
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is under 1024 or the unit reaches TB, then shows at most
        /// one decimal: 1536 gives 1.5 KB, 5,242,880 gives 5 MB, and 0 gives 0 B.
        /// </summary>
        private string FormatBytes(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            double len = bytes;
            int order = 0;

            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len /= 1024;
            }

            return $"{len:0.#} {sizes[order]}";
        }

        // Progress tracker with throttling and transfer speed
        private class UploadProgressTracker
        {
            private readonly long _totalBytes;
            private readonly FileLogger _logger;
            /// <summary>
            /// State from the last logged line, used to measure speed and to suppress repeated
            /// percentages.
            /// </summary>
            private long _lastBytesTransferred;
            private DateTime _lastUpdateTime;
            private int _lastPercentage;

            public UploadProgressTracker(long totalBytes, FileLogger logger)
            {
                _totalBytes = totalBytes;
                _logger = logger;
                _lastUpdateTime = DateTime.Now;
                // Set to -1 so the first report, even at 0 percent, counts as a change.
                _lastPercentage = -1;
            }

            /// <summary>
            /// Logs only when the percentage has moved and either lands on a multiple of 5 or 10
            /// seconds have passed since the last line. For a 10,485,760-byte file, 4,194,304 bytes
            /// gives 40 percent and logs, and 8,388,608 gives 80 and logs.
            /// </summary>
            public void Report(long bytesTransferred)
            {
                // Multiplies before dividing so the percentage is not cut to zero; a total of zero
                // counts as 100 percent.
                int currentPercentage = _totalBytes > 0 ? (int)((bytesTransferred * 100) / _totalBytes) : 100;
                var now = DateTime.Now;
                var timeSinceLastUpdate = now - _lastUpdateTime;

                // Only update if percentage changed and is a multiple of 5 or 10 seconds have passed
                if (currentPercentage != _lastPercentage &&
                    (currentPercentage % 5 == 0 || timeSinceLastUpdate.TotalSeconds >= 10))
                {
                    long bytesTransferredThisUpdate = bytesTransferred - _lastBytesTransferred;
                    // Speed covers only the bytes since the last logged line over the time since
                    // then; a zero interval gives 0 instead of dividing by zero.
                    double speedBytesPerSecond = timeSinceLastUpdate.TotalSeconds > 0
                        ? bytesTransferredThisUpdate / timeSinceLastUpdate.TotalSeconds
                        : 0;

                    _logger.LogLine(
                        $"Upload progress: {currentPercentage}% ({FormatBytes(bytesTransferred)} / {FormatBytes(_totalBytes)})" +
                        $" - Speed: {FormatBytes((long)speedBytesPerSecond)}/s",
                        false
                    );

                    _lastPercentage = currentPercentage;
                    _lastBytesTransferred = bytesTransferred;
                    _lastUpdateTime = now;
                }
            }

            /// <summary>
            /// Same scaling as the outer FormatBytes, which is an instance method this nested class
            /// has no instance to call.
            /// </summary>
            private string FormatBytes(long bytes)
            {
                string[] sizes = { "B", "KB", "MB", "GB", "TB" };
                double len = bytes;
                int order = 0;

                while (len >= 1024 && order < sizes.Length - 1)
                {
                    order++;
                    len /= 1024;
                }

                return $"{len:0.#} {sizes[order]}";
            }
        }
    }
}
