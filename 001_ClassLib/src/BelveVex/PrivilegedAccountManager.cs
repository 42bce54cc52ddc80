using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QuasaVan;
using QuasaVan.Properties;
using EllaVanLib;
using ProvidersLib;
using System.Management;
using System.IO;
using System.Xml;
using System.DirectoryServices;
using System.Web;
using System.Xml.Serialization;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using BelveVex.SQLRoles;
using AuditTables = BelveVex.AuditState;
using ProcessOperation = BelveVex.ManagedObjectType;
using ProcessState = BelveVex.TaskReason;

// Selectively remove warnings for unused variables in a dependent project https://stackoverflow.com/questions/10929942/selectively-remove-warnings-for-unused-variables-in-a-dependent-project
#pragma warning disable 0219

namespace BelveVex
{
    /// <summary>
    /// Holds one administrator's identity for its whole lifetime; the role and administration
    /// objects are created once in the constructor and returned as-is by their properties.
    /// </summary>
    public class PrivilegedAccountManager : IPrivilegedAccountManager
    {
        // Security Roles to be used by this PAM manager.
        private SecurityRoles _localRoles = null;
        // Administration settings to be used by this PAM manager.
        private Administration _localAdministration = null;
        // Log In Name of the Admin
        private AdminUser adminUser;

