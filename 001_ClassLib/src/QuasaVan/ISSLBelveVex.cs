/*
 * Declares a second WCF service contract with the same operation names and signatures as
 * IEllaVanPrivilegedAccountManager, with two differences: it has no discovery or AddSystems
 * operations, and CheckOutNow declares only the Exception fault. Sessions are allowed but not
 * required, and every operation except GetListDomainname lists Exception as its fault detail.
 * Items are passed in as strings and come back as BelveVex types. Because the two contracts share
 * data types and most signatures, changing a type or a shared operation affects clients of both.
 */
using System;
using System.Collections.Generic;
using BelveVex;
using System.ServiceModel;

namespace QuasaVan
{
     /// <summary>
     /// Names and signatures match the other contract, so one public method in a class that
     /// implements both interfaces satisfies both. The contracts behave the same unless their
     /// members are implemented explicitly.
     /// </summary>
     [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface ISSLBelveVex
    {
        [OperationContract]
        [FaultContract(typeof(Exception))]
        string GetLoginName();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void AddCurUsr();

        /// <summary>
        /// Like every void operation here, Emty is request-reply. The caller blocks until the
        /// server answers and sees any fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void Emty();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void InitTrace();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        string GetVersion();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Folder> GetRootFolders();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<ACCOUNT_TYPE> GetAccountTypes();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Role> GetRootRoles();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Administration GetAdministration();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Administration SetSMPTsetting(string SMPTserver, string Sadress, int port);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Folder AddRootFolder(string Name);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Account> FindAccounts(string WildcardAccountName, string GuidAccountType);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<PasswordSettings> GetAllPasswordSettings();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void RunProvidersTool();

        /// <summary>
        /// This is the only operation in this contract without a FaultContract, so it offers
        /// clients no typed Exception fault.
        /// </summary>
        [OperationContract]
        List<string> GetListDomainname();

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Folder GetFolderByAccount(string Account);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Account MoveAccount(string Account, string DestinationFolder);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Account DeleteAccount(string Account);

 
        /// <summary>
        /// Declares only the Exception fault. The IndexOutOfRangeException detail that the other
        /// contract adds to this operation is absent here, so clients of this contract get no typed
        /// fault of that kind.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void CheckOutNow(string Account, string Reason, TimeSpan Duration);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void CheckIn(string Account);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Account AccountLoad(string Account);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void ResetGenericPassword(string Account,string Password);


        /// <summary>
        /// PasswordSettings is passed as a string here. SavePasswordSettings, by contrast, receives
        /// the full object. The int duration travels together with its enabled flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void AccountSave(string Account, string ManagerEMail, string Description, bool PasswordMaintenanceInheritanceEnable, CheckinBehavior CheckinBehavior, bool MaximumPasswordCheckoutDurationEnabled, int MaximumPasswordCheckoutDuration, AutomaticallyChangePassword AutomaticallyChangePassword, string PasswordSettings);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        string GetCurrentPassword(string Account);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        bool IsPasswordSet(string Account);

     
        [OperationContract]
        [FaultContract(typeof(Exception))]
        string CheckedOutTo(string Account);

        /// <summary>
        /// The time is returned as a string, so the caller has to parse it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        string CheckedOutToTime(string Account);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        string GetAccountStatus(string Account);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        bool ValidateAccount(string AccountName, string GuidAccountType);


        /// <summary>
        /// Unlike IEllaVanPrivilegedAccountManager, this contract has no discovery operations
        /// before the folder operations, so discovery is reachable only through that contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        Folder ParentFolder(string Folder);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Folder> ChildFolders(string Folder);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Folder AddChildFolder(string Name, string ParentFolder);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Folder DeleteFolder(string Folder);

  
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void DeleteAllAccounts(string Folder);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Account AddAccount(string Name, string GuidAccountType, string Folder);

 
        [OperationContract]
        [FaultContract(typeof(Exception))]
        Account AddGenericAccount(string Name, string GuidAccountType, string Folder, string password);

    
        /// <summary>
        /// total_pages is an out parameter carried in the reply message alongside the returned
        /// list. Generated proxies surface it according to their message style.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Account> QueryAccountList(string Folder, string Filter, Sort_By_Column sortby_column_id,
                                              Sort_Order sort_order, int num_items_per_page, int page_num, out int total_pages);

 
        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Account> FindAccountsInFolder(string Folder, string Wildcard, string GuidAccountType, bool search_child_folders);

        /// <summary>
        /// ImportStrings is sent as one message, so a long list is bounded by the binding's maximum
        /// received message size.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void Import(string Folder, List<string> ImportStrings, string GuidAccountType);



        [OperationContract]
        [FaultContract(typeof(Exception))]
        Folder FolderLoad(string Folder);

        /// <summary>
        /// Shares its settings parameters with AccountSave, so adding a setting here normally means
        /// extending that signature too, in this contract and in the other one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void FolderSave(string Folder, bool PasswordMaintenanceInheritanceEnabled, CheckinBehavior CheckinBehavior, bool MaximumPasswordCheckoutDurationEnabled, int MaximumPasswordCheckoutDuration, AutomaticallyChangePassword AutomaticallyChangePassword, string PasswordSettings);



        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Account> AccountList(string Folder, string Filter);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void DeletePasswordSettings(string PasswordSettings);


        [OperationContract]
        [FaultContract(typeof(Exception))]
        PasswordSettings LoadPasswordSettings(string PasswordSettings);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void SavePasswordSettings(string PasswordSettingsGuid, PasswordSettings PasswordSettings);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void VerifyEmail(string SendEmeil);

        
        [OperationContract]
        [FaultContract(typeof(Exception))]
        ManagedSystem AddManagedSystem(string Name, string Account, string description);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        ManagedSystem DeleteManagedSystem(string ManagedSystem, string Account);

       
        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<RoleType> GetRolesTypes();

        
        [OperationContract]
        [FaultContract(typeof(Exception))]
        Role ParentRole(string Role);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Role> ChildRoles(string Role);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Role AddChildRole(string Name, string Description, string ParentRole);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Role DeleteRole(string Role);

       
        [OperationContract]
        [FaultContract(typeof(Exception))]
        void DeleteAllTrustees(string ParentRole);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Role LoadRole(string Role);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        void ChangeRole(string Role, string Description);

        /// <summary>
        /// The filter comes before the parent role, while AddTrustee takes the parent role last
        /// after Name and Description.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Trustee> GetTrusteeList(string Filter, string ParentRole);


        [OperationContract]
        [FaultContract(typeof(Exception))]
        Role GetRoleByTrustee(string Trustee);


        [OperationContract]
        [FaultContract(typeof(Exception))]
        bool ValidateTrustee(string Name, string ParentRole);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        string IsPossiblyDelete(string TrusteeName);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Trustee AddTrustee(string Name, string Description, string ParentRole);

        /// <summary>
        /// The destination role comes first and the trustee second, the opposite of MoveAccount.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        Trustee MoveTrustee(string DestinationRole, string Trustee);

        [OperationContract]
        [FaultContract(typeof(Exception))]
        Trustee DeleteTrustee(string Trustee);



        [OperationContract]
        [FaultContract(typeof(Exception))]
        List<Reports> GetReports();

        /// <summary>
        /// License data comes back as one License object. ChangeLicense, however, takes plain
        /// arguments rather than that object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exception))]
        License GetLicense();


        [OperationContract]
        [FaultContract(typeof(Exception))]
        void ChangeLicense(string company, int count, string code);



    }
}
