/*
 * Read model of the vw_Users view: a user's login fields with staff details such as name, outlet
 * and tags, plus the group's id and universal id. With no primary key mapped, LINQ to SQL only
 * reads these rows.
 */
using System;
using ValbeVan.Common.Enums;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Users")]
    public class UserView
    {
        [Column]
        public bool Active { get; set; }

        [Column]
        public bool Disengaged { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public int? GroupId { get; set; }

        [Column]
        public string GroupUId { get; set; }

        [Column]
        public bool OpenTill { get; set; }

        [Column]
        public int OutletId { get; set; }

        [Column]
        public string Password { get; set; }

        [Column]
        public string RoleString { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public int UserId { get; set; }

        [Column]
        public string Username { get; set; }

        /// <summary>
        /// Unlike User.HasRole, admin accounts get no bypass and the group's roles are not
        /// consulted; only this row's RoleString counts.
        /// </summary>
        public bool HasRole(Roles role) => !string.IsNullOrEmpty(RoleString) && RoleString.Split(',').Contains(((int)role).ToString());
    }
}