        /// <summary>
        /// Null until GetTasks assigns it; ComplitedSystems returns early while it is null and
        /// otherwise looks up tasks only in this list.
        /// </summary>
        private List<SystemTask> NotFinished;
        /// <summary>
        /// Written by ComplitedSystems just before NotFinished.Find so that the ContainsName
        /// predicate can read the wanted name; it is instance state shared between those two calls.
        /// </summary>
        private string currentTaskName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the PrivilegedAccountManager.
        /// </summary>
        /// <param name="UserName">Name of the connected PAM Administrator</param>
        public PrivilegedAccountManager(string UserName, bool IsLogged)
        {
            try
            {
                // For example "DOMAIN\jdoe" splits into exactly two parts, while "jdoe" or "A\B\C"
                // fail the length test below and are refused.
                string[] nameParts = UserName.Split('\\');

                // The domain part must equal the process's own domain name exactly, using C#'s
                // ordinal, case-sensitive string comparison.
                if (nameParts.Length != 2 || nameParts[0] != Environment.UserDomainName)
                    throw new Exception(Resources.STR_ERROR_ACCESSDENIED);

                // AdminUser must exist before the next two lines, because AdminConnection simply
                // returns this field and both objects keep it.
                adminUser = new AdminUser(nameParts[0], nameParts[1]);
                _localRoles = new SecurityRoles(AdminConnection);
                _localAdministration = new Administration(AdminConnection);

                // A successful login is written to the audit log only when the caller asks for it;
                // failed logins below are always audited.
                if (IsLogged)
                {
                    AuditLog.Log(AdminConnection.LogInName, string.Format(Resources.STR_LOGIN, AdminConnection.LogInName), true, "", "", AuditTables.REPORTS);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceInformation("Exception: UserName = {0}, IsLogged = {1}, Message = {2}", UserName, IsLogged,  ex.Message);

                // Any failure, including a null UserName throwing inside Split, is traced and
                // audited under the raw name supplied and then thrown again to the caller.
                AuditLog.Log(UserName, string.Format(Resources.STR_ERROR_LOGIN, UserName, Resources.STR_ERROR_ACCESSDENIED), false, "", "", AuditTables.REPORTS);

                throw ex;
            }
        }

        /// <summary>
        /// Adds the folder to the Tree as a Root Folder.
        /// Must be saved afterwards.
        /// </summary>
        /// <param name="Name">name of the folder to add.</param>
        /// <param name="Folder">reference to the Folder that has been added.</param>
        public void AddRootFolder(string Name, out Folder Folder)
        {
            // An empty or null name returns a null folder without checking permissions, saving or
            // auditing anything.
            if (string.IsNullOrEmpty(Name))
            {
                Folder = null;
                return;
            }

            // The permission check runs before the folder is created, so a refused caller leaves
            // nothing in the database.
            AdminConnection.CheckFolderEditPermissions(string.Format(Resources.STR_ERROR_FOLDERADDROOTFOLDER, Name, Resources.STR_ERROR_ACCESSDENIED), string.Empty);

            Folder = new Folder(Name, null, AdminConnection);

            DataBaseManager.SaveFolder(Folder, false);

            // The audit entry records the new folder's Guid under the folder audit table.
            AuditLog.Log(AdminConnection.LogInName, string.Format(Resources.STR_FOLDERADDROOT, Name), true, "", Folder.Guid, AuditTables.FOLDERS);
        }

        /// <summary>
        /// Gets list of Root Folders from the Folder Tree.
        /// </summary>
        public IEnumerable<Folder> RootFolders
        {
            get
            {
                try
                {
                    AdminConnection.CheckFolderViewPermissions(string.Empty, string.Empty);

                    // A null parent asks DataBaseManager for the top level of the folder tree;
                    // errors, including permission refusals, reach the caller through the rethrow.
                    return DataBaseManager.GetChildFolders(null, AdminConnection);
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets list of Account Types in a xml look-up file.
        /// </summary>
        public IEnumerable<ACCOUNT_TYPE> AccountTypes
        {
            get
            {
                // The file is read again on every access; nothing is cached. If it is missing or
                // yields no valid entries, the providers are loaded and the file is read once
                // more, this time without checking that it exists.
                List<ACCOUNT_TYPE> lRet = File.Exists(Path.Combine(DBSettings.InstallPath, Resources.STR_ACCOUNT_TYPE_FILE_PATH)) ? GetAccountTypes() : new List<ACCOUNT_TYPE>();
                if (lRet.Count == 0) // Not a good soultion, try find a place for quick list update.
                {
                    ManageProviders managerProviders = new ManageProviders();
                    managerProviders.LoadProviders();
                    lRet = GetAccountTypes();
                }
                return lRet;
            }
        }

        /// <summary>
        /// Requires account view permission, then builds one ACCOUNT_TYPE per ACCOUNT_TYPE element,
        /// copying the text of the child elements it recognises by name.
        /// </summary>
        private List<ACCOUNT_TYPE> GetAccountTypes()
        {
            AdminConnection.CheckAccountViewPermissions(string.Empty, string.Empty);

            List<ACCOUNT_TYPE> lRet = new List<ACCOUNT_TYPE>();

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external DTDs or entities while loading
            // the file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(Path.Combine(DBSettings.InstallPath, Resources.STR_ACCOUNT_TYPE_FILE_PATH));

            // GetElementsByTagName matches ACCOUNT_TYPE elements at any depth, in document order.
            XmlNodeList nodes = xmlDoc.GetElementsByTagName("ACCOUNT_TYPE");
            for (int i = 0; i < nodes.Count; i++)
            {
                ACCOUNT_TYPE accountType = new ACCOUNT_TYPE();

                XmlNodeList nodeChildren = nodes.Item(i).ChildNodes;
                for (int j = 0; j < nodeChildren.Count; j++)
                {
                    // Unknown child elements are ignored; if a child name appears twice, the later
                    // text overwrites the earlier one.
                    switch (nodeChildren[j].Name)
                    {
                        case "DisplayName":
                            accountType.DisplayName = nodeChildren[j].InnerText; break;
                        case "Description":
                            accountType.Description = nodeChildren[j].InnerText; break;
                        case "SystemDescription":
                            accountType.SystemDescription = nodeChildren[j].InnerText; break;
                        case "NameDescription":
                            accountType.NameDescription = nodeChildren[j].InnerText; break;
                        case "GUID":
                            accountType.GUID = nodeChildren[j].InnerText; break;
                        default:
                            break;
                    }
                }

                // Entries missing either DisplayName or GUID are dropped, so callers only see
                // types that have both.
                if (!string.IsNullOrEmpty(accountType.DisplayName) && !string.IsNullOrEmpty(accountType.GUID))
                {
                    lRet.Add(accountType);
                }
            }

            return lRet;
        }

        /// <summary>
        /// Finds accounts by Partial account name and maybe account type.
        /// </summary>
        /// <param name="WildcardAccountName">account name to search for, maybe with part of the name and '*' wildcards.</param>
        /// <param name="GuidAccountType">type of the account.</param>
        /// <returns>result of the search.</returns>
        public IEnumerable<Account> FindAccounts(string WildcardAccountName, string GuidAccountType)
        {
            try
            {
                // An empty type yields null rather than an empty list.
                if (string.IsNullOrEmpty(GuidAccountType))
                    return null;

                // This one resource value is turned into an empty type string before it reaches
                // the folder search.
                if (GuidAccountType == Resources.STR_AD_PRIVILEGED)
                { GuidAccountType = string.Empty; }

                // Double quotes are stripped, so a pattern typed as "adm*" with quotes becomes
                // adm*; a null pattern throws here and ends in the null return below.
                WildcardAccountName = WildcardAccountName.Replace("\"", "");

                AdminConnection.CheckAccountViewPermissions(string.Empty, string.Empty);

                // Reading RootFolders repeats a folder view check. Each root is then searched with
                // the third argument set to true, and the results are appended in root order.
                IEnumerable<Folder> folders = RootFolders;
                List<Account> accounts = new List<Account>();
                foreach (Folder folder in folders)
                {
                    accounts.AddRange(folder.FindAccounts(WildcardAccountName, GuidAccountType, true));
                }

                return accounts;
            }
            catch (Exception ex)
            {
                // Any exception, including a refused permission, gives the caller null, the same
                // value returned for an empty type.
                return null;
            }
        }

        /// <summary>
        /// Collection of Security Roles defined for this PAM Server.
        /// </summary>
        public SecurityRoles Roles
        {
            get
            {
                try
                {
                    // The view permission is checked on every read, but the same SecurityRoles
                    // instance from the constructor is returned each time.
                    AdminConnection.CheckRoleViewPermissions(string.Empty, string.Empty);

                    return _localRoles;
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// List of pending tasks awaiting for approval.
        /// </summary>
        public Approvals Approvals
        {
            // This property always throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Collection of Administration parameters / schedule.
        /// </summary>
        public Administration Administration
        {
            get
            {
                try
                {
                    AdminConnection.CheckAdministrationPermissions(string.Empty, string.Empty);

                    // The object returned is the one built in the constructor, and it shares this
                    // manager's AdminUser.
                    return _localAdministration;
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Works in a fixed order: the task permission check, then pending Modify tasks, then
        /// pending AutoChange tasks, then the pending system-task list. Any failure is sent to
        /// AuditLog.Error and yields an empty list.
        /// </summary>
        public List<SystemTask> GetTasks()
        {
            try
            {
                AdminConnection.CheckTaskPermissions();

                string message;
                List<Account> assignments = new List<Account>();

                try
                {
                    // Due tasks are queried with local time, while the status updates below are
                    // stamped with UTC.
                    assignments = DataBaseManager.GetUserTasks(ProcessState.Pending, ProcessOperation.Modify, DateTime.Now, AdminConnection);
                    int i = 0;
                    foreach (Account acc in assignments)
                    {
                        try
                        {
                            // AccountTypes returns a List, so the cast succeeds, but it re-reads
                            // the account type file for each account.
                            acc.CheckIn(AccountTypes as List<ACCOUNT_TYPE>);
                        }
                        catch (Exception ex)
                        {
                            // A failing account does not stop the loop; only its Modify activity
                            // moves from Pending to Error.
                            DataBaseManager.UpdateUserActivity(acc.Guid, ProcessOperation.Modify, ProcessState.Pending, ProcessState.Error, DateTime.Now.ToUniversalTime());
                        }

                    }

                    assignments = DataBaseManager.GetUserTasks(ProcessState.Pending, ProcessOperation.AutoChange, DateTime.Now, AdminConnection);

                    for (i = 0; i < assignments.Count; i++)
                    {
                        try
                        {
                            assignments[i].Load();
                            // Accounts that are checked out are not changed; their AutoChange
                            // activity is marked Locked and their attempt counter is set from the
                            // AutomaticallyChangePassword flag.
                            if (assignments[i].IsCheckedOut)
                            {
                                DataBaseManager.UpdateUserActivity(assignments[i].Guid, ProcessOperation.AutoChange, ProcessState.Locked, DateTime.Now.ToUniversalTime());
                                DataBaseManager.UpdateSetPasswordAttempts(assignments[i].Guid, ProcessOperation.AutoChange, DataBaseManager.Bool2Int(assignments[i].AutomaticallyChangePassword));
                            }
                            else
                            {
                                assignments[i].AutoChangePassword(AccountTypes as List<ACCOUNT_TYPE>);
                            }
                        }
                        catch (Exception ex)
                        {
                            // As above, one failing account is marked Error and the loop continues
                            // with the next.
                            DataBaseManager.UpdateUserActivity(assignments[i].Guid, ProcessOperation.AutoChange, ProcessState.Pending, ProcessState.Error, DateTime.Now.ToUniversalTime());
                        }
                    }

                    //получаем все задачи
                    NotFinished = DataBaseManager.GetManagedSystemTasks(ProcessState.Pending, AdminConnection);

                    // The caller receives the very list instance that ComplitedSystems will later
                    // search.
                    return NotFinished;
                }
                catch (Exception ex)
                {
                    // Errors after the permission check are logged with message and stack trace
                    // and turned into an empty list, so callers do not see an exception.
                    message = string.Format(Resources.STR_ERROR_TASKS, ex.Message, ex.StackTrace);
                    AuditLog.Error(message);
                    return new List<SystemTask>();
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(Resources.STR_ERROR_TASKS, ex.Message, ex.StackTrace);
                AuditLog.Error(message);
            }
            return new List<SystemTask>();
        }

        /// <summary>
        /// Marks the listed systems as done on the cached task named Name. If no task has that
        /// name, Find returns null and the exception raised by the next line is logged by the catch
        /// below.
        /// </summary>
        public void ComplitedSystems(string Name, List<string> ComplitedSystems)
        {
            try
            {
                AdminConnection.CheckTaskPermissions();

                if (NotFinished == null) return;

                // Must be set before Find, because the ContainsName predicate reads this field
                // instead of taking a parameter.
                currentTaskName = Name;
                SystemTask st = NotFinished.Find(ContainsName);
                st.ComplitedSystems(ComplitedSystems);
            }
            catch (Exception ex)
            {
                string message = string.Format(Resources.STR_ERROR_TASKS, ex.Message, ex.StackTrace);
                AuditLog.Error(message);
            }

        }

        // Predicate delegate method for list search.
        private bool ContainsName(SystemTask task)
        {
            // Uses an exact, case-sensitive name match; Find returns the first task that matches.
            return task.Name == currentTaskName;
        }

        public List<Reports> GetReports()
        {
            AdminConnection.CheckReportPermissions();

            // A new AuthorizationManager is created on each call, once the report permission check
            // has passed.
            return new AuthorizationManager().GetReports();
        }

        //взять все доменные имена из леса
        public List<string> GetDomaiNames()
        {
            List<string> result = new List<string>();

            // Starts from the computer's domain, not the administrator's domain.
            string RootDomainFQDN = Domain.GetComputerDomain().ToString();

            string RootDomainNetbiosName = string.Empty;
            string RootDomainDistinguishedName = string.Empty;

            // Fills the NetBIOS and distinguished names through the ref arguments; the
            // distinguished name may begin with a server prefix.
            AD_Utils.GetDomainParameters(RootDomainFQDN, ref RootDomainNetbiosName, ref RootDomainDistinguishedName);

            string ldapPrefix = "LDAP://";
            //получаем список всеъ доменных имен
            string server = RootDomainDistinguishedName.Substring(0, RootDomainDistinguishedName.IndexOf('/') + 1);
            DirectoryEntry partitions = new DirectoryEntry(ldapPrefix + server + "CN=Partitions,CN=Configuration," + RootDomainDistinguishedName.Substring(server.Length));

            foreach (DirectoryEntry de in partitions.Children)
            {
                // Only partition entries that have a dnsRoot are kept, lowercased, and each child
                // entry is disposed after it is read.
                if (de.Properties["dnsRoot"].Value != null)
                    result.Add(de.Properties["dnsRoot"][0].ToString().ToLower());
                de.Dispose();
            }
            partitions.Dispose();

            return result;
        }

        /// <summary>
        /// Returns the same AdminUser that the constructor shared with the roles and administration
        /// objects.
        /// </summary>
        internal AdminUser AdminConnection { get { return this.adminUser; } }
    }
}
