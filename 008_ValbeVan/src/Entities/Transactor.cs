/*
 * Maps a Transactors row: a party's names, contacts, tax number, universal id and audit fields,
 * with a FullName built from the names. It links to at most one Customer and one Staff whose key
 * equals TransactorId. It also owns journal and tag collections, which the constructor wires so
 * that adding an item sets its Transactor here and removing it sets Transactor to null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Transactors")]
    public class Transactor
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TransactorId { get; set; }

        [Column]
        public string Address { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public string FirstName { get; set; }

        // Computed by Schema.sql from the names, as Staff.FullName joins them; LINQ to SQL never writes it.
        private string _FullName;
        /// <summary>
        /// The getter builds the value from FirstName and LastName. For example, Ann and null give
        /// "Ann ", which is trimmed to "Ann", and both null give an empty string.
        /// </summary>
        [Column(Storage = "_FullName", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public string FullName => string.Format("{0} {1}", FirstName, LastName).Trim();

        [Column]
        public DateTime LastActivityDate { get; set; }

        [Column]
        public string LastName { get; set; }

        [Column]
        public string MobileNo { get; set; }

        // The text searched: the name, phone and e-mail, as the views' SearchText joins them.
        public string SearchText => string.Join(" ", FullName, MobileNo, EmailAddress);

        [Column]
        public int StaffId { get; set; }

        [Column]
        public string TaxNumber { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntityRef<Customer> _Customer;
        /// <summary>
        /// Zero or one Customer row whose CustomerId equals TransactorId; the setter stores only
        /// the reference.
        /// </summary>
        [Association(Storage = "_Customer", ThisKey = "TransactorId", OtherKey = "CustomerId", IsUnique = true)]
        public Customer Customer { get => _Customer.Entity; set => _Customer.Entity = value; }

        public Transactor()
        {
            _Journals = new EntitySet<Journal>(x => x.Transactor = this, x => x.Transactor = null);
            _TransactorTags = new EntitySet<TransactorTag>(x => x.Transactor = this, x => x.Transactor = null);
        }

        private EntitySet<Journal> _Journals;
        [Association(Storage = "_Journals", ThisKey = "TransactorId", OtherKey = "TransactorId")]
        public EntitySet<Journal> Journals { get => _Journals; set => _Journals.Assign(value); }

        private EntityRef<Staff> _Staff;
        /// <summary>
        /// Like Customer, this matches at most one Staff row, one whose StaffId equals
        /// TransactorId.
        /// </summary>
        [Association(Storage = "_Staff", ThisKey = "TransactorId", OtherKey = "StaffId", IsUnique = true)]
        public Staff Staff { get => _Staff.Entity; set => _Staff.Entity = value; }

        private EntitySet<TransactorTag> _TransactorTags;
        /// <summary>
        /// Assign refills the set built in the constructor, so its callbacks stay in place.
        /// </summary>
        [Association(Storage = "_TransactorTags", ThisKey = "TransactorId", OtherKey = "TransactorId")]
        public EntitySet<TransactorTag> TransactorTags { get => _TransactorTags; set => _TransactorTags.Assign(value); }
    }
}
