using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LabTests")]
    public class LabTest
    {
        // The service's id (Medical.AddExistingService inserts it, GetServices and the pending tests join on it).
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        private EntityRef<Service> _Service;
        [Association(Storage = "_Service", ThisKey = "Id", OtherKey = "ServiceId", IsForeignKey = true)]
        public Service Service { get => _Service.Entity; set { _Service.Entity = value; if (value != null) Id = value.ServiceId; } }
    }
}
