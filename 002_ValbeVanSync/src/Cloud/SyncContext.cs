using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local.Entities;

namespace ValbeVan.Sync.Cloud;

/// <summary>
/// Represents the context for sync operations, containing all necessary configuration and state information.
/// </summary>
public class SyncContext(
    BusinessEssentials businessEssentials,
    AppConfig localConfig,
    Data.Cloud.Entities.Config cloudConfig,
    bool multiStoreActive,
    DateTime rawLastDate,
    DateTime lastDate,
    DateTime lastBalanceDate,
    List<int> outletIds,
    int batchSize,
    bool lastRunIsToday,
    bool lastAIDataUploadIsToday,
    int maxRetry = 10,
    int balanceValidity = 90,
    int validity = 730
	)
{
	#region Properties

	/// <summary>
	/// Gets the business essentials configuration.
	/// </summary>
	public BusinessEssentials BusinessEssentials { get; } = businessEssentials;

	/// <summary>
	/// Gets the local app configuration from the database.
	/// </summary>
	public AppConfig LocalConfig { get; } = localConfig;

	/// <summary>
	/// Gets the cloud configuration from the database.
	/// </summary>
	public ValbeVan.Sync.Data.Cloud.Entities.Config CloudConfig { get; } = cloudConfig;

	/// <summary>
	/// Gets a value indicating whether the last run occurred today.
	/// </summary>
	public bool LastRunIsToday { get; } = lastRunIsToday;

	/// <summary>
	/// Gets a value indicating whether the last AI data upload occurred today.
	/// </summary>
	public bool LastAIDataUploadIsToday { get; } = lastAIDataUploadIsToday;

	/// <summary>
	/// Gets a value indicating whether multi-store is active.
	/// </summary>
	public bool MultiStoreActive { get; } = multiStoreActive;

	/// <summary>
	/// Gets the raw last date for sync operations, preserving the full time portion.
	/// </summary>
	public DateTime RawLastDate { get; } = rawLastDate;

	/// <summary>
	/// Gets the last date for sync operations (date only).
	/// </summary>
	public DateTime LastDate { get; } = lastDate;

    /// <summary>
    /// Gets the last balance date for sync operations (date only).
    /// </summary>
    public DateTime LastBalanceDate { get; } = lastBalanceDate;

    /// <summary>
    /// Gets the list of outlet IDs for sync operations.
    /// </summary>
    public List<int> OutletIds { get; } = outletIds;

	/// <summary>
	/// Gets the batch size for sync operations.
	/// </summary>
	public int BatchSize { get; } = batchSize;

	/// <summary>
	/// Gets the maximum number of retries for sync operations.
	/// </summary>
	public int MaxRetry { get; } = maxRetry;

	/// <summary>
	/// Gets the balance validity  for sync operations.
	/// </summary>
	public int BalanceValidity { get; } = balanceValidity;

	/// <summary>
	/// Gets the validity period for sync operations.
	/// </summary>
	public int Validity { get; } = validity;

	#endregion
}
