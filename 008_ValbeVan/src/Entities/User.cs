using System;
using ValbeVan.Common.Enums;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Users")]
    public class User
    {
        [Column(IsPrimaryKey = true)]
        public int UserId { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int? GroupId { get; set; }

        [Column]
        public bool IsAdmin { get; set; }

        [Column]
        public bool IsHost { get; set; }

        [Column]
        public bool OpenTill { get; set; }

        [Column]
        public string Password { get; set; }

        [Column]
        public string Preseller { get; set; }

        [Column]
        public string RoleString { get; set; }

        public global::System.Collections.Generic.List<ValbeVan.Entities.UserRole> Roles { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public int UserGroupId { get; set; }

        [Column]
        public string UserRoleString { get; set; }

        [Column]
        public string Username { get; set; }

        private EntityRef<Staff> _Staff;
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff { get => _Staff.Entity; set => _Staff.Entity = value; }

        private EntityRef<Transactor> _Transactor;
        [Association(Storage = "_Transactor", ThisKey = "UserId", OtherKey = "TransactorId", IsForeignKey = true)]
        public Transactor Transactor { get => _Transactor.Entity; set => _Transactor.Entity = value; }

        public bool HasRole(Roles role) => IsAdmin || (!string.IsNullOrEmpty(UserRoleString) && UserRoleString.Split(',').Contains(((int)role).ToString()));

        public string GetUniversalId() => Transactor.UniversalId;
    }
}
