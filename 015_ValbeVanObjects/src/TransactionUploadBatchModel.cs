/*
 * Upload batch identified by type and Id, carrying its upload script text.
 */
namespace ValbeVan.Objects
{
    public class TransactionUploadBatchModel
    {
        public int TypeId { get; set; }

        public string Id { get; set; }

        public string UploadScript { get; set; }
    }
}
