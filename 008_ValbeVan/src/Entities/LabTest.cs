using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LabTests")]
    public class LabTest
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int ServiceId { get; set; }

        private EntityRef<Service> _Service;
        [Association(Storage = "_Service", ThisKey = "ServiceId", OtherKey = "ServiceId", IsForeignKey = true)]
        public Service Service { get => _Service.Entity; set => _Service.Entity = value; }
    }
}
