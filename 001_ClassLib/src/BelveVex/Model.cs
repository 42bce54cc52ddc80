/*
 * Declares the shared model of a privileged account store: serializable enums and structs for
 * account types, audit entries and discovery progress, plus interfaces for accounts, folders,
 * roles, trustees, approvals, settings and discovery rules. The enums and structs carry
 * [DataContract], so DataContractSerializer writes them by member name, and only members marked
 * [DataMember] or [EnumMember] take part. Interfaces hold no state. Many of them pair Load with
 * Save, and IAccount and IFolder declare the same set of policy settings, so a policy can sit on
 * either. Password reads and stored password settings are typed SecureString.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.Serialization;
using EllaVanLib;

namespace BelveVex
{
    /// <summary>
    /// No values are given, so EveryDay is 0 and EveryDayOfMonth is 1, and a field left at its
    /// default reads as EveryDay. The data contract sends member names, so renaming a member
    /// changes the wire format.
    /// </summary>
    [DataContract]
    public enum AutomaticallyChangeType
    {
        [EnumMember]
        EveryDay,
        [EnumMember]
        EveryDayOfMonth
    }
    /// <summary>
    /// Guid has no setter, so its identity stays fixed, while Day, Enabled and ChangeTime can be
    /// edited.
    /// </summary>
    public interface IAutomaticallyChangePassword
    {
        int Day { get; set; }
        string Guid { get; }
        bool Enabled { get; set; }
        long ChangeTime { get; set; }
        void Load();
        void Save();
    }

    /// <summary>
    /// Values are explicit and independent of declaration order. NoChange is 0, so a field left at
    /// its default means no change.
    /// </summary>
    [DataContract]
    public enum CheckinBehavior
    {
        [EnumMember]
        ChangePassword = 1,
        [EnumMember]
        NoChange = 0
    }
    /// <summary>
    /// This is a value type, so each assignment or list read gives a copy, and editing a copy taken
    /// from a List&lt;ACCOUNT_TYPE&gt; leaves the list unchanged. Its strings default to null.
    /// </summary>
    [DataContract]
    public struct ACCOUNT_TYPE
    {
        [DataMember]
        public string GUID;
        [DataMember]
        public string DisplayName;
        [DataMember]
        public string Description;
        [DataMember]
        public string SystemDescription;
        [DataMember]
        public string NameDescription;
    }
    /// <summary>
    /// The lower-case field names are used as the serialized member names as written. A default
    /// entry has timestamp DateTime.MinValue, success false and null strings.
    /// </summary>
    [DataContract]
    public struct AUDIT_ENTRY
    {
        [DataMember]
        public DateTime timestamp;
        [DataMember]
        public string username;
        [DataMember]
        public string operationtext;
        [DataMember]
        public bool success;
        [DataMember]
        public string checkout_reason;
    }
    /// <summary>
    /// By default Type is DomainAccount and Status is Successful, since both are the 0 members of
    /// their enums.
    /// </summary>
    [DataContract]
    public struct DISCOVER_TYPE
    {
        [DataMember]
        public string ID;
        [DataMember]
        public string Name;
        [DataMember]
        public string Description;
        [DataMember]
        public TypeDiscovery Type;
        [DataMember]
        public TypeDiscoveryStatus Status;
    }

    /// <summary>
    /// Links to other model objects are typed as Folder, Account, AssignedRoles and similar names
    /// rather than as the I-prefixed interfaces of this file.
    /// </summary>
    public interface IAccount
    {
        string Guid { get; }
        string Name { get; }
        string AccountType { get; }
        Folder ParentFolder { get; }

       void Move(Folder DestinationFolder);
        void Delete();

        /// <summary>
        /// The two checkout calls and CheckIn take the account type list from the caller.
        /// ScheduleCheckOut adds the InFuture start time to the same reason and duration.
        /// </summary>
        void CheckOutNow(string Reason , TimeSpan Duration , List<ACCOUNT_TYPE> PAMAccountTypes);
        void ScheduleCheckOut(string Reason, TimeSpan Duration, DateTime InFuture, List<ACCOUNT_TYPE> PAMAccountTypes);
        void CheckIn(List<ACCOUNT_TYPE> PAMAccountTypes);
        /// <summary>
        /// The password comes back as a SecureString, which the caller owns and can Dispose.
        /// </summary>
        SecureString GetCurrentPassword(bool skipAudit);

        bool IsCheckedOut { get; }
        string CheckedOutTo();

        string ManagerEMail { get; set; }
        string Description { get; set; }
        ManagedSystems ManagedSystems { get; }
        IEnumerable<AUDIT_ENTRY> AuditTrail { get; }
        /// <summary>
        /// This setting and the ones below it repeat the IFolder settings one for one.
        /// </summary>
        bool RolesInherititanceEnable { get; set; }
        AssignedRoles AssignedRoles { get; }
        bool PasswordMaintenanceInheritanceEnabled { get; set; }
        CheckinBehavior CheckinBehavior { get; set; }
        bool MaximumPasswordCheckoutDurationEnabled { get; set; }
        int MaximumPasswordCheckoutDuration { get; set; }
        AutomaticallyChangePassword AutomaticallyChangePassword { get; set; }
        PasswordSettings PasswordSettings { get; set; }
        ManagmentAccount ManagmentAccount { get; set; }
        Schedule Schedule { get; set; }
        Workflow Workflow { get; set; }
        PassThroughAuthenticationSettings PassThroughAuthentication { get; }
        string Status();

        /// <summary>
        /// The new password arrives as a plain string, unlike the SecureString that
        /// GetCurrentPassword returns.
        /// </summary>
        void SaveGenericPassword(string Newpassword);

        void Load();
        void Save();
    }

    /// <summary>
    /// Values are implicit: GeneratePassword is 0, UseCredentials 1 and InitialPassword 2.
    /// </summary>
    public enum ManagmentAccountType
    {
        GeneratePassword, UseCredentials , InitialPassword
    }

    /// <summary>
    /// Password has only a setter, so a secret can be handed in but not read back through this
    /// interface. Type has only a getter.
    /// </summary>
    public interface IManagmentAccount
    {
        bool InheritanceEnabled { get; set; }
        string AccountName { get; set; }
        SecureString Password { set; }
        ManagmentAccountType Type { get; }
    }

    /// <summary>
    /// DBSettings can be replaced as a whole, while PasswordRules and SMTPSettings are read-only.
    /// Servers come from a method call, not a property.
    /// </summary>
    public interface IAdministration 
    {
        DBSettings DBSettings { get; set; }
        IServers GetServers();
        PasswordRules PasswordRules { get; }
        SMTPSettings SMTPSettings { get; }
    }
    public interface IDBSettings
    {
        string Server { get; set; }
        string DatabaseName { get; set; }
        bool IsIntegrated { get; set; }
        string UserName { get; set; }
        SecureString Password { get; set; }
        string ReportServerURL { get; set; }
    }

    public interface IServers
    {
        IEnumerable<IServer> Servers { get; }
    }

    public interface IServer
    {
        string Name { get; }
        string Guid { get; }
        void ChangeKey();
        void Delete();
    }

    /// <summary>
    /// The pending lists hold IApprove and IRequest items, which carry actions. The recent lists
    /// hold plain IWorkflowInformation with no actions.
    /// </summary>
    public interface IApprovals
    {
        IEnumerable<IApprove> MyPendingApprovals { get; }
        IEnumerable<IRequest> MyPendingRequests { get; }
        IEnumerable<IWorkflowInformation> MyRecentlyApproved { get; }
        IEnumerable<IWorkflowInformation> MyRecentlyRejected { get; }
        void Refresh();
    }

    public interface IWorkflowInformation
    {
        string Guid { get; }
        DateTime Date { get; }
        Trustee Trustee { get; }
        Account Account { get; }
        string Reason { get; }
    }

    /// <summary>
    /// Reject takes its own reason string, which is separate from the inherited Reason.
    /// </summary>
    public interface IApprove : IWorkflowInformation
    {
        void Approve();
        void Reject(string Reason);
    }

    public interface IRequest : IWorkflowInformation
    {
        void Cancel();
        void Remind(string reminder_text);
    }

    public interface IFolder
    {
        string Guid { get; }
        string Name { get; }

        Folder ParentFolder { get; }

        /// <summary>
        /// The new child comes back through an out parameter. AddAccount returns its Account
        /// directly, and AddGenericAccount again uses out.
        /// </summary>
        void AddChildFolder(string Name, out Folder Folder);
        IEnumerable<Folder> ChildFolders { get; }
        void Delete();
        void DeleteAllAccounts();
        void Import(List<string> ImportStrings, string GuidAccountType);
        Account AddAccount(string Name, string GuidAccountType, IEnumerable<ACCOUNT_TYPE> PAMAccountTypes);
        void AddGenericAccount(string Name, string GuidAccountType, out Account account , string password);
        /// <summary>
        /// num_items_per_page and page_num choose the page, and total_pages is set through out.
        /// Ordering comes from the Sort_By_Column and Sort_Order values.
        /// </summary>
        IEnumerable<Account> QueryAccountList(string Filter, Sort_By_Column sortby_column_id, Sort_Order sort_order, int num_items_per_page, int page_num, out int total_pages);
        IEnumerable<Account> FindAccounts(string Wildcard, string GuidAccountType, bool search_child_folders);
        bool AutomatedDiscoveryEnabled { get; set; }
        FolderDiscovery AutomatedDiscovery { get; set; }
        bool RolesInherittanceEnabled { get; set; }
        AssignedRoles AssignedRoles { get; set; }
        bool PasswordMaintenanceInheritanceEnabled { get; set; }
        CheckinBehavior CheckinBehavior { get; set; }
        bool MaximumPasswordCheckoutDurationEnabled { get; set; }
        int MaximumPasswordCheckoutDuration { get; set; }
        AutomaticallyChangePassword AutomaticallyChangePassword { get; set; }
        PasswordSettings PasswordSettings { get; set; }
        ManagmentAccount ManagmentAccount { get; set; }
        Schedule Schedule { get; set; }
        Workflow Workflow { get; set; }
        PassThroughAuthenticationSettings PassThroughAuthentication { get; }
        void Load();
        void Save();
    }

    public interface IPrivilegedAccountManager
    {
        /// <summary>
        /// The new top-level Folder comes back through out, the same shape as
        /// IFolder.AddChildFolder.
        /// </summary>
        void AddRootFolder(string Name, out Folder Folder);
        IEnumerable<Folder> RootFolders { get; }

        IEnumerable<ACCOUNT_TYPE> AccountTypes { get; }
        IEnumerable<Account> FindAccounts(string WildcardAccountName, string GuidAccountType);
        SecurityRoles Roles { get; }
        Approvals Approvals { get; }
        Administration Administration { get; }
    }

    public interface IRole
    {
        string Guid { get; }
        string Name { get; }
        string Description { get; set; }

        RoleType Type { get; }
        Role ParentRole { get; }
        IEnumerable<Role> ChildRoles { get; }

        /// <summary>
        /// Like the folder calls, AddChildRole and AddTrustee give back the new object through out.
        /// </summary>
        void AddChildRole(string Name, string Description, out Role Role);
        void Delete();

        IEnumerable<Trustee> GetTrusteeList(string Filter);
        void AddTrustee(string Name, string Description, out Trustee Trustee);
        void DeleteAllTrustees();
        void Load();
        void Save();
        bool Validate(string Name);
    }

    public interface ISMTPSettings
    {
        int Port { get; set; }
        string Server { get; set; }
        string SenderAddress { get; set; }
        void VerifyEMail(string Email);
    }

    public interface ITrustee
    {
        string Name { get; }
        string Sid { get; }
        Role Role { get; }
        bool IsGroup { get; }
        string Description { get; }
        /// <summary>
        /// A trustee's Role property holds a single Role, and Move swaps it for DestinationRole.
        /// </summary>
        void Move(Role DestinationRole);
        void Delete();
    }

    /// <summary>
    /// Values are implicit from DomainAccount at 0 to DiscoveryState at 5, so DomainAccount is the
    /// default.
    /// </summary>
    [DataContract]
    public enum TypeDiscovery
    {
        [EnumMember]
        DomainAccount,
        [EnumMember]
        System,
        [EnumMember]
        StatusDiscovery,
        [EnumMember]
        LocalAccount,
        [EnumMember]
        Trace,
        [EnumMember]
        DiscoveryState
    }
        /// <summary>
        /// Values are implicit from Successful at 0 to Cancelled at 11, so Successful is the
        /// default. Inserting a member renumbers every member after it, while the data contract
        /// still sends names.
        /// </summary>
        [DataContract]
    public enum TypeDiscoveryStatus
    {
        [EnumMember]
        Successful,
        [EnumMember]
        Error,
        [EnumMember]
        SearchOUAccount,
        [EnumMember]
        AddOUAccount,
        [EnumMember]
        SearchSystem,
        [EnumMember]
        AddSystem,
        [EnumMember]
        SearchLocalAccount,
        [EnumMember]
        ValidateAccount,
        [EnumMember]
        AddLocalAccount,
        [EnumMember]
        None,
        [EnumMember]
        Complited,
        [EnumMember]
        Cancelled,
    }

    public interface IDiscoveryRule
    {
        Folder ParentFolder { get; }
        void Delete();
        /// <summary>
        /// config is passed by ref, so the call can replace the caller's string as well as read it.
        /// </summary>
        void Persist(ref string config, bool load);
    }

    /// <summary>
    /// Values run from 5 down to 1 with no 0 member, so default(RoleType) names no member and a
    /// field must be set before serialization. For example, Type &gt;= AccountsOperators (3)
    /// matches SystemAdministrators, AccountManager and AccountsOperators.
    /// </summary>
    [DataContract]
    public enum RoleType
    {
        [EnumMember]
        SystemAdministrators = 5,
        [EnumMember]
        AccountManager = 4,
        [EnumMember]
        AccountsOperators = 3,
        [EnumMember]
        ReportViewers = 2,
        [EnumMember]
        CustomType = 1
    }

    public interface ISecurityRoles
    {
        void AddRootRole(string name, string description, RoleType Type, out Role Role);
        IEnumerable<Role> RootRoles { get; }
    }

    /// <summary>
    /// FullAccess is 0, so an unset TypeAccess reads as FullAccess. Write is 1 and AccessDenied is
    /// 2.
    /// </summary>
    [DataContract]
    public enum TypeAccess
    {
        [EnumMember]
        FullAccess,
        [EnumMember]
        Write,
        [EnumMember]
        AccessDenied
    }

    /// <summary>
    /// Each entry ties a role Guid to one element Guid with a TypeAccess. INodeAccess does the same
    /// for a node and adds PathNodes.
    /// </summary>
    public interface IElementAccess
    {
        string GuidRole { get; }
        string GuidElement { get; }
        TypeAccess Type { get; }
    }
    public interface INodeAccess
    {
        string GuidRole { get; }
        string GuidNode { get; }
        string PathNodes { get; }
        TypeAccess Type { get; }
    }
    public interface IElement
    {
        string Name { get; }
        string Guid { get; }
        string GuidNode { get; }
    }
    public interface INode
    {
        string Name { get; }
        string Guid { get; }
    }

    public interface IFolderDiscovery
    {
        IEnumerable<IDiscoveryRule> Rules { get; }
        void AddRule(IDiscoveryRule Discovery);

        void Load();
    }

    /// <summary>
    /// Length and the four minimum counts are plain ints with no range set here. The three
    /// SymbolSettings cannot be replaced through this interface.
    /// </summary>
    public interface IPasswordRule
    {
        string Name { get; }
        int Length { get; set; }
        long DefaulPasswordChangeTime { get; set; }
        SymbolSettings FirstSymbols { get; }
        SymbolSettings MiddleSymbols { get; }
        SymbolSettings LastSymbols { get; }
        int MinimumUpperCaseCount { get; set; }
        int MinimumLowerCaseCount { get; set; }
        int MinimumNumbersCount { get; set; }
        int MinimumSymbolsCount { get; set; }
        void Delete();
        void Load();
        void Save();
    }
    public interface ISymbolSettings
    {
        bool IsUpperCase { get; set; }
        bool IsLowerCase { get; set; }
        bool IsNumbers { get; set; }
        bool IsSymbols { get; set; }
    }
    /// <summary>
    /// The rules are typed PasswordSettings, and Add returns the new one through out.
    /// </summary>
    public interface IPasswordRules
    {
        IEnumerable<PasswordSettings> Rules { get; }
        void Add(string name , out PasswordSettings PasswordRule);
    }

    /// <summary>
    /// Values are explicit from 0 to 3, so an int column id casts directly: 2 gives Status.
    /// </summary>
    [DataContract]
    public enum Sort_By_Column
    {
        [EnumMember]
        Name = 0,
        [EnumMember]
        Type = 1,
        [EnumMember]
        Status = 2,
        [EnumMember]
        Aproval = 3
    }

    /// <summary>
    /// ASC is 0, so an unset order reads as ASC.
    /// </summary>
    [DataContract]
    public enum Sort_Order
    {
        [EnumMember]
        ASC = 0,
        [EnumMember]
        DESC = 1
    }

    public interface IAssignedRoles
    {
        IEnumerable<Role> Roles { get; }
        void Assign(Role Role);
        void Unassign(Role Role);
        void Load();
    }

    public interface IPassThroughAuthenticationSettings
    {
        bool InheritEnabled { get; set; }
        bool RDP { get; set; }
        bool DirectPassword { get; set; }
    }

    /// <summary>
    /// The checkout rule and the account management rule are two separate objects that share one
    /// InheritanceEnabled flag.
    /// </summary>
    public interface IWorkflow
    {
        bool InheritanceEnabled { get; set; }
        IWorkflowRule PasswordCheckOutRule { get; }
        IWorkflowRule AccountManagementRule { get; }
    }

    public interface IWorkflowRule
    {
        bool Enabled { get; set; }
        bool RequireApprovalFromEachRole { get; set; }
        bool MinimumNumberOfApprovalsEnabled { get; set; }
        int MinimumNumberOfApprovals { get; set; }
        AssignedRoles ApproverRoles { get; set; }
    }

    /// <summary>
    /// HourFrom and HourTo are full DateTime values, and seven bools select the week days one by
    /// one.
    /// </summary>
    public interface ISchedule
    {
        bool ScheduleEnabled { get; set; }
        bool Monday { get; set; }
        bool Tuesday { get; set; }
        bool Wednesday { get; set; }
        bool Thursday { get; set; }
        bool Friday { get; set; }
        bool Saturday { get; set; }
        bool Sunday { get; set; }
        DateTime HourFrom { get; set; }
        DateTime HourTo { get; set; }
        bool UnlimetedRolesEnabled { get; set; }
        AssignedRoles UnlimitedRoles { get; set; }
    }

    public interface IManagedSystem
    {
        string Name { get; }
        void Delete();
    }

    /// <summary>
    /// Add returns the new ManagedSystem directly rather than through out.
    /// </summary>
    public interface IManagedSystems
    {
        IEnumerable<ManagedSystem> Systems { get; }
        ManagedSystem Add(string name, string description);
    }
}
