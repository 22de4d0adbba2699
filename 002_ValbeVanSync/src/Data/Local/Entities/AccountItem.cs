/*
 * Entity row for the AccountItems set, keyed by ItemId through the Key attribute, carrying
 * description, type and universal id.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities
{
    public class AccountItem
    {
        [Key]
        public int ItemId { get; set; }

        public string Description { get; set; }

        public int TypeId { get; set; }

        public string UniversalId { get; set; }
    }
}
