using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LabResultItems")]
    public class LabResultItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LabResultItemId { get; set; }

        [Column]
        public int ReferenceId { get; set; }

        [Column]
        public int ResultId { get; set; }

        [Column]
        public string Value { get; set; }

        private EntityRef<LabReference> _LabReference;
        [Association(Storage = "_LabReference", ThisKey = "ReferenceId", OtherKey = "Id", IsForeignKey = true)]
        public LabReference LabReference { get => _LabReference.Entity; set => _LabReference.Entity = value; }

        private EntityRef<LabResult> _LabResult;
        [Association(Storage = "_LabResult", ThisKey = "ResultId", OtherKey = "Id", IsForeignKey = true)]
        public LabResult LabResult { get => _LabResult.Entity; set => _LabResult.Entity = value; }
    }
}
