/*
 * Manages one stored account and drives its password check-out, check-in and automatic change.
 * Most public operations call Load, which refreshes every field from the database record for the
 * Guid. They then demand a permission through the data provider, do the work and write an AuditLog
 * entry. The account type is matched against GUIDs that the caller's ACCOUNT_TYPE list supplies
 * for the display names "Local", "Domain" and "Application Pools". That match picks WinNT
 * directory checks, LDAP checks with a domain minimum-length test, or a database-only check-out.
 * New passwords come from PasswordSettings, go to ProcessHelper in an argument line, and are
 * stored encrypted only when the helper reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Management;
using QuasaVan;
using IDataProvider = BelveVex.AdminUser;
using AUDIT_ENTRY_TYPE = BelveVex.AuditState;
using MANAGED_SYSTEM_EVENT_CATEGORY = BelveVex.ManagedObjectType;
using MANAGED_SYSTEM_EVENT_TYPE = BelveVex.TaskReason;
using BelveVex.ConfigurationCommon;
using System.Collections;
using System.ComponentModel;
using System.DirectoryServices;
using EllaVanLib;
using Properties = QuasaVan.Properties;

namespace BelveVex
{
    /// <summary>
    /// State lives in private fields that a constructor, SetAcaountState or Load fills in. The
    /// setters of Guid, Name, AccountType, ParentFolder, IsCheckedOut and several object properties
    /// are empty. Those values therefore change only through these paths and through the check-out
    /// and check-in methods.
    /// </summary>
    public class Account : IAccount
    {
        /// <summary>
        /// Empty until a constructor or SetAcaountState assigns it. Load, Save, SaveGenericPassword
        /// and the ManagedSystems and AuditTrail getters throw NullReferenceException while it is
        /// null or empty.
        /// </summary>
        private string _guid = string.Empty;
        private string _name = string.Empty;
        private string _accountType = string.Empty;
        private Folder _parentFolder;
        private bool _isCheckedOut;
        private string _managerEMail = string.Empty;
        private string _description = string.Empty;
        private ManagedSystems _managedSystems;
        /// <summary>
        /// Defaults to true, so a newly built account takes its roles from the parent folder until
        /// Load or SetAcaountState sets the stored value.
        /// </summary>
        private bool _rolesInheritanceEnabled = true;
        private AssignedRoles _assignedRoles;
        /// <summary>
        /// Defaults to true. While it is true, check-in behaviour, the duration limit, automatic
        /// change settings and password settings are all read from the parent folder.
        /// </summary>
        private bool _passwordMaintenanceInheritanceEnabled = true;
        private CheckinBehavior _checkinBehavior = CheckinBehavior.ChangePassword;
        private bool _maximumPasswordCheckoutDurationEnabled = true;
        /// <summary>
        /// Parsed in each instance's initializer from a resource string, so a non-numeric resource
        /// makes every constructor throw FormatException. The value is treated as minutes, because
        /// callers build TimeSpan(0, value, 0) from it.
        /// </summary>
        private int _maximumPasswordCheckoutDuration = int.Parse(Properties.Resources.MAX_PASS_CHKOUT_DURATION);
        private AutomaticallyChangePassword _automaticallyChangePassword;
        private PasswordSettings _passwordSettings;
        private ManagmentAccount _managmentAccount;
        private Schedule _schedule;
        private Workflow _workflow;
        private PassThroughAuthenticationSettings _passThroughAuthentication;
        /// <summary>
        /// Supplies the current user name, the administrator test and every permission demand. It
        /// is also handed to the Folder, PasswordSettings, ManagedSystems and
        /// AutomaticallyChangePassword objects that this class creates.
        /// </summary>
        private IDataProvider dataProvider;

        #region Constructors

        /// <summary>
        /// Leaves Guid empty, so Load and Save throw until SetAcaountState gives the instance an
        /// identity.
        /// </summary>
        internal Account(IDataProvider provider)
        {
            dataProvider = provider;
        }

        /// <summary>
        /// Sets only the Guid; Load must run before Name, type or settings hold stored values.
        /// </summary>
        internal Account(string accountGuid, IDataProvider provider)
        {
            _guid = accountGuid;
            dataProvider = provider;
        }

        /// <summary>
        /// Creates a new identity from a random GUID string; nothing reaches the database until
        /// Save is called.
        /// </summary>
        internal Account(string accountName, string accountType, Folder parentFolder, IDataProvider provider)
        {
            _name = accountName;
            _accountType = accountType;
            _parentFolder = parentFolder;
            this._guid = System.Guid.NewGuid().ToString();
            dataProvider = provider;
        }

        /// <summary>
        /// Same as the constructor above, but keeps a GUID the caller already has instead of making
        /// a new one.
        /// </summary>
        internal Account(string accountName, string accountType, Folder parentFolder, string accountGuid, IDataProvider provider)
        {
            _name = accountName;
            _accountType = accountType;
            _parentFolder = parentFolder;
            this._guid = accountGuid;
            dataProvider = provider;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter discards any value; the GUID is fixed by construction, SetAcaountState or
        /// SetNullAccountState.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { }
        }

        public string Name
        {
            get { return _name; }
            set { }
        }

        public string AccountType
        {
            get { return _accountType; }
            set { }
        }

        public Folder ParentFolder
        {
            get {return _parentFolder;}
            set { }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Load runs first so that the permission message and the audit text use the stored name,
        /// and DestinationFolder.Load fills in the destination's name. The parent changes only
        /// after the permission demand returns. Save makes its own permission demand and writes its
        /// own edit audit entry, so a successful move leaves two audit records: a save and a move.
        /// </summary>
        public void Move(Folder DestinationFolder)
        {
            Load();
            DestinationFolder.Load();
            dataProvider.PermissionDemand(String.Format(Properties.Resources.STR_ERROR_ACCOUNTMOVE, Name,
                DestinationFolder.Name,
                Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            _parentFolder = DestinationFolder;
            Save();
            AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ACCOUNTMOVE, Name,
                DestinationFolder.Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_EDIT);
        }

        /// <summary>
        /// Checks whether a name may be added as an account of the given type. Every rejection is
        /// an exception carrying a resource message, and every path that does not throw returns
        /// true. The Name parameter hides the Name property, so all checks here use the argument,
        /// not the stored account name. Types other than local and domain, such as application
        /// pools, only get the duplicate check.
        /// </summary>
        public bool Validate(string Name, string type, List<ACCOUNT_TYPE> PAMAccountTypes)
        {
            IEnumerable<Account> Accounts = DataBaseManager.FindAccount(Name, type, dataProvider);
            // Only the first match is reported, and the message names the folder that holds the
            // existing account.
            if (Accounts.Count() > 0)
            {
                Account fa = Accounts.ToList()[0];
                Folder fo = fa.ParentFolder;
                fo.Load();
                string parentName = fo.Name;
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INTABLE, Name, parentName));
            }


            string localDevice = string.Empty;
            string activeDirectory = string.Empty;
            string systemType = string.Empty;
            // Display names are compared exactly and with case. If a name is missing from the
            // list, its GUID variable stays empty and its branch below is taken only for an empty
            // type.
            foreach (ACCOUNT_TYPE atype in PAMAccountTypes)
            {
                if (atype.DisplayName == "Local")
                    localDevice = atype.GUID;
                else if (atype.DisplayName == "Domain")
                    activeDirectory = atype.GUID;
                else if (atype.DisplayName == "Application Pools")
                    systemType = atype.GUID;
            }

            if (type == localDevice)
            {
                string systemName = String.Empty;
                string userName = String.Empty;

                // The backslash must exist and must not be the first character. The split is at
                // the first backslash: "HOST1\backup" gives system "HOST1" and user "backup",
                // while "A\B\C" gives system "A" and user "B\C".
                if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
                {
                    systemName = Name.Substring(0, Name.IndexOf(@"\"));
                    userName = Name.Substring(Name.IndexOf(@"\") + 1);
                    try
                    {
                        // Reading SchemaClassName binds the entry, so an unknown or unreachable
                        // device and a non-computer object both end in the same
                        // incorrect-system-name message.
                        string devicePath = String.Format("WinNT://{0}", systemName.ToUpper());
                        DirectoryEntry deviceEntry = new DirectoryEntry(devicePath);
                        if (deviceEntry.SchemaClassName.ToLower() != "computer")
                            throw new Exception();
                    }
                    catch
                    {
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ICORRECT_SYSTEM_NAME, systemName));
                    }
                    try
                    {

                        string userPath = String.Format("WinNT://{0}/{1}", systemName.ToUpper(), userName.ToUpper());
                        DirectoryEntry userEntry = new DirectoryEntry(userPath);
                        if (userEntry.SchemaClassName.ToLower() != "user")
                            throw new Exception();
                        // Returns only when both the user name and its parent container's name
                        // match, ignoring case. If either differs, control skips the domain branch
                        // and reaches the final return true.
                        if ((userEntry.Name.ToUpper() == userName.ToUpper()) && (userEntry.Parent.Name.ToUpper() == systemName.ToUpper()))
                            return true;
                    }
                    catch
                    {
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_COMP, Name));
                    }
                }
                else
                {
                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_NAME));
                }
            }

            if (type == activeDirectory)
            {
                string domainName = String.Empty;
                string User = String.Empty;

                if (Name.ToLower() == (Environment.UserDomainName + @"\" + Environment.UserName).ToLower())
                {
                    throw new FaultException(Properties.Resources.STR_ERR_DNTADD_INHUSR);
                }

                if (Name.ToLower() == Environment.UserName.ToLower())
                {
                    throw new FaultException(Properties.Resources.STR_ERR_DNTADD_INHUSR);
                }

                if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
                {
                    domainName = Name.Substring(0, Name.IndexOf(@"\"));
                    User = Name.Substring(Name.IndexOf(@"\") + 1);
                }
                else
                {
                    domainName = System.Environment.UserDomainName;
                    User = Name;
                    IEnumerable<Account> e = DataBaseManager.FindAccount(domainName + @"\" + Name, type, dataProvider);
                    if (e.Count() > 0)
                    {
                        List<Account> list = (List<Account>)e;
                        Folder fo = list[0].ParentFolder;
                        fo.Load();
                        string parentName = fo.Name;
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INTABLE, Name, parentName));
                    }
                }
                DirectoryEntry root = null;
                string userFilter = string.Empty, netbiosName = string.Empty, ldapDomain = string.Empty;
                try
                {
                    // GetDomainParameters fills the NetBIOS and LDAP forms of the domain through
                    // its ref arguments; only the LDAP form is used below.
                    EllaVanLib.AD_Utils.GetDomainParameters(domainName, ref netbiosName, ref ldapDomain);
                    string domainPath = String.Format("LDAP://{0}", ldapDomain);
                    root = new DirectoryEntry(domainPath);
                    // The user part is escaped so that backslash, asterisk, parentheses and NUL
                    // cannot change the filter's structure. The match is on cn, the common name,
                    // not on the logon name.
                    userFilter = String.Format("(&(objectClass=user)(cn={0}))", EscapeLdapFilterValue(User));
                    // Reading root.Name forces a bind, so a domain that cannot be reached is
                    // reported here as a bad domain name, before any search runs.
                    System.Object o = root.Name; //caqt't find WorkGroup
                }
                catch
                {

                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_ICORRECT_DCNAME, domainName));
                }
                try
                {
                    // FindOne returns null when nothing matches. That case throws inside the try,
                    // and the catch replaces it with the same not-found message any search error
                    // would give.
                    DirectorySearcher ds = new DirectorySearcher(root, userFilter);
                    SearchResult res = ds.FindOne();
                    if (res != null)
                        return true;
                    else
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INDC, domainName + @"\" + User));
                }
                catch
                {
                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INDC, domainName + @"\" + User));
                }
            }
            // Reached by any type that is neither local nor domain, and also by a local check
            // whose final name comparison did not match.
            return true;// if applications
        }


        /// <summary>
        /// Reports whether this account's Name is in use on the given system: first as a
        /// Win32_UserAccount matched by Name or Caption, then as the run-as account of any
        /// scheduled task. Any exception is recorded as an error discovery item and turned into
        /// false, so false means either not found or not checked.
        /// </summary>
        public bool IsSystemUser(string systemName)
        {
            try
            {
                ConnectionOptions regConnection = new ConnectionOptions();

                string servicesAuditPath = "root\\CIMV2";
                // An empty system name queries the local root\CIMV2 namespace; otherwise the path
                // becomes \\SYSTEM\root\CIMV2.
                if (!String.IsNullOrEmpty(systemName))
                    servicesAuditPath = ("\\" + "\\" + systemName) +  "\\" + servicesAuditPath;

                ManagementScope mScope = new ManagementScope(servicesAuditPath, regConnection);
                ObjectQuery oQuery = new ObjectQuery("select * from Win32_UserAccount");
                ManagementObjectSearcher mObjectSearcher = new
                ManagementObjectSearcher(mScope, oQuery);

                ManagementObjectCollection moCollection = mObjectSearcher.Get();
                foreach (ManagementObject mgmtObj in moCollection)
                {
                    if (mgmtObj["Name"].ToString().ToLower() == Name.ToLower() || mgmtObj["Caption"].ToString().ToLower() == Name.ToLower()) 
                        return true;
                }

                // The scheduler target is always built as \\ followed by systemName, even when
                // systemName is empty.
                EllaVanLib.TaskScheduler.ScheduledTasks taskSchedule = new EllaVanLib.TaskScheduler.ScheduledTasks(("\\" + "\\" + systemName));
                // Get the task names
                string[] taskNames = taskSchedule.GetTaskNames();
                
                for (int i = 0; i < taskNames.Length; i++)
                {
                    // get hold of a task
                    EllaVanLib.TaskScheduler.Task taskInfo = taskSchedule.OpenTask(taskNames[i]);
                    // A matching task returns before Close is called on it; each non-matching task
                    // is closed before the next one is opened.
                    if (taskInfo.AccountName.ToLower() == Name.ToLower())
                        return true;
                    taskInfo.Close();
                }
                

                return false;
                
            }
            catch (Exception ex)
            {
                // The failure is stored as a discovery item of type System with Error status,
                // keyed by this account's Guid and the system name and keeping the exception
                // message.
                DataBaseManager.CreateDiscoverItem(Guid, systemName, TypeDiscovery.System, TypeDiscoveryStatus.Error ,ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Load supplies the stored name and parent before the permission demand, and
        /// ParentFolder.Load supplies the folder name for the audit text. The record is removed by
        /// parent folder GUID and account GUID; the in-memory fields keep their loaded values.
        /// </summary>
        public void Delete()
        {
            Load();
            dataProvider.PermissionDemand(String.Format(Properties.Resources.STR_ERROR_ACCOUNTDELETE, Name,Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            ParentFolder.Load();
            // The false argument is passed unchanged to DeleteAccount; the folder GUID must come
            // from the loaded parent, so the parent is loaded first.
            DataBaseManager.DeleteAccount(ParentFolder.Guid, Guid, false);
            AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ACCOUNTDELETE, Name, ParentFolder.Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_EDIT);
        }

        #region Checkout

        /// <summary>
        /// A loaded parent is needed only while password maintenance is inherited, because the
        /// inherited getters read from the parent. A missing parent or parent GUID then aborts with
        /// a load error. With inheritance off, this does nothing.
        /// </summary>
        private void LoadParentFolder()
        {
            if (PasswordMaintenanceInheritanceEnabled)
            {
                if (ParentFolder != null && !String.IsNullOrEmpty(ParentFolder.Guid))
                {
                    ParentFolder.Load();
                    return;
                }
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_ACCOUNTLOAD, 
                    Name, 
                    Properties.Resources.STR_ERROR_PARENT));
            }
        }

        /// <summary>
        /// Wraps the name in single quotes before it is placed in the PATH_LINE argument line, so
        /// "HOST1\backup" becomes 'HOST1\backup'.
        /// </summary>
        private static string GetProperUsername(string name)
        {
            return "'" + name + "'";
        }

        /// <summary>
        /// Escapes the five characters that are special in an LDAP filter value. Backslash is
        /// replaced first so that the backslashes added by later replacements are not escaped
        /// again. For example, a(b)* becomes a\28b\29\2a. Null is returned as is.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        /// <summary>
        /// Reads minPwdLength from the domain object itself with a base-scope search, which returns
        /// at most that one entry. Resolution failures, a null result or a missing attribute all
        /// surface as exceptions to the caller. Both directory objects are disposed by the using
        /// blocks.
        /// </summary>
        private static int GetWindowsMinPassLengthSetting(string domainName)
        {
            string ldapDomain = string.Empty;
            string netbiosName = string.Empty;
            EllaVanLib.AD_Utils.GetDomainParameters(domainName, ref netbiosName, ref ldapDomain);
            string domainPath = String.Format("LDAP://{0}", ldapDomain);
            using (DirectoryEntry root = new DirectoryEntry(domainPath))
            {
                string[] properties = new[] { "minPwdLength" };
                using (DirectorySearcher ds = new DirectorySearcher(root, "(objectClass=domain)", properties, SearchScope.Base))
                {
                    SearchResult res = ds.FindOne();
                    return Convert.ToInt32(res.Properties["minPwdLength"][0]);
                }
            }

        }


        /// <summary>
        /// Finishes a check-out for local and domain accounts after their directory checks. If the
        /// database already holds a password, it is turned into plain text, encrypted again and
        /// recorded as checked out for the full requested duration, with no remote change and no
        /// cap. Otherwise a new password is generated, sent through ProcessHelper and stored only
        /// on success.
        /// </summary>
        private bool CheckOutPasswordComplete(string Reason,TimeSpan Duration)
        {
            bool warning = false;
            string currentPassword = Converter.SecurityStringToString(DataBaseManager.GetAccountPassword(this));

            if (!string.IsNullOrEmpty(currentPassword))
            {
                // This early path never reaches the duration cap below, so an existing stored
                // password is checked out for whatever Duration the caller asked for.
                currentPassword = new EncAndDec().EncryptString(Converter.StringToSecurityString(currentPassword));
                DataBaseManager.AccountCheckOut(this, dataProvider.GetCurrentUser(), currentPassword, Duration);
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_CHECKOUT, Name), true, Reason, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKOUT_PASS);
                _isCheckedOut = true;
                return _isCheckedOut;
            }

            string newPassword = Converter.SecurityStringToString(this.PasswordSettings.GetNewPassword());
            // The plain password goes into the argument line before the variable is overwritten
            // with its encrypted form. The helper therefore receives plain text, and the database
            // receives only the encrypted copy.
            string args = String.Format(Properties.Resources.PATH_LINE, GetProperUsername(Name), this.AccountType, newPassword);

            newPassword = new EncAndDec().EncryptString(Converter.StringToSecurityString(newPassword));


            ProcessHelper helper = new ProcessHelper();
            helper.SetProcessArgs(args);
            // Error() is checked before Result(); any error text aborts with a failed audit entry,
            // whatever Result() would return.
            if (!string.IsNullOrEmpty(helper.Error()))
            {
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, helper.Error()), false, Reason, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKOUT_PASS);
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, helper.Error()));
            }
            // A false Result() is the success path here. A true Result() is audited as a failure
            // and thrown with the helper's error text.
            if (!helper.Result())
            {

                // The cap applies only when the duration limit is enabled, taken from the parent
                // folder when maintenance is inherited, and is non-zero. For example, a 60-minute
                // limit with a requested 2 hours checks out for 60 minutes and sets warning.
                TimeSpan  maximumDuration = new TimeSpan();
                if (this.MaximumPasswordCheckoutDurationEnabled)
                {
                    maximumDuration =  new TimeSpan(0, this.MaximumPasswordCheckoutDuration, 0);
                }
                if (maximumDuration.Ticks != 0 && maximumDuration.Ticks < Duration.Ticks)
                {
                    warning = true;
                    Duration = maximumDuration;
                }
                DataBaseManager.AccountCheckOut(this, dataProvider.GetCurrentUser(), newPassword, Duration);
                _isCheckedOut = true;
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_CHECKOUT, Name), true, Reason, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKOUT_PASS);
                // The check-out and its success audit are already stored when this is thrown. The
                // IndexOutOfRangeException only signals that the duration was shortened, not that
                // the check-out failed.
                if (warning)
                {
                    throw new IndexOutOfRangeException(String.Format(Properties.Resources.STR_ERROR_CHECKOUT_DURATION, Name));
                }
            }
            else
            {
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, helper.Error()), false, Reason, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKOUT_PASS);
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, helper.Error()));
            }


            return _isCheckedOut;
        }

        /// <summary>
        /// Local-account path. It confirms through the WinNT provider that the device part of Name
        /// is a computer and that the user part exists there, then completes the check-out. When
        /// Name has no backslash after its first character, device and user stay empty and the
        /// paths are built from empty strings.
        /// </summary>
        private bool CheckOutPassword(string Reason, TimeSpan Duration)
        {
            string device = string.Empty;
            string user = string.Empty;

            if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
            {
                device = Name.Substring(0, Name.IndexOf(@"\"));
                user = Name.Substring(Name.IndexOf(@"\") + 1);
            }
            try
            {
                // The catch replaces the message thrown here with the same text, so every failure
                // in this block reads as an incorrect system name.
                string devicePath = String.Format("WinNT://{0}", device.ToUpper());
                DirectoryEntry deviceEntry = new DirectoryEntry(devicePath);
                if (deviceEntry.SchemaClassName.ToLower() != "computer")
                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_ICORRECT_SYSTEM_NAME, device));
            }
            catch
            {
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_ICORRECT_SYSTEM_NAME, device));
            }
            // Any bind failure or non-user object is reported with the add-user-on-computer
            // message naming the full account name.
            try
            {
                string userPath = String.Format("WinNT://{0}/{1}", device.ToUpper(), user.ToUpper());
                DirectoryEntry userEntry = new DirectoryEntry(userPath);
                if (userEntry.SchemaClassName.ToLower() != "user")
                    throw new Exception();
            }
            catch
            {
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_COMP, Name));
            }
            return CheckOutPasswordComplete(Reason,Duration);
        }

        /// <summary>
        /// Domain-account path, where the part of Name before the first backslash is the domain. It
        /// refuses when the domain's minimum password length exceeds the configured length, then
        /// requires the user to exist in the domain, and only then completes the check-out. A
        /// failure reading the domain setting is wrapped in a check-out error that carries the
        /// original message.
        /// </summary>
        private bool CheckOutDomainPassword(string Reason, TimeSpan Duration)
        {
            string user = string.Empty;
            string device = string.Empty;

            if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
            {
                device = Name.Substring(0, Name.IndexOf(@"\"));
                user = Name.Substring(Name.IndexOf(@"\") + 1);
            }
            int dLength = 0;
            try
            {
                dLength = GetWindowsMinPassLengthSetting(device);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, ex.Message));
            }
            // Settings are reloaded by the GUID of the effective PasswordSettings, which is the
            // parent folder's while maintenance is inherited.
            PasswordSettings ps = DataBaseManager.LoadPasswordSettingsByGuid(this.PasswordSettings.Guid, dataProvider);
            int pLength = ps.Length;
            // For example, a domain minimum of 14 against a configured length of 12 stops the
            // check-out, while equal lengths pass.
            if (dLength > pLength)
            {
                throw new Exception(Properties.Resources.STR_ERR_CHKOUT_Lenght);
            }
            try
            {
                string netbiosName = string.Empty, ldapDomain = string.Empty;
                EllaVanLib.AD_Utils.GetDomainParameters(device, ref netbiosName, ref ldapDomain);
                string domainPath = String.Format("LDAP://{0}", ldapDomain);
                DirectoryEntry root = new DirectoryEntry(domainPath);
                string userFilter = String.Format("(&(objectClass=user)(cn={0}))", EscapeLdapFilterValue(user));
                DirectorySearcher ds = new DirectorySearcher(root, userFilter);
                SearchResult res = ds.FindOne();
                if (res == null)
                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INDC, Name));
            }
            catch
            {
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INDC, Name));
            }
            return CheckOutPasswordComplete(Reason, Duration);
        }

        #endregion

        /// <summary>
        /// Immediate check-out entry point. Load and LoadParentFolder make IsCheckedOut and the
        /// inherited settings current. An account already checked out is refused before the
        /// permission demand, which also receives the reason. Password settings are required for
        /// every type, including application pools, although only local and domain accounts get a
        /// generated password.
        /// </summary>
        public void CheckOutNow(string Reason, TimeSpan Duration, List<ACCOUNT_TYPE> PAMAccountTypes)
        {
            Load();
            LoadParentFolder();
            if (IsCheckedOut)
            {
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT_ERROR, Name));
            }
            dataProvider.PermissionDemand(String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name,Properties.Resources.STR_ERROR_ACCESSDENIED), Reason, Guid);

            if (this.PasswordSettings == null)
            {
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT_ERROR_PS, Name));
            }

            string localDevice = string.Empty;
            string activeDirectory = string.Empty;
            string systemType = string.Empty;
            // Each display name maps to one type GUID. An account type that matches none of the
            // three falls through every branch below, and the method returns having changed
            // nothing.
            for (int i = 0; i < PAMAccountTypes.Count; i++)
            {
                if (PAMAccountTypes[i].DisplayName == "Application Pools")
                    systemType = PAMAccountTypes[i].GUID;
                else if (PAMAccountTypes[i].DisplayName == "Domain")
                    activeDirectory = PAMAccountTypes[i].GUID;
                else if (PAMAccountTypes[i].DisplayName == "Local")
                    localDevice = PAMAccountTypes[i].GUID;
            }

            // Application pool accounts are only marked as checked out in the database with the
            // requested duration. No password is generated, no cap is applied, and _isCheckedOut
            // is not set on this instance.
            if (AccountType == systemType)
            {
                DataBaseManager.GenericAccountCheckOut(this, dataProvider.GetCurrentUser(), Duration);
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_CHECKOUT, Name), true, Reason, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKOUT_PASS);
                return;
            }

            if (AccountType == activeDirectory)
            {
                // The boolean results of the helpers are not used; failures arrive as exceptions.
                CheckOutDomainPassword(Reason, Duration);
                return;
            }

            if (AccountType == localDevice)
            {
                CheckOutPassword(Reason, Duration);
            }
            
        }

        /// <summary>
        /// Scheduled check-out is not implemented; every call throws NotSupportedException.
        /// </summary>
        public void ScheduleCheckOut(string Reason, TimeSpan Duration, DateTime InFuture, List<ACCOUNT_TYPE> PAMAccountTypes)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns silently when the account is not checked out. With ChangePassword behaviour,
        /// local and domain accounts get a newly generated password through ProcessHelper, stored
        /// encrypted at check-in. Every other case checks in with the current stored password,
        /// including application pools, other behaviours and unmatched types. Each successful
        /// check-in also records a remote password change request event in UTC.
        /// </summary>
        public void CheckIn(List<ACCOUNT_TYPE> PAMAccountTypes)
        {
            Load();
            LoadParentFolder();
            if (!IsCheckedOut)
            {
                return;
            }
            // Check-in uses its own permission demand, separate from the one used by check-out and
            // by the password getters.
            dataProvider.CheckInPermissionDemand(String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            string cPass = string.Empty;
            if (this.CheckinBehavior == CheckinBehavior.ChangePassword)
            {

                string activeDirectory = string.Empty;
                string localDevice = string.Empty;
                string systemType = string.Empty;
                for (int i = 0; i < PAMAccountTypes.Count; i++)
                {
                    if (PAMAccountTypes[i].DisplayName == "Local")
                        localDevice = PAMAccountTypes[i].GUID;
                    else if (PAMAccountTypes[i].DisplayName == "Domain")
                        activeDirectory = PAMAccountTypes[i].GUID;
                    else if (PAMAccountTypes[i].DisplayName == "Application Pools")
                        systemType = PAMAccountTypes[i].GUID;
                }
                string device = string.Empty;
                string user = string.Empty;

                // The split is done once here for the local branch; the domain branch takes the
                // device part again before using it.
                if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
                {
                    device = Name.Substring(0, Name.IndexOf(@"\"));
                    user = Name.Substring(Name.IndexOf(@"\") + 1);
                }

                // Domain branch: repeats the checks of CheckOutDomainPassword inline, then changes
                // the password and checks in.
                if (AccountType == activeDirectory)
                {


                    string userFilter = string.Empty, netbiosName = string.Empty, ldapDomain = string.Empty;
                    // Starting values 1 and 2 pass the dLength <= pLength test, but the try below
                    // either replaces both with real values or throws.
                    int dLength = 1;
                    int pLength = 2;
                    if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
                    {
                        device = Name.Substring(0, Name.IndexOf(@"\"));
                    }
                    try
                    {
                        EllaVanLib.AD_Utils.GetDomainParameters(device, ref netbiosName, ref ldapDomain);
                        string domainPath = String.Format("LDAP://{0}", ldapDomain);
                        DirectoryEntry root = new DirectoryEntry(domainPath);
                        string[] properties = new[] { "minPwdLength" };
                        DirectorySearcher ds = new DirectorySearcher(root, "(objectClass=domain)", properties, SearchScope.Base);
                        SearchResult res = ds.FindOne();

                        // The domain minimum and the settings length are read in the same try, so
                        // a failure in either is reported with the check-out error message even
                        // during check-in.
                        PasswordSettings ps = DataBaseManager.LoadPasswordSettingsByGuid(this.PasswordSettings.Guid, dataProvider);
                        dLength = Convert.ToInt32(res.Properties["minPwdLength"][0]);
                        pLength = ps.Length;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, ex.Message));
                    }

                    try
                    {
                        EllaVanLib.AD_Utils.GetDomainParameters(device, ref netbiosName, ref ldapDomain);
                        string domainPath = String.Format("LDAP://{0}", ldapDomain);
                        DirectoryEntry root = new DirectoryEntry(domainPath);
                        userFilter = String.Format("(&(objectClass=user)(cn={0}))", EscapeLdapFilterValue(user));
                        DirectorySearcher ds = new DirectorySearcher(root, userFilter);
                        SearchResult res = ds.FindOne();
                        if (res == null)
                            throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INDC, Name));

                    }
                    catch
                    {
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INDC, Name));
                    }
                    // The length check runs after the user lookup here, the opposite of
                    // CheckOutDomainPassword, so a missing user is reported before a length that
                    // is too short.
                    if (dLength > pLength)
                    {
                        throw new Exception(Properties.Resources.STR_ERR_CHKOUT_Lenght);
                    }
                    // Same order as in CheckOutPasswordComplete: the plain password goes into the
                    // argument line, and the encrypted copy is kept for the database.
                    cPass = Converter.SecurityStringToString(this.PasswordSettings.GetNewPassword());
                    string args = String.Format(Properties.Resources.PATH_LINE, GetProperUsername(Name), this.AccountType, cPass);
                    cPass = new EncAndDec().EncryptString(Converter.StringToSecurityString(cPass));
                    ProcessHelper helper = new ProcessHelper();
                    helper.SetProcessArgs(args);
                    if (!string.IsNullOrEmpty(helper.Error()))
                    {
                        AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()), false, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()));
                    }
                    if (!helper.Result())
                    {
                        // The database is updated first, then the in-memory flag, the audit entry
                        // and the event. A failure in a later step leaves the database already
                        // checked in.
                        DataBaseManager.AccountCheckin(this, cPass);
                        _isCheckedOut = false;
                        AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_CHECKIN, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                        DataBaseManager.CreateManagedSystemEvent(this.Guid, MANAGED_SYSTEM_EVENT_CATEGORY.AUTOMATION_TASKS, MANAGED_SYSTEM_EVENT_TYPE.REMOTE_PASSWORD_CHANGE_REQUEST, MANAGED_SYSTEM_EVENT_TYPE.REQUEST_CREATED, System.DateTime.Now.ToUniversalTime());
                    }
                    else
                    {
                        AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()), false, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()));
                    }
                    return;


                }

                // Local branch: repeats the WinNT checks of CheckOutPassword, then changes the
                // password and checks in.
                if (AccountType == localDevice)
                {

                    try
                    {
                        string devicePath = String.Format("WinNT://{0}", device.ToUpper());
                        DirectoryEntry deviceEntry = new DirectoryEntry(devicePath);
                        if (deviceEntry.SchemaClassName.ToLower() != "computer")
                            throw new Exception();
                    }
                    catch
                    {
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ICORRECT_SYSTEM_NAME, device));
                    }

                    try
                    {
                        string userPath = String.Format("WinNT://{0}/{1}", device.ToUpper(), user.ToUpper());
                        DirectoryEntry userEntry = new DirectoryEntry(userPath);
                        if (userEntry.SchemaClassName.ToLower() != "user")
                            throw new Exception();
                    }
                    catch
                    {
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_COMP, Name));
                    }


                    cPass = Converter.SecurityStringToString(this.PasswordSettings.GetNewPassword());
                    string args = String.Format(Properties.Resources.PATH_LINE, GetProperUsername(Name), this.AccountType, cPass);

                    cPass = new EncAndDec().EncryptString(Converter.StringToSecurityString(cPass));


                    ProcessHelper helper = new ProcessHelper();
                    helper.SetProcessArgs(args);
                    if (!string.IsNullOrEmpty(helper.Error()))
                    {
                        AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()), false, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()));
                    }
                    if (!helper.Result())
                    {
                        // As in the domain branch, the new encrypted password is stored only when
                        // the helper reports no error and Result() is false.
                        DataBaseManager.AccountCheckin(this, cPass);
                        _isCheckedOut = false;
                        AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_CHECKIN, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                        DataBaseManager.CreateManagedSystemEvent(this.Guid, MANAGED_SYSTEM_EVENT_CATEGORY.AUTOMATION_TASKS, MANAGED_SYSTEM_EVENT_TYPE.REMOTE_PASSWORD_CHANGE_REQUEST, MANAGED_SYSTEM_EVENT_TYPE.REQUEST_CREATED, System.DateTime.Now.ToUniversalTime());
                    }
                    else
                    {
                        AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()), false, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                        throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKIN, Name, helper.Error()));
                    }


                    return;

                }
 
            }
            // no change, or a type whose password is not changed remotely (Application Pools): check in with the current password
            {

                // GetCurrentPassword(true) skips the view audit but still runs Load and the
                // password permission demand. It returns null unless the caller holds the
                // check-out or is an administrator.
                cPass = new EncAndDec().EncryptString(GetCurrentPassword(true));

                DataBaseManager.AccountCheckin(this, cPass);
                _isCheckedOut = false;
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_CHECKIN, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_CHECKIN_PASS);
                DataBaseManager.CreateManagedSystemEvent(this.Guid, MANAGED_SYSTEM_EVENT_CATEGORY.AUTOMATION_TASKS, MANAGED_SYSTEM_EVENT_TYPE.REMOTE_PASSWORD_CHANGE_REQUEST, MANAGED_SYSTEM_EVENT_TYPE.REQUEST_CREATED, System.DateTime.Now.ToUniversalTime());
            }
        }

        /// <summary>
        /// True when the stored password has any characters; it reads through DataBaseManager
        /// without Load or a permission demand.
        /// </summary>
        public bool IsPasswordSet()
        {
            return DataBaseManager.GetAccountPassword(this).Length != 0;
        }

        /// <summary>
        /// Returns the stored password only to the user holding the check-out, matched ignoring
        /// case, or to an administrator. Anyone else who passes the permission demand gets null.
        /// skipAudit suppresses only the view audit entry, which CheckIn uses when it reuses the
        /// current password.
        /// </summary>
        public System.Security.SecureString GetCurrentPassword(bool skipAudit)
        {
            Load();
            dataProvider.PasswordPermissionDemand(String.Format(Properties.Resources.STR_ERROR_GETPASSWORD, Name, Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            // CheckedOutTo calls Load again, so a request from a user who holds the check-out
            // reloads the account twice.
            if ((IsCheckedOut && (CheckedOutTo().ToLower() == dataProvider.GetCurrentUser().ToLower())) || dataProvider.IsAdministrator())
            {
                if(!skipAudit)
                    AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_GETPASSWORD, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_VIEW_PASS);
                return DataBaseManager.GetAccountPassword(this);
            }
            return null;
        }

        /// <summary>
        /// Uses the same access rule as GetCurrentPassword but returns the form from
        /// GetAccountPasswordRaw and writes no audit entry.
        /// </summary>
        public System.Security.SecureString GetCurrentPasswordTask()
        {
            Load();
            dataProvider.PasswordPermissionDemand(String.Format(Properties.Resources.STR_ERROR_GETPASSWORD, Name, Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            if ((IsCheckedOut && (CheckedOutTo().ToLower() == dataProvider.GetCurrentUser().ToLower())) || dataProvider.IsAdministrator())
            {
                return DataBaseManager.GetAccountPasswordRaw(this);
            }
            return null;
        }

        /// <summary>
        /// Reflects the last Load or SetAcaountState, or a check-out or check-in made through this
        /// instance; the setter discards the value.
        /// </summary>
        public bool IsCheckedOut
        {
            get { return _isCheckedOut; }
            set {  }
        }

        /// <summary>
        /// Loads first, returns null when the account is not checked out, and otherwise returns the
        /// holder's name from the database.
        /// </summary>
        public string CheckedOutTo()
        {
            Load();
            if (IsCheckedOut)
            {
                return DataBaseManager.AccountCheckedOutTo(this);
            }
            return null;
        }

        /// <summary>
        /// Same pattern as CheckedOutTo, returning the stored check-out date and time as text.
        /// </summary>
        public string CheckedOutToTime()
        {
            Load();
            if (IsCheckedOut)
            {
                return DataBaseManager.GetAccountCheckoutDateTime(this);
            }
            return null;
        }

        #endregion

        public string ManagerEMail
        {
            get
            {
                return _managerEMail;
            }
            set
            {
                _managerEMail = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Created on first read for the current Guid and then cached; Load replaces the cache with
        /// the loaded copy's collection. An empty Guid throws NullReferenceException.
        /// </summary>
        public ManagedSystems ManagedSystems
        {
            get
            {
               
                    if (String.IsNullOrEmpty(Guid))
                    {
                        throw new NullReferenceException();
                    }
                    if (_managedSystems == null)
                    {
                        _managedSystems = new ManagedSystems(Guid, dataProvider);
                    }
                    return _managedSystems;
            }
            set
            {
            }
        }

        /// <summary>
        /// Read from the database on every access, without Load or a permission demand.
        /// </summary>
        public IEnumerable<AUDIT_ENTRY> AuditTrail
        {
            get
            {
                if (String.IsNullOrEmpty(Guid))
                {
                    throw new NullReferenceException();
                }
                return DataBaseManager.GetAuditEntries(Guid);
            }
            set
            {
            }
        }

        public bool RolesInherititanceEnable
        {
            get
            {
                return _rolesInheritanceEnabled;
            }
            set
            {
                _rolesInheritanceEnabled = value;
            }
        }

        /// <summary>
        /// While inheritance is on, the parent folder's roles are returned and _assignedRoles is
        /// ignored, so ParentFolder must be non-null.
        /// </summary>
        public AssignedRoles AssignedRoles
        {
            get
            {
                if (RolesInherititanceEnable)
                {
                    return ParentFolder.AssignedRoles;
                }
                return _assignedRoles;
            }
            set
            {
            }
        }

        public bool PasswordMaintenanceInheritanceEnabled
        {
            get
            {
                return _passwordMaintenanceInheritanceEnabled;
            }
            set
            {
                _passwordMaintenanceInheritanceEnabled = value;
            }
        }


        /// <summary>
        /// The setter always writes the local value, but the getter ignores it while password
        /// maintenance is inherited. A set value takes effect only once inheritance is turned off.
        /// The same holds for the duration limit properties below.
        /// </summary>
        public CheckinBehavior CheckinBehavior
        {
            get
            {
                if (this.PasswordMaintenanceInheritanceEnabled)
                {
                    return this.ParentFolder.CheckinBehavior;
                }
                else
                {
                    return _checkinBehavior;
                }
            }
            set
            {
                _checkinBehavior = value;
            }
        }

        public bool MaximumPasswordCheckoutDurationEnabled
        {
            get
            {
                if (this.PasswordMaintenanceInheritanceEnabled)
                {
                    return this.ParentFolder.MaximumPasswordCheckoutDurationEnabled;
                }
                else
                {
                    return _maximumPasswordCheckoutDurationEnabled;
                }
            }
            set
            {
                _maximumPasswordCheckoutDurationEnabled = value;
            }
        }

        /// <summary>
        /// A zero value disables the cap in CheckOutPasswordComplete, because that method skips a
        /// zero-tick limit.
        /// </summary>
        public int MaximumPasswordCheckoutDuration
        {
            get
            {
                if (this.PasswordMaintenanceInheritanceEnabled)
                {
                    return this.ParentFolder.MaximumPasswordCheckoutDuration;
                }
                else
                {
                    return _maximumPasswordCheckoutDuration;
                }
            }
            set
            {
                // Negative values become 0; setting -5 stores 0 and so turns the cap off for
                // check-outs.
                if (value < 0)
                {
                    value = 0;
                }
                _maximumPasswordCheckoutDuration = value;
            }
        }

        /// <summary>
        /// Returns the parent's value while inherited. Otherwise a new instance keyed by this Guid
        /// is created on first read and cached. A null assignment is ignored.
        /// </summary>
        public AutomaticallyChangePassword AutomaticallyChangePassword
        {
            get
            {
                if (this.PasswordMaintenanceInheritanceEnabled)
                {
                    return this.ParentFolder.AutomaticallyChangePassword;
                }
                if (_automaticallyChangePassword == null)
                {
                    _automaticallyChangePassword = new AutomaticallyChangePassword(this.Guid, dataProvider);
                }
                return _automaticallyChangePassword;
            }
            set
            {
                if (value != null)
                {
                    _automaticallyChangePassword = value;
                }
            }
        }

        /// <summary>
        /// While inherited, the parent folder is loaded on every read before its settings are
        /// returned. A null assignment is ignored, so the local settings cannot be cleared through
        /// this setter.
        /// </summary>
        public PasswordSettings PasswordSettings
        {
            get
            {
                if (this.PasswordMaintenanceInheritanceEnabled)
                {
                    ParentFolder.Load();
                    return ParentFolder.PasswordSettings;
                }
                else
                {
                    return _passwordSettings;
                }
            }
            set
            {
                if (value != null)
                {
                    _passwordSettings = value;
                }
            }
        }

        public ManagmentAccount ManagmentAccount
        {
            get
            {
                return _managmentAccount;
            }
            set
            {
                _managmentAccount = value;
            }
        }

        public Schedule Schedule
        {
            get
            {
                return _schedule;
            }
            set
            {
                _schedule = value;
            }
        }

        public Workflow Workflow
        {
            get
            {
                return _workflow;
            }
            set
            {
                _workflow = value;
            }
        }

        /// <summary>
        /// No setter; the value comes only from Load or SetAcaountState.
        /// </summary>
        public PassThroughAuthenticationSettings PassThroughAuthentication
        {
            get
            {
                return _passThroughAuthentication;
            }
        }

        /// <summary>
        /// Loads first, then formats the checked-out message with the holder's name, which reloads
        /// once more through CheckedOutTo.
        /// </summary>
        public string Status()
        {
            string State = String.Empty;
            this.Load();
            if (this.IsCheckedOut)
            {
                State = String.Format(Properties.Resources.STR_STATUS_CHECKEDUOT,CheckedOutTo());
            }
            else
            {
                State = Properties.Resources.STR_STATUS_CHECKEDIN;
            }
            return State;
        }

        /// <summary>
        /// Refreshes every field from a freshly loaded copy, and an empty Name on that copy is
        /// treated as not found. The permission message uses the Name held before loading, which is
        /// empty for an instance built from a GUID alone. The copy's getters resolve inheritance,
        /// so stored values such as CheckinBehavior, PasswordSettings and AssignedRoles may be the
        /// parent folder's rather than the account's own.
        /// </summary>
        public void Load()
        {
            if (String.IsNullOrEmpty(Guid))
            {
                throw new NullReferenceException();
            }
            dataProvider.LoadPermissionDemand(String.Format(Properties.Resources.STR_ERROR_ACCOUNTLOAD, Name,
                Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            Account appObject = DataBaseManager.LoadAccountByGuid(Guid, dataProvider);
            if (appObject.Name == string.Empty)
                throw new Exception(Properties.Resources.STR_ERR_NOTFIND_ACC_BD);
            _name = appObject.Name;
            _accountType = appObject.AccountType;
            _parentFolder = appObject.ParentFolder;
            _isCheckedOut = appObject.IsCheckedOut;
            _managerEMail = appObject.ManagerEMail;
            _description = appObject.Description;
            _managedSystems = appObject.ManagedSystems;
            _rolesInheritanceEnabled = appObject.RolesInherititanceEnable;
            _assignedRoles = appObject.AssignedRoles;
            _passwordMaintenanceInheritanceEnabled = appObject.PasswordMaintenanceInheritanceEnabled;
            _checkinBehavior = appObject.CheckinBehavior;
            _maximumPasswordCheckoutDurationEnabled = appObject.MaximumPasswordCheckoutDurationEnabled;
            _maximumPasswordCheckoutDuration = appObject.MaximumPasswordCheckoutDuration;
            _automaticallyChangePassword = appObject.AutomaticallyChangePassword;
            _passwordSettings = appObject.PasswordSettings;
            _managmentAccount = appObject.ManagmentAccount;
            _schedule = appObject.Schedule;
            _workflow = appObject.Workflow;
            _passThroughAuthentication = appObject.PassThroughAuthentication;
        }

        /// <summary>
        /// Stores a password given by the caller, encrypted, without contacting the target system.
        /// Unlike most operations it does not Load first; the permission demand and audit text use
        /// the Name held in memory.
        /// </summary>
        public void SaveGenericPassword(string Newpassword)
        {
            if (String.IsNullOrEmpty(Guid))
            {
                throw new NullReferenceException();
            }
            dataProvider.PermissionDemand(String.Format(Properties.Resources.STR_ERROR_ACCOUNTSAVE, Name,
                Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            string encryptedPassword = new EncAndDec().EncryptString(Converter.StringToSecurityString(Newpassword));
            DataBaseManager.SaveGenericAccount(this, true, encryptedPassword);
            AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ACCOUNTSAVE, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_EDIT);
        }

        /// <summary>
        /// Writes the in-memory state as it stands, without loading first, so the fields must
        /// already be loaded or set. Each save adds an edit audit entry.
        /// </summary>
        public void Save()
        {

            if (String.IsNullOrEmpty(Guid))
            {
                throw new NullReferenceException();
            }
            dataProvider.PermissionDemand(String.Format(Properties.Resources.STR_ERROR_ACCOUNTSAVE, Name,
                Properties.Resources.STR_ERROR_ACCESSDENIED), Guid);
            DataBaseManager.SaveAccount(this, true);
            AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ACCOUNTSAVE, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUDIT_EDIT);

        }
        /// <summary>
        /// Fills the fields from raw stored values. Related objects are built only from non-empty
        /// ids and are otherwise null; only Folder and PasswordSettings receive the data provider.
        /// The check-in behaviour integer is cast straight to the enum. _managedSystems and
        /// _automaticallyChangePassword are left as they are, for their getters to create.
        /// </summary>
        internal void SetAcaountState(String Guid, String Name, String AccountType, String ParentFolderGuid, Boolean IsCheckedOut, String ManagerEMail, String Description, Boolean RolesInherititanceEnable, String AssignedRolesId, Boolean PasswordMaintenanceInheritancedEnable, Int32 CheckinBehavior, Boolean MaximumPasswordCheckoutDurationEnable, Int32 MaximumPasswordCheckoutDuration, string PasswordSettingsId, string ManagmentAccountId, string ScheduleId, string WorkflowId, string PassThroughAuthenticationSettingsId)
        {
            _guid = Guid;
            _name = Name;
            _accountType = AccountType;
            _parentFolder = (!String.IsNullOrEmpty(ParentFolderGuid)) ? new Folder(ParentFolderGuid, dataProvider) : null;
            _isCheckedOut = IsCheckedOut;
            _managerEMail = ManagerEMail;
            _description = Description;
            _rolesInheritanceEnabled = RolesInherititanceEnable;
            _assignedRoles = (!String.IsNullOrEmpty(AssignedRolesId)) ? new AssignedRoles(AssignedRolesId) : null;
            _passwordMaintenanceInheritanceEnabled = PasswordMaintenanceInheritancedEnable;
            _checkinBehavior = (BelveVex.CheckinBehavior)(CheckinBehavior);
            _maximumPasswordCheckoutDurationEnabled = MaximumPasswordCheckoutDurationEnable;
            _maximumPasswordCheckoutDuration = MaximumPasswordCheckoutDuration;
            _passwordSettings = (!String.IsNullOrEmpty(PasswordSettingsId)) ? new PasswordSettings(PasswordSettingsId, dataProvider) : null;
            _managmentAccount = (!String.IsNullOrEmpty(ManagmentAccountId)) ? new ManagmentAccount(ManagmentAccountId) : null;
            _schedule = (!String.IsNullOrEmpty(ScheduleId)) ? new Schedule(ScheduleId) : null;
            _workflow = (!String.IsNullOrEmpty(WorkflowId)) ? new Workflow(WorkflowId) : null;
            _passThroughAuthentication = (!String.IsNullOrEmpty(PassThroughAuthenticationSettingsId)) ? new PassThroughAuthenticationSettings(PassThroughAuthenticationSettingsId) : null;
        }
        /// <summary>
        /// Clears every reference field and the data provider; the boolean and integer fields keep
        /// their values. Afterwards Guid is null, so Load and Save throw NullReferenceException.
        /// </summary>
        private void SetNullAccountState()
        {
            _guid = null;
            _name = null;
            _accountType = null;
            _parentFolder = null;
            _managerEMail = null;
            _description = null;
            _managedSystems = null;
            _assignedRoles = null;
            _automaticallyChangePassword = null;
            _passwordSettings = null;
            _managmentAccount = null;
            _schedule = null;
            _workflow = null;
            _passThroughAuthentication = null;
            dataProvider = null;
        }

        /// <summary>
        /// Changes the password without a check-out. No PasswordSettings means no change and no
        /// error. Only domain accounts get the minimum-length test; every other type goes straight
        /// to the helper. On success the encrypted password is stored together with the maximum
        /// check-out duration.
        /// </summary>
        internal void AutoChangePassword( List<ACCOUNT_TYPE> PAMAccountTypes)
        {
            if (this.PasswordSettings == null)
            {
                return;
            }
            // The password is generated and the argument line built before the domain test, so a
            // generated password is dropped when that test fails.
            string cpass = Converter.SecurityStringToString(this.PasswordSettings.GetNewPassword());
            string args = String.Format(Properties.Resources.PATH_LINE, GetProperUsername(Name), this.AccountType, cpass);          
            cpass = new EncAndDec().EncryptString(Converter.StringToSecurityString(cpass));

            string activeDirectory = string.Empty;
            for (int i = 0; i < PAMAccountTypes.Count; i++)
            {
                if (PAMAccountTypes[i].DisplayName == "Domain")
                    activeDirectory = PAMAccountTypes[i].GUID;
            }
            if (AccountType == activeDirectory)
            {
                string netbiosName = string.Empty, ldapDomain = string.Empty, device = string.Empty;
                int dLength = 1;
                int pLength = 2;
                // The domain is the part before the first backslash; a name without a usable
                // prefix passes an empty string to GetDomainParameters.
                if ((Name.IndexOf(@"\") != -1) && (Name.IndexOf(@"\") != 0))
                {
                    device = Name.Substring(0, Name.IndexOf(@"\"));
                }
                try
                {
                    EllaVanLib.AD_Utils.GetDomainParameters(device, ref netbiosName, ref ldapDomain);
                    string domainPath = String.Format("LDAP://{0}", ldapDomain);
                    DirectoryEntry root = new DirectoryEntry(domainPath);
                    string[] properties = new[] { "minPwdLength" };
                    DirectorySearcher ds = new DirectorySearcher(root, "(objectClass=domain)", properties, SearchScope.Base);
                    SearchResult res = ds.FindOne();

                    PasswordSettings ps = DataBaseManager.LoadPasswordSettingsByGuid(this.PasswordSettings.Guid, dataProvider);
                    dLength = Convert.ToInt32(res.Properties["minPwdLength"][0]);
                    pLength = ps.Length;
                }
                catch (Exception ex)
                {
                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_CHECKOUT, Name, ex.Message));
                }
                if (dLength > pLength)
                {
                    // Here the length message is formatted with the domain minimum, unlike
                    // CheckOutDomainPassword and CheckIn, which use the same resource unformatted.
                    throw new Exception(String.Format(Properties.Resources.STR_ERR_CHKOUT_Lenght, dLength.ToString()));
                }
            }



            ProcessHelper helper = new ProcessHelper();
            helper.SetProcessArgs(args);
            if (!string.IsNullOrEmpty(helper.Error()))
            {
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_TASKAUTOCHANGEPASSWORD, Name, helper.Error()), false, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUTO_PASS_CHANGE);
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_TASKAUTOCHANGEPASSWORD, Name, helper.Error()));
            }
            if (!helper.Result())
            {
                // For example, with the limit enabled at 30 minutes, a 30-minute TimeSpan is
                // stored; with the limit disabled, TimeSpan.Zero is passed instead.
                TimeSpan Duration = new TimeSpan();
                if (this.MaximumPasswordCheckoutDurationEnabled)
                {
                    Duration = new TimeSpan(0, this.MaximumPasswordCheckoutDuration, 0);
                }
                DataBaseManager.AccountAutoChange(this, cpass, Duration);
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_TASKAUTOCHANGEPASSWORD, Name), true, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUTO_PASS_CHANGE);
            }
            else
            {
                AuditLog.Add(dataProvider.GetCurrentUser(), String.Format(Properties.Resources.STR_ERROR_TASKAUTOCHANGEPASSWORD, Name, helper.Error()), false, String.Empty, Guid, AUDIT_ENTRY_TYPE.AUTO_PASS_CHANGE);
                throw new Exception(String.Format(Properties.Resources.STR_ERROR_TASKAUTOCHANGEPASSWORD, Name, helper.Error()));
            }
        }

    }
}
