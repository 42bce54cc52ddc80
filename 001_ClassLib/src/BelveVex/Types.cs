/*
 * Defines the objects that the manager hands out for reports, roles, schedules and the role tree.
 * Reports is a data-contract value built from a report path, a server prefix and a description.
 * Role keeps a guid and cached fields; most of its operations first call Load, which checks view
 * permission, refreshes the fields from DataBaseManager and writes an audit entry, and then checks
 * edit permission against the AdminUser passed in when the role was built. Role also checks
 * trustee names against Active Directory and collects directory SIDs. Schedule exposes only its
 * guid. SecurityRoles creates and lists the top-level roles.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Collections;
using System.IO;
using EllaVanLib;
using System.Text.RegularExpressions;
using System.Web;
using System.Runtime.Serialization;
using System.DirectoryServices;
using System.Xml;
using QuasaVan.Properties;
using BelveVex.SQLRoles;
using QuasaVan;
using AuditTables = BelveVex.AuditState;

namespace BelveVex
{
    /// <summary>
    /// Хранение отчетов
    /// </summary>
    [DataContract]
    public class Reports
    {
        /// <summary>
        /// The server prefix is kept as given and only the path is encoded. For example, url
        /// "/Folder/Usage" gives Name "Usage" and URL server + "%2fFolder%2fUsage", since UrlEncode
        /// writes '/' as lowercase %2f. A url ending in '/' gives an empty Name.
        /// </summary>
        public Reports(string url, string server, string description)
        {
            URL = server + HttpUtility.UrlEncode(url);
            if (url.LastIndexOf(@"/") > -1)
            {
                Name = url.Substring(url.LastIndexOf(@"/") + 1);
            }
            else
            {
                Name = url;
            }

            Description = description;
        }

        private string _Name = string.Empty;

        /// <summary>
        /// Name, Description and URL are the members marked for data-contract serialization; their
        /// backing fields start as empty strings.
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        private string _Description = string.Empty;
        [DataMember]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }
        private string _URL = string.Empty;
        [DataMember]
        public string URL
        {
            get
            {
                return _URL;
            }
            set
            {
                _URL = value;
            }
        }

        /// <summary>
        /// Метод возвращает описание для отчета зашитое в файле отчета
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetReportDescription(string file)
        {
            // Returns the text of the first Description element at any depth, or an empty string
            // when the file is missing or unreadable. A file without such an element also gives an
            // empty string, because the [0] indexer returns null and the resulting exception is
            // swallowed.
            XmlDocument xmlDoc = null;


            string result = string.Empty;

            // A relative path is resolved against the process's current directory before the
            // existence check.
            string reportPath = Path.GetFullPath(file);
            if (File.Exists(reportPath))
            {
                try
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(reportPath);
                    XmlNode node = xmlDoc.GetElementsByTagName("Description")[0];
                    result = node.InnerText;
                }
                catch
                {
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Keeps values cached from the database, plus the AdminUser that every permission check and
    /// audit entry uses.
    /// </summary>
    public class Role : IRole
    {
        string _guid = string.Empty;
        string _name = string.Empty;
        string _description = string.Empty;
        RoleType _Type;
        Role _ParentRole;
        IEnumerable<Role> _ChildRoles;

        AdminUser adminUser;

        /// <summary>
        /// A role built with no guid makes Load and Save return without doing anything.
        /// </summary>
        internal Role(AdminUser AdminConnection)
        {
            
            adminUser = AdminConnection;
        }

        internal Role(string guid, AdminUser AdminConnection)
        {
            _guid = guid;
            
            adminUser = AdminConnection;
        }

        internal Role(string guid, RoleType _type, AdminUser AdminConnection)
        {
            _guid = guid;
            _Type = _type;
            
            adminUser = AdminConnection;
        }

        internal Role(string name, string description, RoleType Type, Role ParentRole, AdminUser AdminConnection)
        {
            // Only this constructor creates a new guid; it is used for roles that are about to be
            // saved for the first time.
            _guid = System.Guid.NewGuid().ToString();
           
            _name = name;
            _description = description;
            _Type = Type;
            _ParentRole = ParentRole;
            adminUser = AdminConnection;
        }

        /// <summary>
        /// Gets the unique ID of this Role.
        /// </summary>
        public string Guid
        {
            get
            {
                return _guid;
            }
            // Assignments are discarded here and in the Name, Type, ParentRole and ChildRoles
            // setters; only Description keeps a set value. The fields change only through the
            // constructors, Load and ReadFromDatabase.
            set
            {
            }
        }

        /// <summary>
        /// Returns name of the role.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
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

        public RoleType Type
        {
            get
            {
                return _Type;
            }
            set
            {
            }
        }

        public Role ParentRole
        {
            get
            {
                return _ParentRole;
            }
            set
            {
            }
        }

        public IEnumerable<Role> ChildRoles
        {
            get
            {
                return _ChildRoles;
            }
            set
            {
            }
        }

        /// <summary>
        /// Adds a child Role to this Role
        /// </summary>
        /// <param name="name">name of the Role</param>
        /// <param name="description">decription of the Role</param>
        /// <param name="Role">Role that has been added</param>
        public void AddChildRole(string Name, string Description, out Role Role)
        {
            // Set first so that every early return leaves the out parameter null.
            Role = null;

            Load();

            if (string.IsNullOrEmpty(Name))
                return;

            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_ROLEADDCHILDROLE, Name, _name, Resources.STR_ERROR_ACCESSDENIED), _guid);

            // The child takes its Type from this role, as refreshed by Load; the audit entry below
            // records the parent's guid.
            Role = new Role(Name, Description, Type, this, adminUser);
            DataBaseManager.SaveRole(Role, false);
            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLEADDCHILDROLE, Name, _name), true, "", _guid, AuditTables.ROLES);
        }

        /// <summary>
        /// Deletes this Role.
        /// </summary>
        public void Delete()
        {
            // Delete all associations first
            this.Load();

            // A role with no parent cannot be deleted, so roles added through AddRootRole are
            // protected.
            if (ParentRole == null)
            {
                throw new Exception(string.Format(Resources.STR_ERROR_DELETE_SYSTEM_ROLE, _name));
            }

            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_ROLEDELETE, _name, Resources.STR_ERROR_ACCESSDENIED), _guid);

            // Trustees are removed before the child roles, and each child is deleted recursively,
            // doing its own Load and checks, before this role's row is removed.
            DeleteAllTrustees();
            foreach (Role item in ChildRoles)
            {
                item.Delete();
            }

            DataBaseManager.DeleteRole(this);
            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLEDELETE, _name), true, "", _guid, AuditTables.ROLES);
        }

        /// <summary>
        /// Gets list of Trustees in the role that match the filter.
        /// </summary>
        /// <param name="Filter">filter to be used to get a subset of all the Trustees in this Role.</param>
        /// <returns>list of Trustees</returns>
        public IEnumerable<Trustee> GetTrusteeList(string Filter)
        {
            Load();

            return DataBaseManager.FindTrustees(Filter, this, adminUser);
        }

        /// <summary>
        /// Returns true only when the name is not yet a trustee and the directory finds it; every
        /// other outcome throws.
        /// </summary>
        public bool Validate(string Name)
        {
            Load();

            string domainTrustee;
            string userName = null;

            //разделяем username на доменное имя и само имя
            if (Name.IndexOf("\\") != -1 && Name.IndexOf("\\") != 0)
            {
                domainTrustee = Name.Substring(0, Name.IndexOf("\\"));
                userName = Name.Substring(Name.IndexOf("\\") + 1);
            }
            else
            {
                domainTrustee = Environment.UserDomainName;
                userName = Name;
            }

            //Проверка, есть ли имя в таблице
            List<Trustee> trustees = (List<Trustee>)DataBaseManager.FindTrusteeByName(domainTrustee + "\\" + userName, adminUser);
            // The cast requires FindTrusteeByName to return a List; an existing entry ends in the
            // exception at the bottom.
            if (trustees.Count == 0)
            {
                //проверяем содержит ли введенное имя (индификатор пользователя) имя домена, если содержит, то ищем в нем
                //также проверяем имя пользователя в домене, в котором был запущен сервер
                string filter = string.Format(AD_Utils.filter, userName);

                DirectoryEntry de = null;
                string netbiosName = null, ldapDomain = null;

                try
                {
                    AD_Utils.GetDomainParameters(domainTrustee, ref netbiosName, ref ldapDomain);
                    de = new DirectoryEntry("LDAP://" + ldapDomain);
                    // Reading Name makes the DirectoryEntry bind, so an unreachable or unknown
                    // domain fails here with the incorrect-domain message.
                    string name = de.Name;
                }
                catch
                {
                    throw new Exception(string.Format(Resources.STR_ERROR_ICORRECT_DCNAME, domainTrustee));
                }

                try
                {

                    DirectorySearcher ds = new DirectorySearcher(de, filter);

                    SearchResult sr = ds.FindOne();
                    if (sr != null)
                    {
                        return true;
                    }
                    else
                    {
                        // When the first filter finds nothing, a second search uses the anr filter
                        // on a new entry for the same domain.
                        filter = string.Format(AD_Utils.filter_anr, userName);

                        de = new DirectoryEntry("LDAP://" + ldapDomain);

                        ds = new DirectorySearcher(de, filter);

                        sr = ds.FindOne();
                        if (sr != null)
                        {
                            return true;
                        }
                        else
                        {
                            throw new Exception(string.Format(Resources.STR_ERROR_ADD_USER_INDC, Name));
                        }
                    }
                }
                catch (Exception ex)
                {
                    AuditLog.Error(ex.Message);
                    // The not-found exception thrown above is caught here as well; its message is
                    // logged and the same error is thrown again.
                    throw new Exception(string.Format(Resources.STR_ERROR_ADD_USER_INDC, Name));
                }
            }
            else
            {
                throw new Exception(string.Format(Resources.STR_ERROR_ADD_TRUSTEE_INTABLE, Name));
            }

        }

        /// <summary>
        /// Adds a child Trustee to this Role
        /// </summary>
        /// <param name="name">name of the Trustee</param>
        /// <param name="description">decription of the Trustee</param>
        /// <param name="Trustee">Trustee that has been added</param>
        public void AddTrustee(string Name, string Description, out Trustee Trustee)
        {
            // Load runs before the empty-name check, so even a call that does nothing refreshes
            // the role and writes an audit entry.
            Load();

            Trustee = null;

            if (string.IsNullOrEmpty(Name))
                return;

            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(Name, @"\\");

            // A name with no backslash gets the process's domain prepended, so "jdoe" becomes
            // "DOMAIN\jdoe".
            if (match.Length < 1 || match.Index == 0)
                Name = Environment.UserDomainName + @"\" + Name;

            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_ROLEADDUSER, Name, Resources.STR_ERROR_ACCESSDENIED, this._name), _guid);

            bool IsLocal = false;
            string Type = AdminUser.GetTrusteeType(Name, out IsLocal);
            // The directory type string decides the group flag: only the exact value "Group" marks
            // the trustee as a group.
            Trustee = new Trustee(Name, AdminUser.GetTrusteeSid(Name), Type == "Group", this, Description, adminUser);
            DataBaseManager.SaveTrustee(Trustee, false, adminUser);
            DBSettings DBSetting = new DBSettings();
            string pam_ServiceName = Environment.MachineName;
            BelveVex.SQLRoles.SqlRolesManager sqlRoleMngr = new SqlRolesManager(DataBaseManager.GetConnectionString(), pam_ServiceName, DBSetting.DatabaseName, DBSetting.ReportServerURL);
            // After the database row is written, the name is added to the SQL role membership. The
            // audit entry and the AuthorizationManager role follow, in that order.
            sqlRoleMngr.AddMember(Name);

            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLEADDTRUSTEE, Name, _name), true, "", _guid, AuditTables.ROLES);
            new AuthorizationManager().AddTrusteeRole(Name, true, Type, adminUser);
        }

        public void DeleteAllTrustees()
        {
            this.Load();

            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_ROLEDELETEALLUSER, _name, Resources.STR_ERROR_ACCESSDENIED), _guid);

            // The cast requires GetTrusteeList to return a List; each trustee is deleted through
            // its own Delete.
            List<Trustee> trustees = (List<Trustee>)GetTrusteeList(string.Empty);

            for (int index = 0; index < trustees.Count; index++)
            {
                trustees[index].Delete();
            }

            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLEDELETEALLTRUSTEE, _name), true, "", _guid, AuditTables.ROLES);
        }

        /// <summary>
        /// Overwrites every cached field from the stored row and queries the children separately.
        /// Because it writes an audit entry on each call, every method that calls Load adds a load
        /// entry to the audit log.
        /// </summary>
        public void Load()
        {
            if (string.IsNullOrEmpty(_guid))
                return;

            adminUser.CheckRoleViewPermissions(string.Format(Resources.STR_ERROR_ROLELOAD, _name, Resources.STR_ERROR_ACCESSDENIED), _guid);

            Role current = DataBaseManager.LoadRoleByGuid(_guid, adminUser);
            _name = current.Name;
            _description = current.Description;
            _Type = current.Type;
            _ParentRole = current.ParentRole;
            _ChildRoles = DataBaseManager.GetChildRoles(this, adminUser);

            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLELOAD, _name), true, "", _guid, AuditTables.ROLES);
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(_guid))
                return;

            // Edit permission is checked for this role's guid before the row is written with the
            // update flag set.
            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_ROLESAVE, _name, Resources.STR_ERROR_ACCESSDENIED), _guid);

            DataBaseManager.SaveRole(this, true);

            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLESAVE, _name), true, "", _guid, AuditTables.ROLES);
        }

        internal void ReadFromDatabase(string guid, string name, string description, int Type, string ParentRoleID)
        {
            this._guid = guid;
            this._name = name;
            this._description = description;
            this._Type = (RoleType)Type;
            // The parent is only a stub that holds its guid; its other fields stay empty until
            // that stub's own Load runs. A null or empty id means the role is a root.
            this._ParentRole = !string.IsNullOrEmpty(ParentRoleID) ? new Role(ParentRoleID, adminUser) : null;
        }

        /// <summary>
        /// SIDs of a directory user and of its groups.
        /// </summary>
        internal static List<string> GetCurUsrSID(string user, string domain)
        {
            List<string> result = new List<string>();
            string netbiosName = string.Empty, ldapDomain = string.Empty;
            AD_Utils.GetDomainParameters(domain, ref netbiosName, ref ldapDomain);
            // As in the manager's domain lookup, the server prefix is the text up to and including
            // the first '/', or empty if there is none.
            string server = ldapDomain.Substring(0, ldapDomain.IndexOf('/') + 1);
            DirectorySearcher ds = new DirectorySearcher(new DirectoryEntry("LDAP://" + ldapDomain), string.Format(AD_Utils.filter, user), new[] { "objectSid", "memberOf" });
            SearchResult res = ds.FindOne();
            // A user who cannot be found gives an empty list, not an exception.
            if (res == null)
                return result;
            // The user's own SID comes first. Each group in memberOf, which lists direct
            // memberships only, is then bound by its distinguished name to read its SID.
            List<object> sids = new List<object> { res.Properties["objectSid"][0] };
            foreach (string group in res.Properties["memberOf"])
                sids.Add(new DirectoryEntry("LDAP://" + server + group).Properties["objectSid"].Value);
            foreach (object sid in sids)
                // .NET gives the SID's bytes; Mono's System.DirectoryServices gives them as UTF-8 text
                result.Add(AD_Utils.GetSidString(sid as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)sid)));
            return result;
        }

        private void FreeDBConnection()
        {
            // Clears every reference field except _Type. Afterwards adminUser is null, so methods
            // that check permissions cannot run on this instance.
            this._guid = null;
            this._name = null;
            this._description = null;
            this._ParentRole = null;
            this._ChildRoles = null;
            this.adminUser = null;
        }
    }

    /// <summary>
    /// Every public property throws NotSupportedException on both get and set; only the internal
    /// Guid returns a value.
    /// </summary>
    public class Schedule : ISchedule
    {
        private string _guid = string.Empty;
        internal Schedule(string guid)
        {
            _guid = guid;
        }

        internal string Guid
        {
            get
            {
                return this._guid;
            }
        }

        public bool ScheduleEnabled
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Monday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Tuesday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Wednesday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Thursday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Friday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Saturday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Sunday
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public DateTime HourFrom
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public DateTime HourTo
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool UnlimetedRolesEnabled
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public AssignedRoles UnlimitedRoles
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }

    public class SecurityRoles : ISecurityRoles
    {
        AdminUser adminUser;

        /// <summary>
        /// Keeps the AdminUser used for the permission checks and audit entries of the root-role
        /// operations.
        /// </summary>
        internal SecurityRoles(AdminUser AdminConnection)
        {
            adminUser = AdminConnection;
        }

        /// <summary>
        /// Add a root Role to this tree.
        /// </summary>
        /// <param name="name">name of the Role</param>
        /// <param name="description">decription of the Role</param>
        /// <param name="Role">Role that has been added</param>
        public void AddRootRole(string name, string description, RoleType Type, out Role Role)
        {
            // An empty or null name returns a null role without a permission check, save or audit.
            if (string.IsNullOrEmpty(name))
            {
                Role = null;
                return;
            }

            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_ROLEADDROOTROLE, name, Resources.STR_ERROR_ACCESSDENIED), string.Empty);

            // A null parent makes the new role a root, which Role.Delete refuses to delete; the
            // audit entry is written with an empty guid.
            Role = new Role(name, description, Type, null, adminUser);
            DataBaseManager.SaveRole(Role, false);
            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLEADDROOT, name), true, "", string.Empty, AuditTables.ROLES);
        }

        /// <summary>
        /// Gets list of Root Roles from the Role Tree.
        /// </summary>
        public IEnumerable<Role> RootRoles
        {
            get
            {
                try
                {
                    adminUser.CheckRoleViewPermissions(string.Empty, string.Empty);

                    // A null parent asks for the top-level roles. Unlike RootFolders, any
                    // exception here, including a refused permission, returns null instead of
                    // being thrown.
                    return DataBaseManager.GetChildRoles(null, adminUser);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }

            // Assignments are discarded; the list always comes from the database.
            set
            {
            }
        }
    }
}
