/*
 * Checks entity behaviour the start path relies on. Consent reads validity and date manipulation
 * from the licence details it holds. A User resolves roles from its RoleString, from an assigned
 * Roles list, or from its UserGroup. All licences come from one Licensing bound to one serial and
 * server date, so the refused, locked and passed cases differ only in how their details were
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Permit;
using ValbeVan.Permit.Models;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class StartPathEntityTests
    {
        private const string Serial = "VV-TEST-0001";
        private static readonly DateTime ServerDate = new DateTime(2026, 12, 13, 14, 0, 0);

        /// <summary>
        /// A download licence whose four plan expiries are null. Validated as it stands it is
        /// refused; passed through GetBin and GetLockBin it becomes the locked case.
        /// </summary>
        private static DownloadLicense Download() => DownloadLicense.Create("7K2PQ-9XW4M-HT3RB-C8VNE-1ZZZZ", ServerDate,
            ServicePlanExpiry.CreateNull(), ServicePlanExpiry.CreateNull(), ServicePlanExpiry.CreateNull(), ServicePlanExpiry.CreateNull(), true, 3);

        [Fact]
        public void Consent_IsValidAndDateManipulated_FollowItsLicence()
        {
            var licensing = new Licensing(Serial, ServerDate);
            var refused = new Consent { Details = licensing.Validate(Download()) };
            // Validating the lock built from the download's bin is what marks the consent as
            // date-manipulated while it stays invalid.
            var locked = new Consent { Details = licensing.Validate(licensing.GetLockBin(licensing.GetBin(Download()))) };
            // the licence as the program holds it after its check has passed
            var passed = new License(ServerDate, ServerDate, Serial);
            // A start ten days before the server date with a 365-day length puts the server date
            // inside the term, giving a consent that is valid and not manipulated.
            passed.SetValidLicense(ServerDate.AddDays(-10), 365, new[] { false, false, false }, Download());
            var valid = new Consent { Details = passed };

            Assert.False(refused.IsValid);
            Assert.False(refused.DateManipulated);
            Assert.True(locked.DateManipulated);
            Assert.False(locked.IsValid);
            Assert.True(valid.IsValid);
            Assert.False(valid.DateManipulated);
        }

        [Fact]
        public void User_HasRole_SeesTheRolesTheRoleEditorStored()
        {
            // RolesDialog hands its ticked roles to user.Roles; Staffs.Save copies RoleString onto the stored user
            var edited = new User { UserId = 7, Username = "ann" };
            // Setting Roles fills RoleString, and that string alone carries the roles onto the
            // separately built stored user.
            edited.Roles = new List<UserRole> { new UserRole { UserId = 7, RoleId = (int)Roles.TableManagement }, new UserRole { UserId = 7, RoleId = (int)Roles.CanSellPOS } };
            var stored = new User { UserId = 7, Username = "ann", RoleString = edited.RoleString };

            Assert.True(stored.HasRole(Roles.TableManagement));
            Assert.True(stored.HasRole(Roles.CanSellPOS));
            Assert.False(stored.HasRole(Roles.AssignTable));

            // Home's overdue-backup lockout keeps only CanSellPOS
            stored.Roles = stored.Roles.Where(x => x.RoleId == (int)Roles.CanSellPOS).ToList();
            Assert.False(stored.HasRole(Roles.TableManagement));
            Assert.True(stored.HasRole(Roles.CanSellPOS));
        }

        [Fact]
        public void User_InAGroup_HasTheGroupsRoles()
        {
            // UserDialog attaches a group (GroupId); the group's RoleString then stands for the user's own, as in CloudUserModel
            var user = new User { UserId = 8, Username = "ben", RoleString = ((int)Roles.CanSellPOS).ToString(), GroupId = 2,
                UserGroup = new UserGroup { Id = 2, RoleString = $"{(int)Roles.ReprintReceipt},{(int)Roles.TableManagement}" } };

            // The group's roles replace the user's own: TableManagement comes from the group, and
            // the user's own CanSellPOS no longer counts.
            Assert.True(user.HasRole(Roles.TableManagement));
            Assert.False(user.HasRole(Roles.CanSellPOS));
            // Home's role menu (MenuProvider) reads the same string
            Assert.Equal(user.UserGroup.RoleString, user.UserRoleString);
        }
    }
}
