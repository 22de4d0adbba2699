/*
 * Prepares the sync tool and decides which sync services run for this outlet. Construction sets
 * invariant culture, creates the sync and log folders, clears stale logs and writes a start
 * banner. The essentials are then built from the assembly version and the local AppConfig row,
 * after checking database compatibility and sync settings and fetching the business limit over the
 * API. They feed the web store and cloud sync objects, which are created on first use and reused.
 * Each phase is logged, and the log is saved after each phase and before any rethrow.
 */
namespace ValbeVan.Sync;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ValbeVan.Common.Desktop.Abstractions;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Desktop.Common.Services;
using ValbeVan.Sync.Cloud;
using ValbeVan.Sync.Core;
using ConfigFactory = ValbeVan.Backup.ConfigFactory;
using FileProvider = ValbeVan.Backup.FileProvider;
using ValbeVan.Sync.Factories;
using ValbeVan.Sync.Services;
using ValbeVan.Sync.Web;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Reflection;

public class StoreSync
{
    private readonly FileLogger _logger;
    private readonly ILogger<StoreSync>? _mslogger;
    private readonly IBusinessApiService _businessApiService;
    /// <summary>
    /// Wait between failed fetch attempts in retry mode; the delay observes the caller's token.
    /// </summary>
    private readonly TimeSpan _retrySpan = TimeSpan.FromMinutes(1);
    private readonly IFileProvider _fileProvider;
    private readonly CloudApiService _cloudApiService;
    /// <summary>
    /// Set by the parameterless constructor or on first read of BusinessEssentials, and never
    /// replaced afterwards.
    /// </summary>
    private BusinessEssentials _businessEssentials;
    private WebStoreSync _webStore;
    private CloudSync _cloudStore;

