/*
 * Maps a UserGroups row holding a role list that users attached to the group use in place of their
 * own. Users is an EntitySet whose attach and detach callbacks set or clear each user's UserGroup.
 * That setter in turn updates the user's GroupId.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.UserGroups")]
    public class UserGroup
    {
        // an IDENTITY column (the user migration script sets IDENTITY_INSERT UserGroups)
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string RoleString { get; set; }

        // kept in RoleString, as for User (the group role editor sets Roles, Staffs.Save stores RoleString)
        public global::System.Collections.Generic.List<ValbeVan.Entities.UserRole> Roles
        {
            // Parses the same way as User.Roles, but each UserRole carries the group's Id in its
            // UserId field.
            get => string.IsNullOrEmpty(RoleString) ? new global::System.Collections.Generic.List<UserRole>() : RoleString.Split(',').Select(x => new UserRole { UserId = Id, RoleId = Convert.ToInt32(x) }).ToList();
            set => RoleString = string.Join(",", value.Select(x => x.RoleId));
        }

        [Column]
        public string UniversalId { get; set; }

        public UserGroup()
        {
            _Users = new EntitySet<User>(x => x.UserGroup = this, x => x.UserGroup = null);
        }

        private EntitySet<User> _Users;
        [Association(Storage = "_Users", ThisKey = "Id", OtherKey = "GroupId")]
        public EntitySet<User> Users { get => _Users; set => _Users.Assign(value); }
    }
}
