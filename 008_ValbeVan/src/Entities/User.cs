/*
 * Maps a Users row and ties it to its staff member, transactor and optional group through shared
 * keys. UserId is not generated by the database: the Staff setter copies the staff member's
 * StaffId into it, and the same value serves as the TransactorId. HasRole admits admin and host
 * accounts outright; otherwise it looks for the role's number in the group's or the user's
 * comma-separated role list.
 */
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

        // no SQL stores these: like the cloud user (CloudUserModel), the host and admin accounts are known by name
        public bool IsAdmin => IsHost || (Username ?? string.Empty).ToLower().Equals("admin");

        public bool IsHost => (Username ?? string.Empty).ToLower().Equals("host");

        [Column]
        public bool OpenTill { get; set; }

        [Column]
        public string Password { get; set; }

        [Column]
        public string Preseller { get; set; }

        [Column]
        public string RoleString { get; set; }

        // the roles are kept in RoleString (the role editor sets Roles, Staffs.Save stores RoleString)
        public global::System.Collections.Generic.List<ValbeVan.Entities.UserRole> Roles
        {
            // Each call builds a new list from RoleString, so adding to or removing from the
            // returned list leaves RoleString unchanged; assign the list back to store it.
            // Example: "3,7" yields UserRole items with RoleId 3 and 7, each carrying this UserId,
            // while an empty segment as in "3,,7" makes Convert.ToInt32 throw.
            get => string.IsNullOrEmpty(RoleString) ? new global::System.Collections.Generic.List<UserRole>() : RoleString.Split(',').Select(x => new UserRole { UserId = UserId, RoleId = Convert.ToInt32(x) }).ToList();
            set => RoleString = string.Join(",", value.Select(x => x.RoleId));
        }

        // a user's UserId is its staff member's StaffId (Staff.User)
        public int StaffId => UserId;

        // like CloudUserModel: the group's roles when a group is attached, else the user's own
        public string UserRoleString { get => UserGroup?.RoleString ?? RoleString; set => RoleString = value; }

        [Column]
        public string Username { get; set; }

        private EntityRef<Staff> _Staff;
        [Association(Name = "Staff_User", Storage = "_Staff", ThisKey = "UserId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff
        {
            get => _Staff.Entity;
            set
            {
                var previous = _Staff.Entity;
                // The early return when the same staff member is already loaded or assigned stops
                // a repeated assignment from detaching and reattaching both sides.
                if (previous == value && _Staff.HasLoadedOrAssignedValue) return;
                _Staff.Entity = null;
                if (previous != null) previous.User = null;
                _Staff.Entity = value;
                if (value != null) value.User = this;
                UserId = value?.StaffId ?? default(int);
            }
        }

        private EntityRef<Transactor> _Transactor;
        /// <summary>
        /// Read and set without touching the transactor side or UserId, unlike Staff and UserGroup.
        /// </summary>
        [Association(Storage = "_Transactor", ThisKey = "UserId", OtherKey = "TransactorId", IsForeignKey = true)]
        public Transactor Transactor { get => _Transactor.Entity; set => _Transactor.Entity = value; }

        private EntityRef<UserGroup> _UserGroup;
        [Association(Name = "UserGroup_User", Storage = "_UserGroup", ThisKey = "GroupId", OtherKey = "Id", IsForeignKey = true)]
        public UserGroup UserGroup
        {
            get => _UserGroup.Entity;
            set
            {
                var previous = _UserGroup.Entity;
                if (previous == value && _UserGroup.HasLoadedOrAssignedValue) return;
                _UserGroup.Entity = null;
                previous?.Users.Remove(this);
                _UserGroup.Entity = value;
                value?.Users.Add(this);
                // GroupId is nullable, so removing the group stores null rather than 0.
                GroupId = value?.Id;
            }
        }

        /// <summary>
        /// Matches whole list elements: role 7 is found in "3,7" but not in "17" or " 7". A null or
        /// empty role string grants nothing except to admin and host accounts.
        /// </summary>
        public bool HasRole(Roles role) => IsAdmin || (!string.IsNullOrEmpty(UserRoleString) && UserRoleString.Split(',').Contains(((int)role).ToString()));

        public string GetUniversalId() => Transactor.UniversalId;
    }
}
