using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Principal;
using EllaVanLib;
using QuasaVan;

namespace BelveVex
{
    /// <summary>
    /// The connected user (DOMAIN\user) and what the predefined roles let it do.
    /// The model names it AdminUser, AuthParams, IDataProvider, EllaVanParamsController and UserAccount.
    /// A user may do what the types of the roles it is a trustee of allow; the local administrator
    /// running the service may do everything.
    /// </summary>
    public class AdminUser
    {
        /// <summary>
        /// Empty strings are kept as given, so LogInName then becomes just the other part around
        /// the backslash.
        /// </summary>
        private string domain;
        private string user;

        public AdminUser(string domain, string user)
        {
            this.domain = domain;
            this.user = user;
        }

        /// <summary>
        /// Name of the user as it is written to the audit and compared with trustees.
        /// </summary>
        public string LogInName
        {
            get { return domain + @"\" + user; }
        }

        public string ConnectionIdentity { get { return LogInName; } }
        public string GetCurrentUser() { return LogInName; }
        public string GetUserId() { return LogInName; }
        public string getAuthMetod() { return LogInName; }

        internal AdminUser DataSource { get { return this; } }

        /// <summary>
        /// The service's own account, when it runs as a local administrator.
        /// </summary>
        public bool IsLocalAdministrator()
        {
            // True only when the connected name equals the account this process runs as (ignoring
            // case) and the process token holds the built-in Administrators role. The identity is
            // disposed after the check.
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                return String.Equals(LogInName, Environment.UserDomainName + @"\" + Environment.UserName, StringComparison.OrdinalIgnoreCase)
                    && new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public bool IsAdministrator()
        {
            // With no types given, only a SystemAdministrators role or the local administrator
            // passes.
            return HasRole(RoleType.SystemAdministrators);
        }

        public List<RoleType> GetAllRoleTypes()
        {
            return new List<RoleType>((RoleType[])Enum.GetValues(typeof(RoleType)));
        }

        /// <summary>
        /// Whether the user is a trustee of a role of one of the types given (system administrators always are).
        /// </summary>
        private bool HasRole(params RoleType[] types)
        {
            // Checked first, so the local administrator needs no database lookups.
            if (IsLocalAdministrator())
                return true;
            foreach (Trustee trustee in DataBaseManager.FindTrusteeByName(LogInName, this))
            {
                if (Grants(trustee, types))
                    return true;
            }
            // then the directory groups the user is a member of
            List<string> sids;
            try
            {
                // Group trustees are matched as DOMAIN\SID, the same form GetTrusteeSid produces.
                sids = Role.GetCurUsrSID(user, domain);
            }
            catch (Exception)
            {
                return false;   // no directory holds this domain: the user's own name only
            }
            foreach (string sid in sids)
            {
                foreach (Trustee trustee in DataBaseManager.FindTrustees(String.Empty, domain + @"\" + sid, this))
                {
                    if (Grants(trustee, types))
                        return true;
                }
            }
            return false;
        }

        private bool Grants(Trustee trustee, RoleType[] types)
        {
            // One role load per trustee examined. The first trustee that grants ends the search.
            RoleType type = DataBaseManager.LoadRoleByGuid(trustee.Role.Guid, this).Type;
            // A SystemAdministrators role satisfies every demand, whatever types were asked for.
            return type == RoleType.SystemAdministrators || Array.IndexOf(types, type) >= 0;
        }

        private void Demand(string message, params RoleType[] types)
        {
            // A null or empty message falls back to the standard access-denied text.
            if (!HasRole(types))
                throw new UnauthorizedAccessException(String.IsNullOrEmpty(message) ? QuasaVan.Properties.Resources.STR_ERROR_ACCESSDENIED : message);
        }

        /// <summary>
        /// The guid arguments are never passed on. Access depends only on role types, not on the
        /// object named.
        /// </summary>
        public void CheckAdministrationPermissions(string message, string guid) { Demand(message); }
        /// <summary>
        /// No role types are given, so only system administrators pass.
        /// </summary>
        public void CheckTaskPermissions() { Demand(null); }
        public void CheckReportPermissions() { Demand(null, RoleType.AccountManager, RoleType.ReportViewers); }
        public void CheckRoleEditPermissions(string message, string guid) { Demand(message); }
        public void CheckRoleViewPermissions(string message, string guid) { Demand(message, RoleType.AccountManager); }
        public void CheckFolderEditPermissions(string message, string guid) { Demand(message, RoleType.AccountManager); }
        public void CheckFolderViewPermissions(string message, string guid) { Demand(message, RoleType.AccountManager, RoleType.AccountsOperators, RoleType.ReportViewers, RoleType.CustomType); }
        public void CheckAccountViewPermissions(string message, string guid) { CheckFolderViewPermissions(message, guid); }
        public void InitTrustee(Role role, string trusteeName) { CheckRoleViewPermissions(null, role == null ? String.Empty : role.Guid); }

        // Folders (EllaVanParamsController)
        public void GetAccessToFolder(string message, string guid) { CheckFolderViewPermissions(message, guid); }
        public void GetAccessToFolderEnforcePermissions(string message, string guid) { CheckFolderEditPermissions(message, guid); }

        // Accounts (IDataProvider)
        public void LoadPermissionDemand(string message, string guid) { CheckFolderViewPermissions(message, guid); }
        public void PermissionDemand(string message, string guid) { CheckFolderEditPermissions(message, guid); }
        public void PermissionDemand(string message, string reason, string guid) { Demand(message, RoleType.AccountManager, RoleType.AccountsOperators); }
        public void PasswordPermissionDemand(string message, string guid) { Demand(message, RoleType.AccountManager, RoleType.AccountsOperators); }
        public void CheckInPermissionDemand(string message, string guid) { Demand(message, RoleType.AccountManager, RoleType.AccountsOperators); }

        // Password rules and managed systems (AuthParams)
        public void checkAccess(string message, string guid) { CheckFolderEditPermissions(message, guid); }
        public void checkObjectAccess(string message, string guid) { CheckFolderEditPermissions(message, guid); }

        /// <summary>
        /// Type of a trustee ("User" or "Group"); local when the directory does not hold it.
        /// </summary>
        public static string GetTrusteeType(string trusteeName, out bool isLocal)
        {
            SearchResult entry = FindInDirectory(trusteeName);
            isLocal = entry == null;
            // objectClass holds several values. An entry that is not found, or one without
            // "group", is reported as "User".
            return entry != null && entry.Properties["objectClass"].Contains("group") ? "Group" : "User";
        }

        /// <summary>
        /// DOMAIN\SID of a directory trustee; a local trustee is known by its name.
        /// </summary>
        internal static string GetTrusteeSid(string trusteeName)
        {
            SearchResult entry = FindInDirectory(trusteeName);
            if (entry == null)
                return trusteeName;
            // Only the first value of objectSid is used.
            object sid = entry.Properties["objectSid"][0];
            // .NET gives the SID's bytes; Mono's System.DirectoryServices gives them as UTF-8 text
            return trusteeName.Split('\\')[0] + @"\" + AD_Utils.GetSidString(sid as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)sid));
        }

        private static SearchResult FindInDirectory(string trusteeName)
        {
            // The domain is the text before the first backslash and the account is the text after
            // the last one. A name without a backslash is used as both.
            string[] name = trusteeName.Split('\\');
            string netbiosName = String.Empty, ldapDomain = String.Empty;
            try
            {
                AD_Utils.GetDomainParameters(name[0], ref netbiosName, ref ldapDomain);
            }
            catch (Exception)
            {
                return null;    // not a domain this service knows
            }
            using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + ldapDomain))
            using (DirectorySearcher searcher = new DirectorySearcher(entry, String.Format(AD_Utils.filter, name[name.Length - 1])))
                return searcher.FindOne();
        }
    }
}
