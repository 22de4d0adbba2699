/*
 * Assembles one script for staff and user accounts from four source queries, in the order
 * designations, staffs, user groups, users, so reference rows land before the rows that name them.
 * Designations and user groups keep their ids through IDENTITY_INSERT blocks, while staffs and
 * users are plain guarded inserts. A table with no rows contributes nothing. Every statement
 * checks IF NOT EXISTS first, so the script can be rerun.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class StaffUserGenerator
    {
        /// <summary>
        /// Unlike the other queries here, nullable staff columns stay NULL: dates, remarks and
        /// optional ids use CASE or ISNULL(..., 'NULL') to emit the bare word NULL. Dates that are
        /// present are quoted in style 120, yyyy-mm-dd hh:mi:ss. Active defaults to 0 while
        /// Disengaged keeps NULL, and StaffId is written as quoted text of up to 36 characters.
        /// </summary>
        private const string StaffsQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Staffs WHERE StaffId = ''' + CAST(StaffId AS VARCHAR(36)) + ''')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Staffs (StaffId, DateOfBirth, QualificationId, DesignationId, ResumedOn, Active, Disengaged, DisengagementRemarks, NotifiedYears, AttendanceId, OutletId) VALUES ('''\r\n" +
            "                + CAST(StaffId AS VARCHAR(36)) + ''', '\r\n" +
            "                + CASE WHEN DateOfBirth IS NULL THEN 'NULL' ELSE '''' + CONVERT(VARCHAR, DateOfBirth, 120) + '''' END + ', '\r\n" +
            "                + ISNULL(CAST(QualificationId AS VARCHAR), 'NULL') + ', '\r\n" +
            "                + ISNULL(CAST(DesignationId AS VARCHAR), 'NULL') + ', '\r\n" +
            "                + CASE WHEN ResumedOn IS NULL THEN 'NULL' ELSE '''' + CONVERT(VARCHAR, ResumedOn, 120) + '''' END + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + ISNULL(CAST(CAST(Disengaged AS INT) AS VARCHAR), 'NULL') + ', '\r\n" +
            "                + CASE WHEN DisengagementRemarks IS NULL THEN 'NULL' ELSE '''' + REPLACE(DisengagementRemarks, '''', '''''') + '''' END + ', '\r\n" +
            "                + ISNULL(CAST(NotifiedYears AS VARCHAR), 'NULL') + ', '\r\n" +
            "                + ISNULL(CAST(AttendanceId AS VARCHAR), 'NULL') + ', '\r\n" +
            "                + ISNULL(CAST(OutletId AS VARCHAR), 'NULL') + ');'\r\n" +
            "              FROM Staffs";

        /// <summary>
        /// User groups keep their Id and UniversalId; Description and RoleString become empty
        /// strings when NULL.
        /// </summary>
        private const string UserGroupsQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM UserGroups WHERE Id = ' + CAST(Id AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO UserGroups (Id, Description, RoleString, UniversalId) VALUES ('\r\n" +
            "                + CAST(Id AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(RoleString, ''), '''', '''''') + ''', '''\r\n" +
            "                + UniversalId + ''');'\r\n" +
            "              FROM UserGroups";

        /// <summary>
        /// A missing GroupId is written as the bare word NULL, not 0. Active and OpenTill print as
        /// 0 or 1, and EnteredOn falls back to an empty quoted string when NULL.
        /// </summary>
        private const string UsersQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Users WHERE UserId = ' + CAST(UserId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Users (UserId, Username, Password, Active, EnteredOn, OpenTill, GroupId, RoleString) VALUES ('\r\n" +
            "                + CAST(UserId AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Username, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(Password, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, EnteredOn, 120), '') + ''', '\r\n" +
            "                + CAST(CAST(ISNULL(OpenTill, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + ISNULL(CAST(GroupId AS VARCHAR), 'NULL') + ', '''\r\n" +
            "                + REPLACE(ISNULL(RoleString, ''), '''', '''''') + ''');'\r\n" +
            "              FROM Users";

        /// <summary>
        /// Designations are matched on DesignationId and insert the quote-doubled Description
        /// together with UniversalId.
        /// </summary>
        private const string DesignationsQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Designations WHERE DesignationId = ' + CAST(DesignationId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Designations (DesignationId, Description, UniversalId) VALUES ('\r\n" +
            "                + CAST(DesignationId AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '''\r\n" +
            "                + UniversalId + ''');'\r\n" +
            "              FROM Designations";

        /// <summary>
        /// The order of the fetches does not affect the result; the script order is set by the
        /// order in which blocks are appended to combined below.
        /// </summary>
        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var designations = repo.GetList<string>(DesignationsQuery);
            var staffs = repo.GetList<string>(StaffsQuery);
            var groups = repo.GetList<string>(UserGroupsQuery);
            var users = repo.GetList<string>(UsersQuery);

            var combined = new List<string>();

            // DESIGNATIONS (dependency for staff)
            if (designations.Count > 0)
            {
                // Designations turn IDENTITY_INSERT off before the staff block, because SQL Server
                // allows it on for only one table per session and UserGroups turns it on later.
                combined.Add(
                    "SET IDENTITY_INSERT Designations ON;\n" +
                    string.Join("\n", designations) +
                    "\nSET IDENTITY_INSERT Designations OFF;"
                );
            }

            // STAFFS
            if (staffs.Count > 0)
            {
                combined.Add(string.Join("\n", staffs));
            }

            // USER GROUPS (must come before users)
            if (groups.Count > 0)
            {
                combined.Add(
                    "SET IDENTITY_INSERT UserGroups ON;\n" +
                    string.Join("\n", groups) +
                    "\nSET IDENTITY_INSERT UserGroups OFF;"
                );
            }

            // USERS
            if (users.Count > 0)
            {
                combined.Add(string.Join("\n", users));
            }

            // Blocks are separated by single newlines, and when all four lists are empty the
            // script SQL is an empty string.
            var sql = string.Join("\n", combined);

            return DataMigrationScript.Create(DataMigrationType.StaffUser, sql);
        }
    }
}
