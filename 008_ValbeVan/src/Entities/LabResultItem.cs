/*
 * Maps dbo.LabResultItems: one measured value, stored as text, for one lab reference within one
 * lab result. Setting LabReference copies its Id into ReferenceId. Setting LabResult also moves
 * this item from the old result's LabResultItems into the new one's before copying the result's Id
 * into ResultId.
 */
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
        public LabReference LabReference { get => _LabReference.Entity; set { _LabReference.Entity = value; ReferenceId = value?.Id ?? default(int); } }

        private EntityRef<LabResult> _LabResult;
        [Association(Storage = "_LabResult", ThisKey = "ResultId", OtherKey = "Id", IsForeignKey = true)]
        public LabResult LabResult
        {
            get => _LabResult.Entity;
            set
            {
                var previous = _LabResult.Entity;
                // Setting the same result again after it was loaded or assigned does nothing, so
                // the item is not added twice.
                if (previous == value && _LabResult.HasLoadedOrAssignedValue) return;
                _LabResult.Entity = null;
                previous?.LabResultItems.Remove(this);
                _LabResult.Entity = value;
                value?.LabResultItems.Add(this);
                // A null result leaves ResultId at 0.
                ResultId = value?.Id ?? default(int);
            }
        }
    }
}
