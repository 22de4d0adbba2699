/*
 * Declares parameterless download operations for each kind of master data: catalogue items such as
 * manufacturers, categories, products, tags and prices, then transactors, staff, users, user
 * groups and accounts. It also declares UploadAllObjectsAsync, which takes a clearQue flag.
 */
namespace ValbeVan.Sync.Cloud.Services;

public interface IMasterDataSyncService
{
    //downloads
    Task DownloadManufacturersAsync();
    Task DownloadDepartmentsAsync();
    Task DownloadCategoriesAsync();
    Task DownloadTagsAsync();
    Task DownloadTagItemsAsync();
    Task DownloadProductsAsync();
    Task DownloadOutletTransfersAsync();
    Task DownloadServicesAsync();
    Task DownloadPriceLevelsAsync();
    Task DownloadWholesaleItemsAsync();
    Task DownloadPriceProfilesAsync();
    Task DownloadPriceProfileProductsAsync();
    Task DownloadTransactorsAsync();
    Task DownloadSuppliersAsync();
    Task DownloadCustomersAsync();
    Task DownloadPatientsAsync();
    Task DownloadProductTagsAsync();
    Task DownloadTransactorTagsAsync();
    Task DownloadDesignationsAsync();
    Task DownloadStaffsAsync();
    Task DownloadUsersAsync();
    Task DownloadUserGroupsAsync();
    Task DownloadAccountsAsync();
    Task DownloadAccountItemsAsync();
    Task UploadAllObjectsAsync(bool clearQue);
}
