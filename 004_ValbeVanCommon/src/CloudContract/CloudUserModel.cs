/*
 * User record exchanged with the cloud, holding login, staff and contact details and an optional
 * group. Create assembles it from flat values, builds the qualification and designation items, and
 * attaches a group only when a group id is given. HasRole reads roles from the group's role string
 * when one is present and otherwise from the user's own, and it grants every role to the admin and
 * host usernames.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.CloudContract
{
    public class CloudUserModel
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string RoleString { get; set; }
        
        /// <summary>
        /// Null when the user has no group, and HasRole then falls back to RoleString.
        /// </summary>
        public CloudUserGroupModel UserGroup { get; set; } = null;
        public DateTime EnteredOn { get; set; }
        public bool OpenTill { get; set; }
        public bool Active { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public CloudGenericItem Qualification { get; set; }
        public CloudGenericItem Designation { get; set; }
        public DateTime ResumedOn { get; set; }
        public bool StaffActive { get; set; }
        public bool Disengaged { get; set; }
        public string DisengagementRemarks { get; set; }
        public int OutletId { get; set; }
        public string Address { get; set; }
        public string MobileNo { get; set; }
        public string EmailAddress { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }

        public bool HasRole(Roles role)
        {
            // Group roles replace the user's own rather than adding to them. The ?? falls back to
            // the user's RoleString only when there is no group or the group's RoleString is null.
            // An empty group string is not null, so it yields no roles.
            return IsAdmin || GetRoles(UserGroup?.RoleString ?? RoleString).Exists(x => x == role);
        }

        /// <summary>
        /// Host counts as admin. The comparison lowercases the username, so "Admin" and "HOST"
        /// match, and Username has to be non-null here because ToLower is called on it.
        /// </summary>
        public bool IsAdmin => IsHost || Username.ToLower().Equals("admin");
        public bool IsHost => Username.ToLower().Equals("host");

        private static List<Roles> GetRoles(string roleString)
        {
            // Splits on commas and parses each part case-insensitively as a Roles name, so two
            // comma-separated names give two roles. An unknown name or an empty part between
            // commas makes Enum.Parse throw.
            return string.IsNullOrEmpty(roleString) ? new List<Roles>() : roleString.Split(',').Select(x => (Roles)Enum.Parse(typeof(Roles), x, true)).ToList();
        }

        /// <summary>
        /// Takes the group and lookup data as flat values. The group's role string is stored on the
        /// group, separate from the user's own roleString.
        /// </summary>
        public static CloudUserModel Create(string id, string username, string password, string groupId, string groupName,
            string roleString, string groupRoleString, bool active, string firstName, string lastName, DateTime? dateOfBirth, string qualificationId, string qualification,
            string designationId, string designation, DateTime resumedOn, bool staffActive, bool disengaged, string disengagementRemarks,
            int outletId, string address, string mobileNo, string emailAddress, string updatedBy, DateTime updatedOn, DateTime enteredOn, bool openTill)
        {
            return new CloudUserModel
            {
                Id = id, Username = username, Password = password, RoleString = roleString, Active = active,
                FirstName = firstName, LastName = lastName, DateOfBirth = dateOfBirth,
                Qualification = CloudGenericItem.Create(qualificationId, qualification),
                Designation = CloudGenericItem.Create(designationId, designation),
                ResumedOn = resumedOn, StaffActive = staffActive, Disengaged = disengaged,
                DisengagementRemarks = disengagementRemarks, OutletId = outletId, Address = address,
                MobileNo = mobileNo, EmailAddress = emailAddress, UpdatedBy = updatedBy,
                UpdatedOn = updatedOn, EnteredOn = enteredOn, OpenTill = openTill,
                UserGroup = string.IsNullOrEmpty(groupId) ? null : CloudUserGroupModel.Create(groupId, groupName, groupRoleString)
            };
        }
    }

    /// <summary>
    /// Group whose RoleString, when not null, takes precedence over a member's own in HasRole.
    /// </summary>
    public class CloudUserGroupModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string RoleString { get; set; }

        public static CloudUserGroupModel Create(string id, string name, string roleString)
        {
            return new CloudUserGroupModel { Id = id, Name = name, RoleString = roleString };
        }
    }
}
