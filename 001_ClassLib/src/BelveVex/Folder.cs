/*
 * Models one folder in a tree of password-managed accounts and runs the folder's account and
 * subfolder operations against the database layer. Folder data lives in the fields and is
 * refreshed wholesale by Load, which many methods call first, so any unsaved in-memory change is
 * lost the next time Load runs. Every changing operation first passes a permission check on the
 * shared controller, then writes through DataBaseManager, then records a history event under the
 * controller's user id. Settings can be inherited from the parent folder, and UpdateAccSetting
 * pushes the resolved values down to accounts and subfolders. Accounts are added from plain names,
 * local machine users checked over WinNT, or domain and group managed service accounts looked up
 * over LDAP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using EllaVanLib;
using QuasaVan.Properties;
using System.ServiceModel;
using System.DirectoryServices;
using QuasaVan;
using EllaVanParamsController = BelveVex.AdminUser;
using Logger = BelveVex.AuditLog;
using AffectedObjectType = BelveVex.AuditState;
namespace BelveVex
{
    /// <summary>
    /// A folder is either new, created with a fresh GUID by AddChildFolder, or a handle built from
    /// a stored GUID whose other fields stay at their defaults until Load or AssignLoadedValues
    /// fills them.
    /// </summary>
    public class Folder : IFolder
    {
        /// <summary>
        /// An empty GUID makes Load and Save return at once and makes QueryAccountList return null,
        /// so a folder without one is never read or written.
        /// </summary>
        private string FOLDER_GUID = String.Empty;
        private string FOLDER_NAME = String.Empty;
        /// <summary>
        /// A null parent marks the root: both inheritance flags then read as false, and Delete
        /// refuses to run.
        /// </summary>
        private Folder FOLDER_PARENT = null;
        private FolderDiscovery FOLDER_AUTOMATED_DISCOVERY = null;
        private Boolean FOLDER_AUTOMATED_DISCOVERY_ENABLED = true;
        private AssignedRoles FOLDER_ASSOCIATED_ROLES = null;
        private Boolean FOLDER_ROLES_INHERITANCE_ENABLED = true;
        private Boolean FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED = true;
        /// <summary>
        /// Defaults below apply only until Load or AssignLoadedValues overwrites them.
        /// </summary>
        private CheckinBehavior FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR = CheckinBehavior.ChangePassword;
        private Boolean FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED = true;
        /// <summary>
        /// Checkout duration starts at 1 and is only a fallback; a loaded folder takes the stored
        /// value.
        /// </summary>
        private int FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION = 1;
        /// <summary>
        /// Created lazily by the AutomaticallyChangePassword getter when no value has been loaded
        /// or set.
        /// </summary>
        private AutomaticallyChangePassword FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY = null;
        private PasswordSettings FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS = null;
        private ManagmentAccount FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT = null;
        private Schedule FOLDER_PASSWORD_MAINTENANCE_SCHEDULE = null;
        private Workflow FOLDER_WORKFLOW_ROLE = null;
        private PassThroughAuthenticationSettings passThroughAuthenticationSettings = null;
        /// <summary>
        /// Filled only by Load, so it stays null until the first Load; the ChildFolders getter
        /// calls Load each time it is read.
        /// </summary>
        private IEnumerable<Folder> m_ChildFolders = null;
        /// <summary>
        /// Shared with every child folder and account created here; it gives each permission check
        /// and the user id written to the history log.
        /// </summary>
        private EllaVanParamsController m_belveVexParamsController = null;

        #region init
        /// <summary>
        /// Creates a brand-new folder with its own new GUID; nothing is stored until the caller
        /// passes it to DataBaseManager.SaveFolder.
        /// </summary>
        internal Folder(String name, Folder parent, EllaVanParamsController ellaVanController)
        {
            FOLDER_NAME = name;
            FOLDER_GUID = System.Guid.NewGuid().ToString();
            FOLDER_PARENT = parent;
            m_belveVexParamsController = ellaVanController;
        }

        /// <summary>
        /// Builds a handle for an already stored folder; only the GUID is known, so name, parent
        /// and settings are empty until Load runs.
        /// </summary>
        internal Folder(String guid, EllaVanParamsController ellaVanParamsController)
        {
            FOLDER_GUID = guid;
            m_belveVexParamsController = ellaVanParamsController;
        }
        #endregion

        #region Getter & Setter
        public String Guid
        {
            get
            {
                return FOLDER_GUID;
            }
            set
            {
            }
        }

        public String Name
        {
            get
            {
                return FOLDER_NAME;
            }
            set
            {
            }
        }

        /// <summary>
        /// Set only by the constructor, Load and AssignLoadedValues; there is no setter, so a
        /// folder cannot be moved through this property.
        /// </summary>
        public Folder ParentFolder
        {
            get
            {
                return FOLDER_PARENT;
            }
        }
        #endregion  
        #region Folder methods

        /// <summary>
        /// Creates, stores and logs one child folder under this folder and returns it through the
        /// out parameter.
        /// </summary>
        public void AddChildFolder(string Name, out Folder Folder)
        {
            // Loads first so this.Name in the permission message and history entry is the stored
            // name, not an empty one from a GUID-only handle.
            Load();
            // An empty or null name yields a null folder and no permission check, save or history
            // entry.
            if (String.IsNullOrEmpty(Name))
            {
                Folder = null;
                return;
            }
            // The permission check runs before the child is created, so a denied user leaves
            // nothing behind.
            m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERADDCHILDFOLDER, Name, this.Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
            Folder = new Folder(Name, this, m_belveVexParamsController);
            // The second argument is false here for a newly created folder, whereas Save passes
            // true for an existing one.
            DataBaseManager.SaveFolder(Folder, false);
            Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDCHILDFOLDER, Name, this.Name), true, string.Empty, Guid, AffectedObjectType.Other);
        }

        public IEnumerable<Folder> ChildFolders
        {
            get
            {
                // Each read reloads the whole folder from the database, so reading this also
                // overwrites any unsaved settings changed on this instance.
                Load();
                return m_ChildFolders;
            }
            set { }
        }

        // Delete folder with its accounts and child folders
        public void Delete()
        {
            // Removal runs depth first: this folder's accounts, then each child folder through its
            // own Delete, then the folder row itself, so a failure part-way leaves parents in
            // place while some descendants are already gone.
            Load();
            // The root folder, known by having no parent, can never be deleted.
            if (ParentFolder == null)
            {
                throw new Exception(String.Format(Resources.STR_ERROR_DELETE_ROOT_FOLDER, Name));
            }

            // Raised when the GUID is empty, since the delete calls below identify the folder only
            // by GUID.
            if (String.IsNullOrEmpty(Guid))
                throw new NullReferenceException();

            m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERDELETE, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);

            // Delete all accounts of this folder
            DeleteAllAccounts();

            // Delete child folders
            foreach (Folder FolderItem in ChildFolders)
            {
                // Each child repeats the same checks, so a permission failure on any descendant
                // stops the whole delete with an exception.
                FolderItem.Delete();
            }

            // Delete folder
            DataBaseManager.DeleteFolder(this);
            Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDELETE, Name), true, string.Empty, Guid, AffectedObjectType.Other);
        }
        #endregion

        #region Accounts methods

        /// <summary>
        /// Deletes all accunts (User, Service).
        /// </summary>
        public void DeleteAllAccounts()
        {
            // Removes every managed system tied to each account held directly in this folder, then
            // deletes the folder's accounts in one database call; child folders are not touched
            // here.
            Load();
            m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERDELETEADDACCOUNTS, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
            // An empty wildcard, no account type and no child search mean every account directly
            // in this folder; the cast relies on FindAccounts handing back a List.
            List<Account> l_accountList = (List<Account>)FindAccounts(String.Empty, null, false);
            for (int i = 0; i < l_accountList.Count; i++)
            {
                // Managed systems are loaded per account before being deleted, because the account
                // objects from the search do not carry them yet.
                l_accountList[i].ManagedSystems.Load();
                List<ManagedSystem> l_ParentSystemList = (List<ManagedSystem>)l_accountList[i].ManagedSystems.Systems;
                for (int j = 0; j < l_ParentSystemList.Count; j++)
                {
                    l_ParentSystemList[j].Delete();
                }
            }
            // Deletes the accounts by folder GUID after their managed systems are gone, so no
            // managed system is left pointing at a removed account.
            DataBaseManager.DeleteAccount(Guid, null, true);
            Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDELETEALLACCOUNTS, Name), true, string.Empty, Guid, AffectedObjectType.Other);
        }

        /// <summary>
        /// Returns folder list in tree without child folders.
        /// </summary>
        public IEnumerable<Folder> RootFolders
        {
            get
            {
                // Reads the top-level folders from the database; any failure in the access check
                // or the read is caught and yields null instead of an exception.
                IEnumerable<Folder> Folders;

                try
                {
                    // Empty message and empty GUID ask the controller for access at the tree level
                    // rather than for one folder.
                    m_belveVexParamsController.GetAccessToFolder(String.Empty, String.Empty);
                    // A null parent asks for folders with no parent, which are the roots.
                    Folders = DataBaseManager.GetChildFolders(null, m_belveVexParamsController);
                }
                catch (Exception)
                {
                    Folders = null;
                }
                return Folders;
            }
        }


        /// <summary>
        /// Adds local user accounts from names in "Computer\User" form and returns only those newly
        /// created. Each name gets a discovery record: Successful when added, Error when the name
        /// is malformed or the save fails, None when an account of that name already exists.
        /// Failures are recorded, never thrown, so one bad name does not stop the rest.
        /// </summary>
        public List<Account> AddListLocalAcc(List<String> accName, List<ACCOUNT_TYPE> PAMAccountTypes)
        {
            List<Account> accountList = new List<Account>();
            // Resolves the type by the display name "Local User"; if that name is not in the given
            // list the GUID is empty and accounts are looked up and saved with an empty type.
            string UserTypeGUID = GetGUIDFromAccountTypeDisplayName(@"Local User", PAMAccountTypes);
            //iterate in loop
            Account l_Account;
            string Name = string.Empty;
            for (int i = 0; i < accName.Count; i++)
            {
                Name = accName[i];
                // Example: "host.corp.local\admin" splits into "host.corp.local" and "admin", and
                // the system part is cut to its first label, giving "host\admin"; "HOST\admin" has
                // no dot and is kept as it is.
                string[] nameParts = Name.Split('\\');
                if (nameParts.Length > 1)
                {
                    string[] systemParts = nameParts[0].Split('.');
                    if (systemParts.Length > 1)
                    {
                        Name = systemParts[0] + @"\" + nameParts[1];
                    }
                }
                else
                {
                    // A name without a backslash cannot name a machine, so it is recorded as an
                    // error and skipped.
                    DataBaseManager.CreateDiscoverItem(string.Empty, accName[i], TypeDiscovery.DomainAccount, TypeDiscoveryStatus.Error, string.Format("Wrong Local user name - {0}.", accName[i]));
                    continue;
                }

                // The duplicate check uses the shortened name, so "host.corp.local\admin" and
                // "host\admin" count as the same account.
                IEnumerable<Account> l_AccountList = DataBaseManager.FindAccount(Name, UserTypeGUID, m_belveVexParamsController);
                //if not exist - add
                if (l_AccountList.Count() == 0)
                {
                    try
                    {
                        l_Account = new Account(Name, UserTypeGUID, this, m_belveVexParamsController);
                        DataBaseManager.SaveAccount(l_Account, false);
                        DataBaseManager.CreateDiscoverItem(l_Account.Guid, l_Account.Name, TypeDiscovery.DomainAccount, TypeDiscoveryStatus.Successful, string.Empty);
                        // The managed system is the full machine text before the first backslash
                        // of the original name, not the shortened one stored on the account.
                        l_Account.ManagedSystems.Add(accName[i].Substring(0, accName[i].IndexOf('\\')), "LOCALCOMPUTER");
                        Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, Name, this.Name), true, string.Empty, Guid, AffectedObjectType.Other);
                        Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, Name, this.Name), true, string.Empty, l_Account.Guid, AffectedObjectType.UserAccount);
                        accountList.Add(l_Account);
                    }
                    catch (Exception ex)
                    {
                        DataBaseManager.CreateDiscoverItem(string.Empty, accName[i], TypeDiscovery.DomainAccount, TypeDiscoveryStatus.Error, ex.Message);
                    }
                }
                else
                {
                    // An existing account is reported with status None and is not added to the
                    // returned list.
                    DataBaseManager.CreateDiscoverItem(string.Empty, l_AccountList.ElementAt(0).Name, TypeDiscovery.DomainAccount, TypeDiscoveryStatus.None, string.Empty);
                }
            }
            return accountList;
        }

        /// <summary>
        /// Creates an account of any type with an encrypted stored password; the out account stays
        /// null when nothing is created. Every exception, including the duplicate-name one raised
        /// here, is rethrown wrapped in the common error message formatted with the account name.
        /// </summary>
        public void AddGenericAccount(string Name, string GuidAccountType, out Account account, string password)
        {
            IEnumerable<Account> accountList;
            List<Account> accounts = null;
            try
            {
                account = null;
                // Returns early only when the folder GUID, name, type and password are all empty;
                // any one of them being set lets the method go on.
                if (String.IsNullOrEmpty(Guid) && String.IsNullOrEmpty(Name) && String.IsNullOrEmpty(GuidAccountType) && String.IsNullOrEmpty(password))
                {
                    return;
                }
                // Uniqueness is by name and account type across the whole database, not just this
                // folder.
                accountList = DataBaseManager.FindAccount(Name, GuidAccountType, m_belveVexParamsController);
                //If account can be added
                if (accountList.Count() == 0)
                {
                    // The permission check happens only once the name is known to be free, so a
                    // duplicate reports the owning folder even to a user without rights here.
                    m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERADDACCOUNT, this.Name, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
                    account = new Account(Name, GuidAccountType, this, m_belveVexParamsController);
                    // The password is turned into a secure string and encrypted before it reaches
                    // the database layer.
                    string encryptedPassword = new BelveVex.ConfigurationCommon.EncAndDec().EncryptString(Converter.StringToSecurityString(password));
                    DataBaseManager.SaveGenericAccount(account, false, encryptedPassword);
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, Name, this.Name), true, String.Empty, Guid, AffectedObjectType.Other);
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, Name, this.Name), true, String.Empty, account.Guid, AffectedObjectType.UserAccount);
                }
                else
                {
                    accounts = (List<Account>)accountList;
                    // The owning folder is loaded so its stored name can appear in the duplicate
                    // error.
                    Folder folder = accounts[0].ParentFolder;
                    folder.Load();
                    string parentName = folder.Name;
                    throw new Exception(String.Format(Resources.STR_ERROR_ADD_USER_INTABLE, Name, parentName));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(string.Format(Resources.STR_COMMON_ERROR_MESSAGE + ex.Message, Name)));
            }
        }

        /// <summary>
        /// Adds an account after checking that no account with the same name and type exists, then
        /// hands it to the local user or directory path based on the type GUID. Returns null only
        /// when folder GUID, name and type are all empty.
        /// </summary>
        public Account AddAccount(String Name, String GuidAccountType, IEnumerable<ACCOUNT_TYPE> PAMAccountTypes)
        {
            if (String.IsNullOrEmpty(Guid) && String.IsNullOrEmpty(Name) && String.IsNullOrEmpty(GuidAccountType))
            {
                return null;
            }

            IEnumerable<Account> accountList = DataBaseManager.FindAccount(Name, GuidAccountType, m_belveVexParamsController);

            if (accountList.Count() == 0)
            {
                m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERADDACCOUNT, this.Name, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
                //Get list of Account Account Types (hard-coded types local user or generic account) which  are added to PAM
                string LocalWinGUID = GetGUIDFromAccountTypeDisplayName(@"Local User", PAMAccountTypes);
                // Each lookup yields an empty string when the display name is missing from the
                // supplied types, so the comparisons below match only types present in the list.
                string GMSAGUID = GetGUIDFromAccountTypeDisplayName(@"Group Managed Service Account", PAMAccountTypes);
                string DomainGUID = GetGUIDFromAccountTypeDisplayName(@"Domain", PAMAccountTypes);
                //If selected account is local user account
                if (GuidAccountType == LocalWinGUID)
                {
                    return AddGenericLocalUserAccount(Name, GuidAccountType);
                }
                //If selected account is group MSA or domain account
                else if (GuidAccountType == GMSAGUID || GuidAccountType == DomainGUID)
                {
                    // Domain accounts and group managed service accounts both go through the same
                    // LDAP lookup by account name.
                    return AddGMSAAccount(Name, GuidAccountType);
                }
                else
                {
                    throw new Exception("Incorrect account type!");
                }
            }
            else
            {
                List<Account> accounts = (List<Account>)accountList;
                Folder folder = accounts[0].ParentFolder;
                folder.Load();
                string parentName = folder.Name;
                // A duplicate name, whether in this folder or elsewhere, is reported with the
                // folder that already holds it.
                throw new Exception(string.Format(Resources.STR_ERROR_ADD_USER_INTABLE, Name, parentName));
            }
        }
        /// <summary>
        /// Returns the GUID of the first type whose display name matches exactly, including case,
        /// or an empty string when none does.
        /// </summary>
        private string GetGUIDFromAccountTypeDisplayName(string AccountName, IEnumerable<ACCOUNT_TYPE> PAMAccountTypes)
        {
            foreach (ACCOUNT_TYPE PAMAccountType in PAMAccountTypes)
            {
                if (PAMAccountType.DisplayName == AccountName)
                {
                    return PAMAccountType.GUID;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Escapes backslash, asterisk, both parentheses and the null character as their two-digit
        /// hex codes, as LDAP search filters require, so a name cannot change the filter's
        /// structure; for example "a*b" becomes "a\2ab". Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }
        /// <summary>
        /// Checks a domain or managed service account in Active Directory and stores it in this
        /// folder; inside this method Name is the folder's name, while AccountName is the account.
        /// </summary>
        private Account AddGMSAAccount(string AccountName, string AccountTypeGuid)
        {
            string domainName = String.Empty;
            string GMSAName = String.Empty;

            if (AccountName.ToLower() == (System.Environment.UserDomainName + @"\" + System.Environment.UserName).ToLower())
            {
                throw new System.ServiceModel.FaultException(Resources.STR_ERR_DNTADD_INHUSR);
            }
            if (AccountName.ToLower() == System.Environment.UserName.ToLower())
            {
                throw new System.ServiceModel.FaultException(Resources.STR_ERR_DNTADD_INHUSR);
            }
            // A backslash anywhere after the first character splits the text at the first one;
            // otherwise the process's own domain is assumed, so "svc1" under domain CORP is stored
            // as "CORP\svc1".
            if ((AccountName.IndexOf('\\') != -1) & (AccountName.IndexOf('\\') != 0))
            {
                domainName = AccountName.Substring(0, AccountName.IndexOf('\\'));
                GMSAName = AccountName.Substring(AccountName.IndexOf('\\') + 1);
            }
            else
            {
                domainName = System.Environment.UserDomainName;
                GMSAName = AccountName;
                AccountName = domainName + @"\" + AccountName;
            }
            string netbiosName = String.Empty;
            string ldapDomain = String.Empty;
            DirectoryEntry rootEntry = null;
            try
            {
                // Resolves the given domain into the LDAP domain string used to build the search
                // root.
                EllaVanLib.AD_Utils.GetDomainParameters(domainName, ref netbiosName, ref ldapDomain);
                string ldapPath = String.Concat("LDAP://", ldapDomain);
                rootEntry = new DirectoryEntry(ldapPath);
                // Reading Name forces the directory entry to bind, so an unreachable or wrong
                // domain fails here and is reported as a bad domain name rather than during the
                // search.
                rootEntry.Name.ToString();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Invalid domain credentials for domain - {0}. Error - {1}", domainName, ex.Message);
                throw new Exception(string.Format(Resources.STR_ERROR_ICORRECT_DCNAME, domainName));
            }

            try
            {
                // Matches on SAMAccountName, the part after the backslash, escaped before it goes
                // into the filter.
                string filter = String.Concat("(SAMAccountName=", EscapeLdapFilterValue(GMSAName), ")");
                DirectorySearcher searcher = new DirectorySearcher(rootEntry, filter);
                SearchResult result = searcher.FindOne();
                if (result == null)
                {
                    Trace.TraceWarning("GMSA - {0} not found!", GMSAName);
                    // This and any failure below, including a denied permission check, are
                    // rewrapped by the catch into the search error message with the account name.
                    throw new Exception(Resources.STR_ERROR_ADD_USER_TO_PAM);
                }
                else
                {
                    //check exist in pam
                    m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERADDACCOUNT, Name, AccountName, Resources.STR_ERROR_ACCESSDENIED), Guid);
                    // The full DOMAIN\name text becomes the stored account name, so the same
                    // account given with or without a domain is stored in one form.
                    Account l_account = new Account(AccountName, AccountTypeGuid, this, m_belveVexParamsController);
                    DataBaseManager.SaveAccount(l_account, false);
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, AccountName, Name), true, string.Empty, Guid, AffectedObjectType.Other);
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, AccountName, Name), true, string.Empty, l_account.Guid, AffectedObjectType.UserAccount);
                    return l_account;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Resources.STR_ERROR_SEARCH_GMSA, AccountName, ex.Message));
            }
        }
        /// <summary>
        /// Verifies over the WinNT provider that the machine exists and holds a user of that name
        /// before storing the account and linking the machine as its managed system. Any failure is
        /// rethrown inside the common error message formatted with the account name.
        /// </summary>
        private Account AddGenericLocalUserAccount(String Name, String GuidAccountType)
        {
            String localAccountName = String.Empty;
            String SystemName = String.Empty;

            try
            {
                //Take computer and user nameds from given text
                //<param name="AccountName">Computer\User</param>
                if ((Name.IndexOf('\\') != -1) & (Name.IndexOf('\\') != 0))
                {
                    // Example: "PC01\admin" gives system "PC01" and user "admin"; text with no
                    // backslash, or one at the start, is rejected.
                    SystemName = Name.Substring(0, Name.IndexOf('\\'));
                    localAccountName = Name.Substring(Name.IndexOf('\\') + 1);
                }
                else
                {
                    throw new Exception(string.Format(Resources.STR_ERROR_ADD_USER_NAME));
                }


                //Check that the given system is a computer.
                string hostName = string.Format("WinNT://{0}", @SystemName.ToUpper());
                DirectoryEntry localMachine = new DirectoryEntry(hostName);

                // Reading SchemaClassName binds to the machine, so an unknown host fails here
                // before the class check.
                if (localMachine.SchemaClassName.ToLower() != "computer")
                    throw new Exception(String.Format(Resources.STR_ERROR_ICORRECT_SYSTEM_NAME, SystemName));

                //Use directory service again to find the account on that system.
                string accountPath = string.Format("WinNT://{0}/{1}", @SystemName.ToUpper(), @localAccountName.ToUpper());
                DirectoryEntry localAccount = new DirectoryEntry(accountPath);
                if (localAccount.SchemaClassName.ToLower() != "user")
                    throw new Exception(String.Format(Resources.STR_ERROR_ADD_USER_COMP, Name));

                // Both the user name and its parent machine name must match what was asked for,
                // ignoring case, before anything is stored.
                if (localAccount.Name.ToUpper() == localAccountName.ToUpper() & localAccount.Parent.Name.ToUpper() == SystemName.ToUpper())
                {
                    m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERADDACCOUNT, this.Name, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
                    Account l_account = new Account(Name, GuidAccountType, this, m_belveVexParamsController);
                    DataBaseManager.SaveAccount(l_account, false);
                    // The account is read back by its new GUID before its managed system is added,
                    // so the link is made on the stored record.
                    Account l_newAccount = new Account(l_account.Guid, m_belveVexParamsController);
                    l_newAccount.ManagedSystems.Add(SystemName, string.Empty);
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, Name, this.Name), true, String.Empty, Guid, AffectedObjectType.Other);
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, Name, this.Name), true, String.Empty, l_account.Guid, AffectedObjectType.UserAccount);
                    return l_account;
                }
                else
                    throw new Exception(Resources.STR_ERROR_ADD_USER_TO_PAM);

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(string.Format(Resources.STR_COMMON_ERROR_MESSAGE + ex.Message, Name)));
            }
        }

        /// <summary>
        /// QueryAccountList returns list of accounts.
        /// number of pages define with num_items_per_page - item count per one list.
        /// Filter - string refference to set of parameter as 
        /// (GUID = '5bdb8e64-a654-4ecc-bb12-17f46c81a9a2' OR GUID = '348ce76b-9c0d-4451-b53a-b3fe445485b6') -
        /// filter shows only account of given GUID.
        /// total_pages define buffer for number of pages need to show list in full.
        /// </summary>
        /// <param name="Filter"></param>
        /// <param name="num_items_per_page"></param>
        /// <param name="total_pages"></param>
        /// <returns></returns>
        public IEnumerable<Account> QueryAccountList(String Filter,
                                                     Sort_By_Column sortby_column_id,
                                                     Sort_Order sort_order,
                                                     int num_items_per_page,
                                                     int page_num,
                                                     out int total_pages)
        {
            // A folder without a GUID gives zero pages and a null list instead of an empty one.
            if (String.IsNullOrEmpty(Guid))
            {
                total_pages = 0;
                return null;
            }
            // Pages are cut in memory from the full sorted result of this folder's accounts; the
            // cast relies on the database layer returning a List.
            List<Account> Accounts = (List<Account>)DataBaseManager.FindAccounts(
                                                                                                             Filter,
                                                                                                             sortby_column_id,
                                                                                                             sort_order,
                                                                                                             null,
                                                                                                             false,
                                                                                                             this,
                                                                                                             m_belveVexParamsController);

            List<Account> temporaryAccounts = new List<Account>();
            int remindCount;
            // A size of zero or less means one page holding everything, and at least 1 so the
            // division below never divides by zero.
            if (num_items_per_page <= 0)
                num_items_per_page = Math.Max(Accounts.Count, 1);
            int actual_num_items_per_page = num_items_per_page;
            // Pages are rounded up: 25 accounts at 10 per page give 2 remainder 5, so 3 pages.
            total_pages = Math.DivRem(Accounts.Count, num_items_per_page, out remindCount);
            if (remindCount != 0)
            {
                total_pages = total_pages + 1;
            }
            // A page number at or past the last page is clamped to the last one, which may hold
            // fewer items: with 25 accounts and 10 per page, asking for page 5 returns items 21 to
            // 25.
            if (total_pages <= page_num)
            {
                page_num = total_pages;
                actual_num_items_per_page = Accounts.Count - (total_pages - 1) * num_items_per_page;
            }
            // Pages are numbered from 1: page 2 at 10 per page starts at item 11, taken from index
            // 10. Page 0 or below gives a negative skip, which LINQ treats as zero, so the first
            // page is returned.
            int startIndex = num_items_per_page * (page_num - 1) + 1;
            temporaryAccounts.AddRange(Accounts.Skip(startIndex - 1).Take(actual_num_items_per_page));
            return temporaryAccounts;

        }
        /// <summary>
        /// Returns all existing PAM accounts of all folders in the tree from PAM account database.
        /// </summary>
        /// <param name="Wildcard"></param>
        /// <returns></returns>
        public IEnumerable<Account> FindAccounts(String Wildcard, String GuidAccountType, Boolean search_child_folders)
        {
            // Returns null only when both the folder GUID and the type are empty; a null or empty
            // wildcard otherwise lists all matching accounts.
            if (String.IsNullOrEmpty(Guid) && String.IsNullOrEmpty(GuidAccountType))
            {
                return null;
            }
            IEnumerable<Account> accounts = DataBaseManager.FindAccounts(
                                                                                                   Wildcard,
                                                                                                   Sort_By_Column.Name,
                                                                                                   Sort_Order.ASC,
                                                                                                   GuidAccountType,
                                                                                                   search_child_folders,
                                                                                                   this,
                                                                                                   m_belveVexParamsController);
            // With child search on, each subfolder's accounts are appended after this folder's,
            // depth first, into the list the database layer returned; the cast relies on that
            // result being a List.
            if (search_child_folders)
            {
                // Reading ChildFolders reloads this folder, refreshing its fields before the
                // recursion.
                List<Folder> ChildList = (List<Folder>)ChildFolders;
                for (int i = 0; i < ChildList.Count; i++)
                {
                    ((List<Account>)accounts).AddRange(ChildList[i].FindAccounts(Wildcard, GuidAccountType, true));
                }
            }

            return accounts;
        }

        /// <summary>
        /// Adds accounts by name in bulk, skipping any name that already exists with this type;
        /// existing names are passed over without error or log entry.
        /// </summary>
        public void Import(List<String> ImportStrings, String GuidAccountType)
        {
            if (String.IsNullOrEmpty(Guid) && String.IsNullOrEmpty(GuidAccountType))
            {
                return;
            }
            Load();
            // A single permission check covers the whole batch, with all names joined by commas in
            // its message, so one denial stops every import.
            m_belveVexParamsController.GetAccessToFolderEnforcePermissions(string.Format(Resources.STR_ERROR_FOLDERADDACCOUNT, Name, String.Join(", ", ImportStrings), Resources.STR_ERROR_ACCESSDENIED), Guid);
            for (int i = 0; i < ImportStrings.Count; i++)
            {
                if (DataBaseManager.FindAccount(ImportStrings[i], GuidAccountType, m_belveVexParamsController).Count == 0)
                {
                    Account account = new Account(ImportStrings[i], GuidAccountType, this, m_belveVexParamsController);
                    DataBaseManager.SaveAccount(account, false);
                    // Only the account-side history event is written here, not the folder-side one
                    // the single-add methods also write.
                    Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERADDACCOUNT, ImportStrings[i], Name), true, String.Empty, account.Guid, AffectedObjectType.UserAccount);
                }
            }
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Defines automatically  beginning  AD discovery or not. 
        /// If yes - phase defines in FolderDiscovery.
        /// </summary>
        public Boolean AutomatedDiscoveryEnabled
        {
            get
            {
                return FOLDER_AUTOMATED_DISCOVERY_ENABLED;
            }
            set
            {
                FOLDER_AUTOMATED_DISCOVERY_ENABLED = value;
            }
        }

        /// <summary>
        /// Discovery properties of folder.
        /// </summary>
        public FolderDiscovery AutomatedDiscovery
        {
            get
            {
                return FOLDER_AUTOMATED_DISCOVERY;
            }
            set
            {
                FOLDER_AUTOMATED_DISCOVERY = value;
            }
        }


        /// <summary>
        /// Role inheritance flag.
        /// If flag false - AssignedRoles has used, 
        /// if true - AssignedRoles did't use - 
        /// newer roles of parent add for this childfolder.
        /// </summary>
        public Boolean RolesInherittanceEnabled
        {
            get
            {
                // The root never inherits roles, whatever the stored flag says.
                if (ParentFolder == null)
                {
                    return false;
                }
                return FOLDER_ROLES_INHERITANCE_ENABLED;
            }
            set
            {
                // Turning inheritance on for a root folder is ignored; turning it off is always
                // stored.
                if (value && ParentFolder == null)
                {
                    return;
                }

                FOLDER_ROLES_INHERITANCE_ENABLED = value;
            }
        }

        /// <summary>
        /// Lis of roles add to current folder
        /// </summary>
        public AssignedRoles AssignedRoles
        {
            get
            {
                // Inheritance climbs the parent chain until a folder with inheritance off, at the
                // latest the root; the parent is read as it stands, so a parent built only from a
                // GUID has no parent of its own and returns its own stored roles.
                if (RolesInherittanceEnabled)
                {
                    return ParentFolder.AssignedRoles;
                }
                return FOLDER_ASSOCIATED_ROLES;
            }
            set
            {
                // The setter always stores this folder's own roles, even while inheritance hides
                // them.
                FOLDER_ASSOCIATED_ROLES = value;
            }
        }


        /// <summary>
        /// inheritance flag. 
        /// </summary>
        public Boolean PasswordMaintenanceInheritanceEnabled
        {
            // The root never inherits password maintenance settings.
            get
            {
                if (ParentFolder == null)
                {
                    return false;
                }
                return FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED;
            }
            set
            {
                // Turning inheritance on at the root is ignored.
                if (value && ParentFolder == null)
                    return;
                FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED = value;
            }
        }
        /// <summary>
        /// The setters of this and the other inherited settings below store the folder's own value,
        /// which is only read back while inheritance is off.
        /// </summary>
        public CheckinBehavior CheckinBehavior
        {
            get
            {
                if (PasswordMaintenanceInheritanceEnabled)
                    return ParentFolder.CheckinBehavior;
                return FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR;
            }
            set
            {
                FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR = value;
            }
        }
        public Boolean MaximumPasswordCheckoutDurationEnabled
        {
            get
            {
                if (PasswordMaintenanceInheritanceEnabled)
                    return ParentFolder.MaximumPasswordCheckoutDurationEnabled;
                return FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED;
            }
            set
            {
                FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED = value;
            }
        }
        public int MaximumPasswordCheckoutDuration
        {
            get
            {
                if (PasswordMaintenanceInheritanceEnabled)
                    return ParentFolder.MaximumPasswordCheckoutDuration;
                return FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION;
            }
            set
            {
                FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION = value;
            }
        }

        /// <summary>
        /// With inheritance off, a folder that has no stored value creates one for its own GUID on
        /// first read and keeps it, so this getter never returns null.
        /// </summary>
        public AutomaticallyChangePassword AutomaticallyChangePassword
        {
            get
            {
                if (PasswordMaintenanceInheritanceEnabled)
                    return ParentFolder.AutomaticallyChangePassword;
                if (FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY != null)
                    return FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY;
                FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY = new AutomaticallyChangePassword(Guid, m_belveVexParamsController);
                return FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY;

            }
            set
            {
                // Null is ignored, so the lazily created value cannot be cleared through the
                // setter.
                if (value == null)
                    return;
                FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY = value;
            }
        }

        /// <summary>
        /// Unlike the other inherited getters, this one loads the parent before reading, so the
        /// value comes from the parent's stored data and the climb continues up the chain.
        /// </summary>
        public PasswordSettings PasswordSettings
        {
            get
            {
                //parent folder is exists
                if (PasswordMaintenanceInheritanceEnabled && ParentFolder != null)
                {
                    ParentFolder.Load();
                    return ParentFolder.PasswordSettings;
                }
                return FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS;
            }
            set
            {
                FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS = value;
            }
        }

        public ManagmentAccount ManagmentAccount
        {
            get
            {
                return FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT;
            }
            set
            {
                FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT = value;
            }
        }

        public Schedule Schedule
        {
            get
            {
                return FOLDER_PASSWORD_MAINTENANCE_SCHEDULE;
            }
            set
            {
                FOLDER_PASSWORD_MAINTENANCE_SCHEDULE = value;
            }
        }

        public Workflow Workflow
        {
            get
            {
                return FOLDER_WORKFLOW_ROLE;
            }
            set
            {
                FOLDER_WORKFLOW_ROLE = value;
            }
        }

        public PassThroughAuthenticationSettings PassThroughAuthentication
        {
            get
            {
                return passThroughAuthenticationSettings;
            }
        }

        #endregion

        #region Save, Load from DAL
        /// <summary>
        /// Refreshes every field of this instance from a copy freshly read by GUID, then reloads
        /// the child folder list. Since the copy is read through its getters, inherited settings
        /// are stored here already resolved from the parent, and a missing automatic-change value
        /// arrives newly created.
        /// </summary>
        public void Load()
        {
            // A folder without a GUID cannot be looked up and keeps its current state.
            if (String.IsNullOrEmpty(Guid))
            {
                return;
            }
            // This read access check, not the enforcing one, guards loading; Save uses the same
            // kind of check.
            m_belveVexParamsController.GetAccessToFolder(string.Format(Resources.STR_ERROR_FOLDERLOAD, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
            Folder l_Folder = DataBaseManager.LoadFolderByGuid(Guid, m_belveVexParamsController);
            FOLDER_NAME = l_Folder.Name;
            FOLDER_PARENT = l_Folder.ParentFolder;
            FOLDER_AUTOMATED_DISCOVERY_ENABLED = l_Folder.AutomatedDiscoveryEnabled;
            FOLDER_AUTOMATED_DISCOVERY = l_Folder.AutomatedDiscovery;
            FOLDER_ROLES_INHERITANCE_ENABLED = l_Folder.RolesInherittanceEnabled;
            FOLDER_ASSOCIATED_ROLES = l_Folder.AssignedRoles;
            FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED = l_Folder.PasswordMaintenanceInheritanceEnabled;
            FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR = l_Folder.CheckinBehavior;
            FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED = l_Folder.MaximumPasswordCheckoutDurationEnabled;
            FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION = l_Folder.MaximumPasswordCheckoutDuration;
            FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY = l_Folder.AutomaticallyChangePassword;
            FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS = l_Folder.PasswordSettings;
            FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT = l_Folder.ManagmentAccount;
            FOLDER_PASSWORD_MAINTENANCE_SCHEDULE = l_Folder.Schedule;
            FOLDER_WORKFLOW_ROLE = l_Folder.Workflow;
            passThroughAuthenticationSettings = l_Folder.PassThroughAuthentication;
            // Child folders are read after the other fields, with this folder as parent.
            m_ChildFolders = DataBaseManager.GetChildFolders(this, m_belveVexParamsController);
        }
        /// <summary>
        /// Writes this folder's current fields as an update of an existing folder and logs the
        /// save.
        /// </summary>
        public void Save()
        {
            if (String.IsNullOrEmpty(Guid))
                return;
            m_belveVexParamsController.GetAccessToFolder(string.Format(Resources.STR_ERROR_FOLDERSAVE, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
            DataBaseManager.SaveFolder(this, true);
            Logger.Write_History_Event(m_belveVexParamsController.GetUserId(), string.Format(Resources.STR_FOLDERSAVE, Name), true, string.Empty, Guid, AffectedObjectType.Other);
        }

        /// <summary>
        /// Copies this folder's resolved checkout and automatic password change settings into every
        /// account directly in the folder that inherits them, then into each inheriting child
        /// folder, and repeats downward. Children that do not inherit, and everything below them,
        /// are left unchanged.
        /// </summary>
        public void UpdateAccSetting()
        {
            // Loads first so the values pushed down are the stored ones, not unsaved edits made on
            // this instance.
            Load();
            // Only accounts directly in this folder; deeper accounts are reached through the
            // recursion into child folders.
            List<Account> l_Account = (List<Account>)FindAccounts(string.Empty, null, false);
            for (int i = 0; i < l_Account.Count; i++)
            {
                l_Account[i].Load();
                if (l_Account[i].PasswordMaintenanceInheritanceEnabled)
                {
                    l_Account[i].CheckinBehavior = this.CheckinBehavior;
                    l_Account[i].MaximumPasswordCheckoutDuration = this.MaximumPasswordCheckoutDuration;
                    l_Account[i].MaximumPasswordCheckoutDurationEnabled = this.MaximumPasswordCheckoutDurationEnabled;
                    l_Account[i].AutomaticallyChangePassword.ChangeTime = this.AutomaticallyChangePassword.ChangeTime;
                    l_Account[i].AutomaticallyChangePassword.Day = this.AutomaticallyChangePassword.Day;
                    l_Account[i].AutomaticallyChangePassword.Enabled = this.AutomaticallyChangePassword.Enabled;
                    l_Account[i].AutomaticallyChangePassword.Type = this.AutomaticallyChangePassword.Type;
                    // Each account is saved at once, so a failure later in the loop leaves earlier
                    // accounts already changed.
                    l_Account[i].Save();

                }
            }

            List<Folder> l_Folder = (List<Folder>)ChildFolders;
            for (int i = 0; i < l_Folder.Count; i++)
            {
                // Each child is loaded before its inheritance flag is checked, so the decision
                // uses stored data.
                l_Folder[i].Load();
                if (l_Folder[i].PasswordMaintenanceInheritanceEnabled)
                {
                    l_Folder[i].CheckinBehavior = this.CheckinBehavior;
                    l_Folder[i].MaximumPasswordCheckoutDuration = this.MaximumPasswordCheckoutDuration;
                    l_Folder[i].MaximumPasswordCheckoutDurationEnabled = this.MaximumPasswordCheckoutDurationEnabled;
                    l_Folder[i].AutomaticallyChangePassword.ChangeTime = this.AutomaticallyChangePassword.ChangeTime;
                    l_Folder[i].AutomaticallyChangePassword.Day = this.AutomaticallyChangePassword.Day;
                    l_Folder[i].AutomaticallyChangePassword.Enabled = this.AutomaticallyChangePassword.Enabled;
                    l_Folder[i].AutomaticallyChangePassword.Type = this.AutomaticallyChangePassword.Type;
                    // The child must be saved before recursing, because its UpdateAccSetting
                    // begins with Load and would otherwise overwrite the values just copied into
                    // it.
                    l_Folder[i].Save();
                    l_Folder[i].UpdateAccSetting();
                }
            }
        }

        /// <summary>
        /// Fills this folder from stored column values; the parameters share the fields' names, so
        /// each assignment needs this. Every text reference becomes a new object when non-empty and
        /// null when empty.
        /// </summary>
        internal void AssignLoadedValues(
                String FOLDER_GUID,
                String FOLDER_NAME,
                Boolean FOLDER_AUTOMATED_DISCOVERY_ENABLED,
                Boolean FOLDER_ROLES_INHERITANCE_ENABLED,
                Boolean FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED,
                Boolean FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED,
                int FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION,
                int FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR,
                string FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY,
                string FOLDER_PARENT,
                string FOLDER_AUTOMATED_DISCOVERY,
                string FOLDER_ASSOCIATED_ROLES,
                string FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS,
                string FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT,
                string FOLDER_PASSWORD_MAINTENANCE_SCHEDULE,
                string FOLDER_WORKFLOW_ROLE,
                string FOLDER_PASSWORD_MAINTENANCE_PASS_THROUGH_AUTHENTICATIONSETTINGS)
        {
            this.FOLDER_GUID = FOLDER_GUID;
            this.FOLDER_NAME = FOLDER_NAME;
            this.FOLDER_AUTOMATED_DISCOVERY_ENABLED = FOLDER_AUTOMATED_DISCOVERY_ENABLED;
            this.FOLDER_ROLES_INHERITANCE_ENABLED = FOLDER_ROLES_INHERITANCE_ENABLED;
            this.FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED = FOLDER_PASSWORD_MAINTENANCE_INHERITANCE_ENABLED;
            this.FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED = FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION_ENABLED;
            this.FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION = FOLDER_PASSWORD_MAINTENANCE_MAX_PWD_CHECKOUT_DURATION;
            // The stored integer is cast to the enum without checking that it names a defined
            // value.
            this.FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR = (CheckinBehavior)FOLDER_PASSWORD_MAINTENANCE_CHECKIN_BEHAVIOR;
            // The parent becomes a GUID-only handle that shares this folder's controller; its own
            // fields stay empty until something calls Load on it, so the controller must be set
            // before this runs.
            this.FOLDER_PARENT = !String.IsNullOrEmpty(FOLDER_PARENT) ? new Folder(FOLDER_PARENT, m_belveVexParamsController) : null;
            this.FOLDER_AUTOMATED_DISCOVERY = !String.IsNullOrEmpty(FOLDER_AUTOMATED_DISCOVERY) ? new FolderDiscovery(FOLDER_AUTOMATED_DISCOVERY) : null;
            this.FOLDER_ASSOCIATED_ROLES = !String.IsNullOrEmpty(FOLDER_ASSOCIATED_ROLES) ? new AssignedRoles(FOLDER_ASSOCIATED_ROLES) : null;
            this.FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS = !String.IsNullOrEmpty(FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS) ? new PasswordSettings(FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS, m_belveVexParamsController) : null;
            this.FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT = !String.IsNullOrEmpty(FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT) ? new ManagmentAccount(FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT) : null;
            this.FOLDER_PASSWORD_MAINTENANCE_SCHEDULE = !String.IsNullOrEmpty(FOLDER_PASSWORD_MAINTENANCE_SCHEDULE) ? new Schedule(FOLDER_PASSWORD_MAINTENANCE_SCHEDULE) : null;
            this.FOLDER_WORKFLOW_ROLE = !String.IsNullOrEmpty(FOLDER_WORKFLOW_ROLE) ? new Workflow(FOLDER_WORKFLOW_ROLE) : null;
            this.passThroughAuthenticationSettings = !String.IsNullOrEmpty(FOLDER_PASSWORD_MAINTENANCE_PASS_THROUGH_AUTHENTICATIONSETTINGS) ?
                                                            new PassThroughAuthenticationSettings(FOLDER_PASSWORD_MAINTENANCE_PASS_THROUGH_AUTHENTICATIONSETTINGS) :
                                                            null;
        }

        /// <summary>
        /// Sets the GUID, name and all reference fields to null, including the controller, but
        /// leaves the boolean and number settings as they are.
        /// </summary>
        void ClearState()
        {
            FOLDER_GUID = null;
            FOLDER_NAME = null;
            FOLDER_PARENT = null;
            FOLDER_AUTOMATED_DISCOVERY = null;
            FOLDER_ASSOCIATED_ROLES = null;
            FOLDER_PASSWORD_MAINTENANCE_AUTOMATICALLY = null;
            FOLDER_PASSWORD_MAINTENANCE_PASSWORD_SETTINGS = null;
            FOLDER_PASSWORD_MAINTENANCE_MANAGEMENT_ACCOUNT = null;
            FOLDER_PASSWORD_MAINTENANCE_SCHEDULE = null;
            FOLDER_WORKFLOW_ROLE = null;
            passThroughAuthenticationSettings = null;
            m_ChildFolders = null;
            m_belveVexParamsController = null;
        }

        #endregion
    }
}
