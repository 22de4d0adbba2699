/*
 * Maps dbo.JournalTypes, a type id with a description, and the journals of each type. The
 * constructor wires the Journals set so that adding a journal points its JournalType here and
 * removing one sets it to null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.JournalTypes")]
    public class JournalType
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TypeId { get; set; }

        [Column]
        public string Description { get; set; }

        public JournalType()
        {
            _Journals = new EntitySet<Journal>(x => x.JournalType = this, x => x.JournalType = null);
        }

        private EntitySet<Journal> _Journals;
        [Association(Storage = "_Journals", ThisKey = "TypeId", OtherKey = "TypeId")]
        public EntitySet<Journal> Journals { get => _Journals; set => _Journals.Assign(value); }
    }
}