    /// <summary>
    /// The form the console and the service start: files on this machine, and the business and
    /// cloud APIs over one HTTP service. The business essentials are fetched here, without retrying.
    /// </summary>
    public StoreSync() : this(new HttpService(new HttpFactory(new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>())))
    {
        // Blocks the calling thread until the fetch ends; a failure propagates out of the
        // constructor, so no instance is returned.
        _businessEssentials = GetBusinessEssentials(false, CancellationToken.None).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Chains to the public constructor first, so culture, folders and the logger are set up before
    /// the cloud client is built; both API clients share one HttpService.
    /// </summary>
    private StoreSync(HttpService httpService) : this(new FileProvider(), new BusinessApiService(httpService))
    {
        _cloudApiService = new CloudApiService(httpService);
    }

    /// <summary>
    /// Fetched on first use when the constructor did not fetch it.
    /// </summary>
    public BusinessEssentials BusinessEssentials => _businessEssentials ??= GetBusinessEssentials(false, CancellationToken.None).GetAwaiter().GetResult();

    public bool WebStoreSyncIsActive => BusinessEssentials.WebStoreSyncEnabled;

    public bool CloudSyncIsActive => BusinessEssentials.CloudSyncEnabled;

    /// <summary>
    /// Built on first access from the essentials and file provider, then cached; reading it
    /// triggers the essentials fetch if none has happened yet.
    /// </summary>
    public WebStoreSync WebStore => _webStore ??= SyncToolFactory.CreateWebStoreSync(BusinessEssentials, _fileProvider);

    public CloudSync CloudStore => _cloudStore ??= SyncToolFactory.CreateCloudSync(BusinessEssentials, _fileProvider, _cloudApiService);

    /// <summary>
    /// Does not fetch the essentials; they load on first read of the BusinessEssentials property.
    /// </summary>
    public StoreSync(IFileProvider fileProvider,IBusinessApiService businessApiService)
    {
        _fileProvider = fileProvider;
        try
        {
            // Config Culture
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
            // Each instance writes a new log file named by local time down to ten-thousandths of a
            // second.
            _logger = new FileLogger(Helpers.LogFolder, $"log-{DateTime.Now:yyMMddHHmmssffff}", fileProvider);

            LogLine("Initializing synchronization tools...");
            _logger.AddSpace();

            if (!Directory.Exists(Helpers.SyncFolder))
            {
                LogLine("Creating sync folder...");
                Directory.CreateDirectory(Helpers.SyncFolder);
            }
            if (!Directory.Exists(Helpers.LogFolder))
            {
                LogLine("Creating sync log folder...");
                Directory.CreateDirectory(Helpers.LogFolder);
            }
            _logger.AddSpace();
            LogLine("Clearing stale logs...");
            _logger.AddSpace();
            _logger.ClearStaleLog();
            _logger.AddSpace();
            LogLine("Synchronization tools initialization completed!");
            _logger.AddSpace();
            LogLine("==========================================================");
            LogLine("==========================================================");
            LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }
        catch (Exception ex)
        {
            LogLine(ex);
            _logger.AddSpace();
            _logger.SaveLog();
            throw;
        }

        _businessApiService = businessApiService;
    }

    private void LogLine(string message)
    {
        _mslogger?.LogInformation(message);
        _logger?.LogLine(message);
    }

    /// <summary>
    /// Errors also go to the console, so they show even when no log file is saved.
    /// </summary>
    private void LogLine(Exception ex)
    {
        Console.WriteLine(ex.Message);
        _mslogger?.LogError(ex.Message);
        _logger?.LogLine(ex, true);
    }

    /// <summary>
    /// Records OS, runtime, TLS, machine and network details before the API call; errors are logged
    /// instead of thrown, so a diagnostics failure does not stop the fetch.
    /// </summary>
    private void LogSystemDiagnostics()
    {
        try
        {
            LogLine("=== System Diagnostics ===");

            var osVersion = Environment.OSVersion;
            LogLine($"OS: {osVersion.Platform} {osVersion.Version} (Build {osVersion.Version.Build})");
            LogLine("OS Version String: " + osVersion.VersionString);

            var netVersion = Environment.Version;
            LogLine($".NET Runtime: {netVersion}");

            var tlsVersions = ServicePointManager.SecurityProtocol;
            LogLine($"TLS/SSL Protocols Enabled: {tlsVersions}");

            LogLine("Machine Name: " + Environment.MachineName);
            LogLine($"Is 64-bit OS: {Environment.Is64BitOperatingSystem}");
            LogLine($"Is 64-bit Process: {Environment.Is64BitProcess}");

            // DNS lookups have their own catch, so a failure there still lets the proxy line and
            // footer be written.
            try
            {
                var hostname = Dns.GetHostName();
                LogLine("Hostname: " + hostname);
                var addresses = Dns.GetHostAddresses(hostname);
                LogLine("IP Addresses: " + string.Join(", ", addresses.Select(a => a.ToString())));
            }
            catch (Exception ex)
            {
                LogLine("Could not retrieve network info: " + ex.Message);
            }

            // Check if there is a proxy that might block TLS
            var proxy = WebRequest.GetSystemWebProxy();
            LogLine($"System Proxy Configured: {proxy != null}");


            LogLine("==========================");
            _logger.AddSpace();
        }
        catch(Exception ex)
        {
            LogLine("Error logging system diagnostics: " + ex.Message);
            _logger.AddSpace();
            return;
        }
    }

    public async Task<BusinessEssentials> GetBusinessEssentials(bool retryIfFail, CancellationToken cancellationToken)
    {
        // Single attempt: any error from the fetch reaches the caller unchanged.
        if(!retryIfFail)
        {
            return await GetBusinessEssentials();
        }

        while (!cancellationToken.IsCancellationRequested) // Retry loop until cancellation
        {
            try
            {
                return await GetBusinessEssentials(); // Try to get data
            }
            catch (Exception ex)
            {
                LogLine(ex);
                LogLine($"Error fetching BusinessLimit: {ex.Message}. Retrying in 1 minute...");
                _logger.SaveLog();
                // If the token is cancelled during this wait, Task.Delay throws and that exception
                // leaves the method; the lines after the loop run only when cancellation is seen
                // at the loop check.
                await Task.Delay(_retrySpan, cancellationToken); // Wait 1 minute before retrying
            }
        }

        LogLine("Could not fetch business essentials!");
        _logger.AddSpace();
        throw new OperationCanceledException("Fetching BusinessEssentials was canceled.");
    }

    /// <summary>
    /// Version and local config are checked before any network call, so an incompatible or disabled
    /// outlet fails without contacting the API.
    /// </summary>
    private async Task<BusinessEssentials> GetBusinessEssentials()
    {
        try
        {
            LogLine("Retrieving software version...");
            // Get the assembly version
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            LogLine($"Software version is {version}...");

            var softwareVersion = new SyncToolVersion(version);

            LogLine("Creating local data context...");

            var localDb = ContextFactory.CreateLocalDataService(ConfigFactory.GetConfig());

            LogLine("Loading local configurations...");
            var localConfig = localDb.Context.AppConfig.First();

            LogLine("Checking local database compatibility...");
            _logger.AddSpace();
            if (softwareVersion.LocalDBVersion != localConfig.Version.Split('.').Last())
            {
                LogLine("Local database is incompatible...");
                LogLine($"Expected database version is {softwareVersion.LocalDBVersion}...");
                LogLine($"Current database version is {localConfig.Version}...");
                _logger.AddSpace();
                throw new InvalidOperationException("The database is incompatible");
            }

            LogLine("Checking local synchronization status...");
            _logger.AddSpace();

            // Fails only when neither service is wanted locally: sync mode at or below Nothing and
            // online sales off.
            if (localConfig.SyncMode <= SyncMode.Nothing && !localConfig.EnableOnlineSales)
            {
                throw new InvalidOperationException("Both cloud and web synchronization has been disabled for this outlet.");
            }

            LogLine("Fetching business information...");
            _logger.AddSpace();
            LogSystemDiagnostics();
            // A null limit becomes an error, so the code below always has a business limit.
            var businessLimit = (await _businessApiService.GetBusinessLimit(localConfig.BusinessId, _logger)) ?? throw new InvalidOperationException("Could not fetch business limits from api.");

            LogLine("Setting cloud service status...");
            // Each service needs both the local setting and the business flag; e.g. CloudActive
            // true with SyncMode Nothing leaves cloud off.
            var cloudServiceActive = localConfig.SyncMode != SyncMode.Nothing && businessLimit.CloudActive;
            if (cloudServiceActive)
            {
                LogLine("Cloud service is active...");
            }
            else
            {
                LogLine("Cloud service is NOT active...");
            }
            _logger.AddSpace();

            LogLine("Setting webstore service status...");
            var webStoreActive = localConfig.EnableOnlineSales && businessLimit.WebActive;
            if (webStoreActive)
            {
                LogLine("Webstore service is active...");
            }
            else
            {
                LogLine("Webstore service is NOT active...");
            }
            _logger.AddSpace();
            _logger.SaveLog();
            // Service bus is enabled only when cloud is active and the business limit has
            // UseQueueService set.
            return new BusinessEssentials(softwareVersion, businessLimit, webStoreActive, cloudServiceActive, cloudServiceActive && businessLimit.UseQueueService);
        }
        catch (Exception ex)
        {
            LogLine(ex);
            _logger.SaveLog();
            throw;
        }
    }
}
