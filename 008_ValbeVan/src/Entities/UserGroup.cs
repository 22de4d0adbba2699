using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.UserGroups")]
    public class UserGroup
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string RoleString { get; set; }

        public global::System.Collections.Generic.List<ValbeVan.Entities.UserRole> Roles { get; set; }

        [Column]
        public string UniversalId { get; set; }

        private EntitySet<User> _Users = new EntitySet<User>();
        [Association(Storage = "_Users", ThisKey = "Id", OtherKey = "UserGroupId")]
        public EntitySet<User> Users { get => _Users; set => _Users.Assign(value); }
    }
}
