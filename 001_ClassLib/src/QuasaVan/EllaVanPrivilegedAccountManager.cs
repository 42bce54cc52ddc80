/*
 * Exposes privileged account, folder, role, trustee, password-settings and discovery operations as
 * a per-session WCF service built on a BelveVex.PrivilegedAccountManager held in the PAM field.
 * The parameterless constructor checks the license, converts the database with VerifyDB, and then
 * creates PAM for the calling client's identity; an instance either finishes with PAM set or
 * throws. Most public methods build a BelveVex object from an identifier string over
 * PAM.AdminConnection, call Load, Save, Delete or a similar operation, and wrap the result in a
 * QuasaVan view type. They trace any exception and rethrow it as a FaultException carrying only
 * its message. The discovery methods record progress through DataBaseManager with
 * CreateProcessTask, StatusChanged and CreateDiscoverItem, and they poll
 * CheckIfDiscoveryIsCancelled; a CancelException from those checks ends the run as a cancelled
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelveVex;
using System.Security.Principal;
using System.Collections;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.ServiceModel;
using System.Diagnostics;
using System.ServiceModel.Activation;
using System.Management;
using System.Net;
using System.Resources;
using System.Reflection;
using QuasaVan.Properties;
using System.Web.Hosting;
using System.Web;

namespace QuasaVan
{
    /// <summary>
    /// ASP.NET compatibility is required because initialization reads HttpContext.Current.Session.
    /// PerSession gives each client session its own instance, so the PAM field built in the
    /// constructor is reused by every later call in that session.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class EllaVanPrivilegedAccountManager : IEllaVanPrivilegedAccountManager, ISSLBelveVex
    {
        /// <summary>
        /// GetVersion compares this value part by part with the newest version entry stored in the
        /// database. Changing it changes which database builds are accepted and which are rejected
        /// as older or newer.
        /// </summary>
        public const string DbVersion = "4.0.122";
        /// <summary>
        /// Static, so every session in the application domain shares one License object. The
        /// license property creates it on first use.
        /// </summary>
        static License _lic;
        /// <summary>
        /// Both constructors either assign this field or throw, so any instance that finishes
        /// construction has it set. Nearly every method reaches the database through
        /// PAM.AdminConnection.
        /// </summary>
        BelveVex.PrivilegedAccountManager PAM;
        string ErrorMsg = string.Empty;
        /// <summary>
        /// WCF calls this constructor for each new session. Each step is timed with
        /// StartOperationTime and EndOperationTime and written to the trace. The database is
        /// converted before PAM is created, so PAM never opens against a database that has not been
        /// converted.
        /// </summary>
        public EllaVanPrivilegedAccountManager()
        {

            // Everything below runs under the application's own identity. PAM is still created for
            // the client's name, because initialization reads it from OperationContext rather than
            // from the thread identity.
            using (HostingEnvironment.Impersonate())
            {
                DateTime start = StartOperationTime();
                Trace.TraceInformation(Constants.EllaVanHasBegunSetUpNewSession);
                // Both flags start false, so any failure while reading them sends the constructor
                // into the license-failure branch.
                bool isLicenceOK = false;
                bool isFreeware = false;
                try
                {
                    DateTime mySt = StartOperationTime();
                    isLicenceOK = license.licenseHelper.GetLicense();
                    EndOperationTime(Constants.VerifyLicenseOperationTimeout, mySt);
                    
                    mySt = StartOperationTime();
                    isFreeware = license.isFreeware;
                    EndOperationTime(Constants.CheckFreewareOperationTimeout, mySt);
                }
                catch (Exception e)
                {
                    // The exception is only traced. If GetLicense threw, both flags stay false and
                    // construction fails below. If only isFreeware threw, a valid license still
                    // lets construction continue.
                    Trace.TraceInformation(Constants.ExceptionProblemLicenseVerification + e);
                }
                // Either a valid license or freeware mode is enough. Freeware mode gets its own
                // account limit in GetVersion.
                if (isLicenceOK || isFreeware)
                {
                    Trace.TraceInformation(Constants.STR_LICENSE_OK);
                    Trace.TraceInformation(Constants.VerifyDbVersionFromXml);
                    DateTime mySt = StartOperationTime();
                    // VerifyDB throws a FaultException on failure, which aborts construction
                    // before initialization runs.
                    VerifyDB();
                    EndOperationTime(Constants.VerifyDbVersionFromXmlOperationTimeout, mySt);
                    Trace.TraceInformation(Constants.STR_VERIFY_DB_OK);
                    Trace.TraceInformation(Constants.InitializeVariablesForPrivilegedAccountManagement);
                    mySt = StartOperationTime();
                    initialization();
                    EndOperationTime(Constants.InitializeVariablesForPrivilegedAccountManagementOperationTimeout, mySt);
                    Trace.TraceInformation(Constants.STR_INITPAM_OK);
                }
                else
                {
                    Trace.TraceInformation(Constants.FailureToVerifyLicenseLicenseIsInvalid);
                    // Throwing from the constructor prevents the session instance from being
                    // created, so the client's call fails.
                    throw new Exception(Resources.STR_LICENSE_EXCEPTION);
                }
                // Reached only on success, because both failure paths throw first. The logged time
                // covers license checks, database conversion and PAM creation.
                EndOperationTime(Constants.CreationOfInstance, start);
            }
        }
        /// <summary>
        /// Creates an instance for a named user without impersonation, database conversion or the
        /// freeware fallback. Only GetLicense decides. PAM is created with false as its second
        /// argument, where the parameterless path passes the session's IsNewSession flag.
        /// </summary>
        public EllaVanPrivilegedAccountManager(string UserName)
        {
            Trace.TraceInformation(Constants.BeginCreationOfNewInstanceOfPaddedPrivilegedAccountManager, UserName);
            if (license.licenseHelper.GetLicense())
            {
                Trace.TraceInformation(Constants.STR_LICENSE_OK, UserName);
                PAM = new BelveVex.PrivilegedAccountManager(UserName, false);
                Trace.TraceInformation(Constants.CreationOfInstanceOfPaddedPrivilegedAccountManagerForUserSecceded, UserName);
            }
            else
            {
                Trace.TraceInformation(Constants.ErrorCreationOfInstanceOfPaddedPrivilegedAccountManagerForUserLicenseFailed, UserName);
                throw new Exception(Resources.STR_LICENSE_EXCEPTION);
            }
            
        }
        
        /// <summary>
        /// Paired with EndOperationTime. The returned local time is passed back later as startTime.
        /// </summary>
        private DateTime StartOperationTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Logs the elapsed seconds as a fraction. For example, a start of 10:00:00.0 and an end of
        /// 10:00:02.5 logs 2.5 for the named operation.
        /// </summary>
        private void EndOperationTime(string operationName, DateTime startTime)
        {
            Trace.TraceInformation(Constants.TotalTimeSecSinceStartTime, operationName, (DateTime.Now-startTime).TotalSeconds);
        }


        
        /// <summary>
        /// Delegates straight to DataBaseManager.ClearProcessTask with no try/catch, so any
        /// exception reaches WCF unwrapped.
        /// </summary>
        public void Emty()
        {
            DataBaseManager.ClearProcessTask();
        }

        public void AddCurUsr()
        {
            try
            {
                Trace.TraceInformation(Constants.AddCurrentUserToAccountAdministratorsRole);
                // GetRootRoles loads every root role before wrapping it. Its FaultException on
                // failure is caught below, traced again and rethrown.
                List<Role> rootRoles = GetRootRoles();               
                for (int i=0;i<rootRoles.Count;i++)                                  
                {                  
                    if (rootRoles[i].Name == Constants.AccountAdministrators)                                  
                    {                                   
                        // The description is empty. AddTrustee throws a FaultException of its own,
                        // which this method's catch rewraps with the same message.
                        AddTrustee(string.Format(Environment.UserDomainName+@"\"+Environment.UserName), 
                                   "", 
                                   rootRoles[i].Guid);
                    }                   
                }                   
                }                    
            catch (Exception e)
            {
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        public string GetVersion()
        {
            try
            {
                string dbVersion = DbVersion;
                List<string> vList = DataBaseManager.GetPAMVersion();
                if (vList.Count == 0)
                    return Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
                // The last entry in the list is taken as the current database build.
                string curBuild = vList[vList.Count - 1];
                string[] curB = curBuild.Split('.');
                string[] dbB = dbVersion.Split('.');
                // Compares only as many parts as the shorter string has. With DbVersion 4.0.122: a
                // database at 4.0.121 matches 4 and 0, then 121 < 122 gives
                // STR_ERROR_CURVERSION_BIG. A database at 4.1.0 fails at 1 > 0 with
                // STR_ERROR_DBVERSION_BIG. A database at "4.0" passes. A non-numeric part makes
                // int.Parse throw, and the catch below turns that into a fault.
                for (int i = 0; i < curB.Length && i < dbB.Length; i++)
                {
                    if (int.Parse(curB[i]) > int.Parse(dbB[i]))
                    {
                        throw new FaultException(Resources.STR_ERROR_DBVERSION_BIG);
                    }
                    if (int.Parse(curB[i]) < int.Parse(dbB[i]))
                    {
                        throw new FaultException(Resources.STR_ERROR_CURVERSION_BIG);
                    } 
                }
                // In freeware mode, 51 or more accounts are refused and exactly 50 passes. The
                // license check runs after the version comparison, so a version mismatch is
                // reported first.
                if (license.isFreeware && DataBaseManager.GetAccountCount()>50)
                {
                    throw new FaultException(Resources.STR_ERROR_DBFREEWARE_LIMIT);
                }
                return Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            }
            catch (Exception e)
            {
                // Also catches the FaultExceptions thrown above, so the client receives the same
                // message in a new FaultException.
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        
        #region DISCOVERY
        /// <summary>
        /// Has no try/catch, so database errors reach WCF unwrapped.
        /// </summary>
        public List<DISCOVER_TYPE> GetReportOUDiscover()
        {
            return DataBaseManager.GetDISCOVER_TYPEItems();
        }

        /// <summary>
        /// Returns the discovery status that the discovery methods keep updating through
        /// DataBaseManager.StatusChanged. Clients poll this method while a discovery runs.
        /// </summary>
        public DISCOVER_TYPE GetStatusDiscover()
        {
            try
            {
                return DataBaseManager.CheckDiscoveryStatus();
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(Constants.ErrorGetDiscoveryStatus);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, ex.Message, ex.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(ex.Message);
            }
        }
        #endregion

        #region Trace
        /// <summary>
        /// Points tracing at a folder under the common application data directory. Trim is applied
        /// to the whole combined path.
        /// </summary>
        public void InitTrace()
        {
            EllaVanLib.TraceHelper.InitTracing((Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Netwrix Solutions\Privileged Account Manager\Logging").Trim());
        }
        #endregion

        /// <summary>
        /// Reads the ASP.NET session, which exists only because of the compatibility attribute on
        /// the class. A missing context or session throws NullReferenceException, which becomes a
        /// FaultException here. PAM is created for the client's identity and told whether this
        /// session is new.
        /// </summary>
        void initialization()
        {
            try
            {
                Trace.TraceInformation(Constants.InitializeVariablesForPrivilegedAccountManagement);
                bool isNewSession = HttpContext.Current.Session.IsNewSession;
                this.PAM = new BelveVex.PrivilegedAccountManager(OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name, isNewSession);
                Trace.TraceInformation(Constants.InitializeVariablesForPrivilegedAccountManagementSuccessfuly);
                
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ExceptionErrorInitializingVariablesForPrivilegedAccountManagement + e.Message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Runs DataBaseManager.ConvertDB. A DbOldVersionException passes its own message to the
        /// client. Any other failure is reported through the STR_ERROR_CONNECT_DB format, with the
        /// original message inserted.
        /// </summary>
        void VerifyDB()
        {
            try
            {
                Trace.TraceInformation(Constants.VerifyingDatabaseVersion);
                DataBaseManager.ConvertDB();
                Trace.TraceInformation(Constants.DatabaseVersionIsVerified);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.NewDatabaseCreationFailed);
                if (e is DbOldVersionException)
                {
                    Trace.TraceInformation(Constants.ErrorSavedInDatabase + e.Message);
                    throw new FaultException(e.Message);
                }
                else
                {
                    Trace.TraceInformation(Constants.ErrorConnectingToDatabaseMessage + e.Message);
                    throw new FaultException(string.Format(Resources.STR_ERROR_CONNECT_DB, e.Message));
                }
            }
        }
        /// <summary>
        /// Returns the authenticated caller's name from the WCF security context, which may differ
        /// from the thread identity while impersonating.
        /// </summary>
        public string GetLoginName()
        {
            return OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name;
        }
        /// <summary>
        /// Copies PAM.RootFolders into a new list of view objects, in the same order, calling Load
        /// on each folder before wrapping it. The cast requires RootFolders to be a List at run
        /// time; otherwise an InvalidCastException becomes a fault.
        /// </summary>
        public List<Folder> GetRootFolders()
        {
            try
            {
                Trace.TraceInformation(Constants.BeginGetListOfRootFolders);
                List<BelveVex.Folder> viewModelRootFolder = (List<BelveVex.Folder>)this.PAM.RootFolders;
                List<Folder> viewRootFolder = new List<Folder>(); 
                for (int i = 0; i < viewModelRootFolder.Count; i++)
                {
                    viewModelRootFolder[i].Load();
                    viewRootFolder.Add(new Folder(viewModelRootFolder[i]));
                }
                return viewRootFolder;
            }       
            catch (Exception e)
            {
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The cast returns the same list object that PAM holds, so the returned list is not a
        /// copy.
        /// </summary>
        public List<BelveVex.ACCOUNT_TYPE> GetAccountTypes()
        {
            try
            {
                return (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedToGetListOfAccountTypes);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Uses the same load-then-wrap steps as GetRootFolders, over PAM.Roles.RootRoles.
        /// AddCurUsr relies on this method to find roles by Name.
        /// </summary>
        public List<Role> GetRootRoles()
        {
            try
            {
                List<BelveVex.Role> viewModelRootRoles = (List < BelveVex.Role >)this.PAM.Roles.RootRoles;
                List<Role> viewRootRoles = new List<Role>();
                for (int i = 0; i < viewModelRootRoles.Count; i++)
                {
                    viewModelRootRoles[i].Load();                  
                    viewRootRoles.Add(new Role(viewModelRootRoles[i]));
                }
                return viewRootRoles;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedToGetListOfRootRoles);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Assigns the port, sender address and server on the session's
        /// Administration.SMTPSettings, then returns that same Administration object, so the caller
        /// sees the values just set.
        /// </summary>
        public BelveVex.Administration SetSMPTsetting(string SMPTserver, string Sadress, int port)
        {
            try
            {
                this.PAM.Administration.SMTPSettings.Port = port;
                this.PAM.Administration.SMTPSettings.SenderAddress = Sadress;
                this.PAM.Administration.SMTPSettings.Server = SMPTserver;
                return this.PAM.Administration;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedSetSMTPsettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        public BelveVex.Administration GetAdministration()
        {
            try
            {
                return this.PAM.Administration;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedSetAdministration);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Has no try/catch, unlike most methods here, so any failure in PAM.AddRootFolder reaches
        /// WCF as it is. The new folder comes back through the out parameter and is wrapped without
        /// a separate Load.
        /// </summary>
        public Folder AddRootFolder(string Name)
        {
            Trace.TraceError(Constants.CreatingNewInstanceFolder);
            BelveVex.Folder vmFolder;
            this.PAM.AddRootFolder(Name, out vmFolder);
            return new Folder(vmFolder);
        }
        /// <summary>
        /// Each account is loaded and wrapped with the session's account-type list. Accounts whose
        /// wrapper has an empty AccountNameType are dropped, so the result can be shorter than what
        /// PAM.FindAccounts returned.
        /// </summary>
        public List<Account> FindAccounts(string WildcardAccountName, string GuidAccountType)
        {
            try
            {
                List<BelveVex.Account> viewModelAccount = (List < BelveVex.Account >) this.PAM.FindAccounts(WildcardAccountName, GuidAccountType);
                List<Account> viewAccount = new List<Account>();
                for (int i = 0; i < viewModelAccount.Count; i++)
                {
                    viewModelAccount[i].Load();
                    Account account = new Account(viewModelAccount[i], (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                    if (!string.IsNullOrEmpty(account.AccountNameType))
                    {
                        viewAccount.Add(account);
                    }
                }
                return viewAccount;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetAccountList);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads each rule in place and returns the BelveVex objects themselves rather than view
        /// wrappers.
        /// </summary>
        public List<BelveVex.PasswordSettings> GetAllPasswordSettings()
        {
            try
            {
                List < BelveVex.PasswordSettings >  viewModelAllPasswordSettings = (List <BelveVex.PasswordSettings>)this.PAM.Administration.PasswordRules.Rules;
                for (int i = 0; i < viewModelAllPasswordSettings.Count; i++)
                {
                    viewModelAllPasswordSettings[i].Load();
                }
                return viewModelAllPasswordSettings;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetAllPasswordSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Runs a ScriptRunner with an empty argument. There is no try/catch, so failures reach WCF
        /// unwrapped.
        /// </summary>
        public void RunProvidersTool()
        {
            ScriptRunner myscript = new ScriptRunner();
            myscript.Run(string.Empty);
        }


        /// <summary>
        /// Passes through PAM's domain name list with no error wrapping.
        /// </summary>
        public List<string> GetListDomainname()
        {
            return PAM.GetDomaiNames();
        }

        /// <summary>
        /// Loads the account by its identifier, then loads the account's parent folder, and returns
        /// the wrapped parent.
        /// </summary>
        public Folder GetFolderByAccount(string Account)
        {
            try
            {
                BelveVex.Account vmAccaunt = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccaunt.Load();
                vmAccaunt.ParentFolder.Load();
                Folder view = new Folder(vmAccaunt.ParentFolder);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The account is loaded before it is moved. The destination folder is built from its
        /// identifier without a Load. The returned view reflects the account object after Move.
        /// </summary>
        public Account MoveAccount(string Account, string DestinationFolder)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccount.Load();
                vmAccount.Move(new BelveVex.Folder(DestinationFolder, this.PAM.AdminConnection));
                QuasaVan.Account view = new QuasaVan.Account(vmAccount, (List <BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Deletes every managed system of the account first and then the account itself. If a
        /// system deletion throws, the systems already deleted stay deleted and the account
        /// remains. The returned view is built from the in-memory object after deletion.
        /// </summary>
        public Account DeleteAccount(string Account)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccount.ManagedSystems.Load();
                List<BelveVex.ManagedSystem> managedSystems = (List < BelveVex.ManagedSystem >)vmAccount.ManagedSystems.Systems;
                for (int i = 0; i < managedSystems.Count; i++)                
                {
                    managedSystems[i].Delete();
                }          
                vmAccount.Delete();
                return new QuasaVan.Account(vmAccount, (List<BelveVex.ACCOUNT_TYPE>)this.PAM.AccountTypes);                    
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetAccess);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Runs under the application identity. An IndexOutOfRangeException becomes a typed
        /// FaultException&lt;IndexOutOfRangeException&gt; carrying the exception as its detail, so
        /// clients can catch that case apart from the general FaultException. Both branches trace
        /// the same constant.
        /// </summary>
        public void CheckOutNow(string Account, string Reason, TimeSpan Duration)
        {
            try
            {
                using (HostingEnvironment.Impersonate())
                {
                    BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                    vmAccount.CheckOutNow(Reason, Duration, (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                }
            }
            catch (IndexOutOfRangeException e)
            {
                Trace.TraceInformation(Constants.ErrorCheckoutPasswordValueOutOfRange);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException<IndexOutOfRangeException>(e, e.Message);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorCheckoutPasswordValueOutOfRange);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Builds the account from its identifier without Load and checks it in, passing the
        /// session's account-type list.
        /// </summary>
        public void CheckIn(string Account)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccount.CheckIn((List<BelveVex.ACCOUNT_TYPE>)this.PAM.AccountTypes);

            }            
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorCheckin);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Converts the secure string returned by GetCurrentPassword(false) into a plain string for
        /// the client.
        /// </summary>
        public string GetCurrentPassword(string Account)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                return BelveVex.Converter.SecurityStringToString(vmAccount.GetCurrentPassword(false));

            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetPassword);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Returns the account's own answer. Any failure is traced under the same constant as
        /// GetCurrentPassword.
        /// </summary>
        public bool IsPasswordSet(string Account)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                return vmAccount.IsPasswordSet();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetPassword);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Returns whatever string the account reports for its checked-out holder. The account is
        /// not loaded first.
        /// </summary>
        public string CheckedOutTo(string Account)
        {
            try
            {
                
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                return vmAccount.CheckedOutTo();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetIsAccountCheckedOut);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Same steps as CheckedOutTo, but returns the account's check-out time as a string.
        /// </summary>
        public string CheckedOutToTime(string Account)
        {
            try
            {

                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                return vmAccount.CheckedOutToTime();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorGetIsAccountCheckedOut);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the account, wraps it, and then loads the wrapper's ManagedSystems, so the
        /// returned view carries the systems list as well.
        /// </summary>
        public Account AccountLoad(string Account)
        {
            try
            {
                BelveVex.Account vmAccvount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccvount.Load();
                QuasaVan.Account view = new QuasaVan.Account(vmAccvount, (List <BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                view.ManagedSystems.Load();
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedLoadAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the account before SaveGenericPassword. The failure trace reuses the
        /// FailedLoadAccount constant.
        /// </summary>
        public void ResetGenericPassword(string Account, string Password)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccount.Load();
                vmAccount.SaveGenericPassword(Password);

            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedLoadAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The account is loaded first, so its state comes from storage before the given fields are
        /// overwritten. The password settings are looked up by identifier and loaded before being
        /// attached. Save runs last, after every assignment.
        /// </summary>
        public void AccountSave(string Account, string ManagerEMail, string Description,
            bool PasswordMaintenanceInheritanceEnable, BelveVex.CheckinBehavior CheckinBehavior,
            bool MaximumPasswordCheckoutDurationEnabled, int MaximumPasswordCheckoutDuration, BelveVex.AutomaticallyChangePassword AutomaticallyChangePassword,
            string PasswordSettings)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccount.Load();
                vmAccount.ManagerEMail = ManagerEMail;
                vmAccount.Description = Description;
                vmAccount.PasswordMaintenanceInheritanceEnabled = PasswordMaintenanceInheritanceEnable;
                vmAccount.CheckinBehavior = CheckinBehavior;
                vmAccount.MaximumPasswordCheckoutDurationEnabled = MaximumPasswordCheckoutDurationEnabled;
                vmAccount.MaximumPasswordCheckoutDuration = MaximumPasswordCheckoutDuration;
                // A non-null policy has its Guid set to the account identifier before it is
                // assigned. Null clears the account's automatic password change.
                if (AutomaticallyChangePassword != null)
                {
                    AutomaticallyChangePassword.Guid = Account;
                    vmAccount.AutomaticallyChangePassword = AutomaticallyChangePassword;
                }
                else
                {
                    vmAccount.AutomaticallyChangePassword = null;
                }
                BelveVex.PasswordSettings vmPasswordSettings = new BelveVex.PasswordSettings(PasswordSettings, this.PAM.AdminConnection);
                vmPasswordSettings.Load();
                vmAccount.PasswordSettings = vmPasswordSettings;
                vmAccount.Save();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedSaveSettingAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Returns the account's status string. The account is not loaded first.
        /// </summary>
        public string GetAccountStatus(string Account)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                return vmAccount.Status();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetAccess);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Uses an account object with no identifier purely to run Validate against the given name,
        /// type GUID and the session's account types.
        /// </summary>
        public bool ValidateAccount(string AccountName, string GuidAccountType)
        {
            
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(this.PAM.AdminConnection);
                return vmAccount.Validate(AccountName, GuidAccountType, (List <BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedValidateAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the folder, replaces the local variable with its ParentFolder, and loads that. A
        /// folder with no parent throws NullReferenceException, which becomes a fault.
        /// </summary>
        public Folder ParentFolder(string Folder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);                
                vmFolder.Load();
                vmFolder = vmFolder.ParentFolder;                
                vmFolder.Load();
                QuasaVan.Folder view = new QuasaVan.Folder(vmFolder);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetAccess);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The parent is used without Load. The new child comes back through the out parameter and
        /// is loaded before wrapping.
        /// </summary>
        public Folder AddChildFolder(string Name, string ParentFolder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(ParentFolder, this.PAM.AdminConnection);
                BelveVex.Folder vmFolderChaild;
                vmFolder.AddChildFolder(Name, out vmFolderChaild);
                vmFolderChaild.Load();
                Folder view = new Folder(vmFolderChaild);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedAddChildFolder);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the parent so that ChildFolders is available, then loads and wraps each child in
        /// order.
        /// </summary>
        public List<Folder> ChildFolders(string Folder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Load();
                List<BelveVex.Folder> childFolders =(List <BelveVex.Folder>) vmFolder.ChildFolders;
                List<QuasaVan.Folder> view = new List<QuasaVan.Folder>();
                for(int i=0;i< childFolders.Count; i++)
                {
                    childFolders[i].Load();
                    view.Add(new QuasaVan.Folder(childFolders[i]));
                }
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetChildFolders);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The returned view is built from the deleted folder object, which was never loaded.
        /// </summary>
        public Folder DeleteFolder(string Folder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Delete();
                QuasaVan.Folder view = new QuasaVan.Folder(vmFolder);
                return view;
                
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorDeleteFolder);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Removes every account under the folder. Failures are traced under the same constant as
        /// DeleteFolder.
        /// </summary>
        public void DeleteAllAccounts(string Folder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.DeleteAllAccounts();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorDeleteFolder);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Hands the raw import strings and the account type GUID to the folder. Parsing and
        /// per-line handling happen inside Folder.Import.
        /// </summary>
        public void Import(string Folder, List<string> ImportStrings, string GuidAccountType)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Import(ImportStrings, GuidAccountType);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorImportAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the folder by identifier and wraps it.
        /// </summary>
        public Folder FolderLoad(string Folder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Load();
                QuasaVan.Folder view = new QuasaVan.Folder(vmFolder);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedLoadFolderSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the folder, overwrites its password-maintenance, check-in, checkout-duration,
        /// automatic-change and password-settings fields, and saves it.
        /// </summary>
        public void FolderSave(string Folder, bool PasswordMaintenanceInheritanceEnabled, BelveVex.CheckinBehavior CheckinBehavior,
            bool MaximumPasswordCheckoutDurationEnabled, int MaximumPasswordCheckoutDuration, BelveVex.AutomaticallyChangePassword AutomaticallyChangePassword,
            string PasswordSettings)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Load();
                vmFolder.PasswordMaintenanceInheritanceEnabled = PasswordMaintenanceInheritanceEnabled;
                vmFolder.CheckinBehavior = CheckinBehavior;
                vmFolder.MaximumPasswordCheckoutDurationEnabled = MaximumPasswordCheckoutDurationEnabled;
                vmFolder.MaximumPasswordCheckoutDuration = MaximumPasswordCheckoutDuration;
                // Null clears the folder's automatic password change. Otherwise the object is
                // assigned and its Guid is set to the folder identifier.
                if (AutomaticallyChangePassword != null)
                {
                    vmFolder.AutomaticallyChangePassword = AutomaticallyChangePassword;
                    AutomaticallyChangePassword.Guid = Folder;
                }
                else
                {
                    vmFolder.AutomaticallyChangePassword = null;
                }
                BelveVex.PasswordSettings vmPasswordSettings = new BelveVex.PasswordSettings(PasswordSettings, this.PAM.AdminConnection);
                vmPasswordSettings.Load();
                vmFolder.PasswordSettings = vmPasswordSettings;
                vmFolder.Save();
                // Called after Save, so the folder's stored settings are written before
                // UpdateAccSetting runs.
                vmFolder.UpdateAccSetting();

            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedSaveFolderSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The account comes back through the out parameter. A null result returns null to the
        /// client instead of a fault.
        /// </summary>
        public Account AddGenericAccount(string Name, string GuidAccountType, string Folder, string password)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                BelveVex.Account vmAccount;
                vmFolder.AddGenericAccount(Name, GuidAccountType, out vmAccount, password);
                if (vmAccount!=null)
                {
                    vmAccount.Load();
                    Account view = new Account(vmAccount, (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                    return view;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedCreateGenericAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// A null account from AddAccount returns null. Otherwise the account and its
        /// ManagedSystems are loaded before wrapping.
        /// </summary>
        public Account AddAccount(string Name, string GuidAccountType, string Folder)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                BelveVex.Account vmAccount = vmFolder.AddAccount(Name, GuidAccountType, (List <BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                if (vmAccount !=null)
                {
                    vmAccount.Load();
                    vmAccount.ManagedSystems.Load();
                    Account view = new Account(vmAccount, (List < BelveVex.ACCOUNT_TYPE >) this.PAM.AccountTypes);
                    return view;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedAddAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The folder pages and sorts the accounts and sets total_pages. Accounts with an empty
        /// AccountNameType are dropped after paging, so a page can hold fewer than
        /// num_items_per_page items while total_pages stays unchanged.
        /// </summary>
        public List<Account> QueryAccountList(string Folder, string Filter, Sort_By_Column sortby_column_id, Sort_Order sort_order, int num_items_per_page, int page_num, out int total_pages)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Load();
                List<BelveVex.Account> vmAccountsList =(List < BelveVex.Account >) vmFolder.QueryAccountList(Filter, sortby_column_id, sort_order, num_items_per_page, page_num, out total_pages);
                List<Account> view = new List<Account>();
                for (int i=0;i< vmAccountsList.Count;i++)
                {
                    vmAccountsList[i].Load();
                    Account account = new Account(vmAccountsList[i], (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                    if(!string.IsNullOrEmpty(account.AccountNameType))
                    view.Add(account);
                }
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetAccountList);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// search_child_folders is passed through to decide whether subfolders are searched.
        /// Accounts with an empty AccountNameType are dropped, as in FindAccounts.
        /// </summary>
        public List<Account> FindAccountsInFolder(string Folder, string Wildcard, string GuidAccountType, bool search_child_folders)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Load();
                List<BelveVex.Account> vmAccountsList =(List < BelveVex.Account >) vmFolder.FindAccounts(Wildcard, GuidAccountType, search_child_folders);
                List<Account> view = new List<Account>();
                for (int i = 0; i < vmAccountsList.Count; i++)
                {
                    vmAccountsList[i].Load();
                    Account account = new Account(vmAccountsList[i], (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                    if (!string.IsNullOrEmpty(account.AccountNameType))
                        view.Add(account);
                }
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetListOfAccountsInFolderFindAllAccounts);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Searches only this folder, with no type filter. ManagedSystems is loaded only for the
        /// accounts that are kept.
        /// </summary>
        public List<Account> AccountList(string Folder, string Filter)
        {
            try
            {
                BelveVex.Folder vmFolder = new BelveVex.Folder(Folder, this.PAM.AdminConnection);
                vmFolder.Load();
                List<BelveVex.Account> vmAccountsList = (List<BelveVex.Account>)vmFolder.FindAccounts(Filter, null, false);
                List<Account> view = new List<Account>();
                for (int i = 0; i < vmAccountsList.Count; i++)
                {
                    vmAccountsList[i].Load();
                    Account account = new Account(vmAccountsList[i], (List < BelveVex.ACCOUNT_TYPE >)this.PAM.AccountTypes);
                    if (!string.IsNullOrEmpty(account.AccountNameType))
                    {
                        view.Add(account);
                        account.ManagedSystems.Load();
                    }
                }
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetAccessList);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Deletes the password settings identified by the string without loading them first.
        /// </summary>
        public void DeletePasswordSettings(string PasswordSettings)
        {
            try
            {
                BelveVex.PasswordSettings vmPasswordSettings = new BelveVex.PasswordSettings(PasswordSettings, this.PAM.AdminConnection);
                vmPasswordSettings.Delete();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedDeletePasswordSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Returns the loaded BelveVex object itself rather than a view wrapper.
        /// </summary>
        public BelveVex.PasswordSettings LoadPasswordSettings(string PasswordSettings)
        {
            try
            {
                BelveVex.PasswordSettings vmPasswordSettings = new BelveVex.PasswordSettings(PasswordSettings, this.PAM.AdminConnection);
                vmPasswordSettings.Load();
                
                return vmPasswordSettings;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedLoadPasswordSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Copies ten fields from the client's object onto a settings object built from
        /// PasswordSettingsGuid without Load, then saves it. Fields not listed here are not taken
        /// from the client's object.
        /// </summary>
        public void SavePasswordSettings(string PasswordSettingsGuid, BelveVex.PasswordSettings PasswordSettings)
        {
            try
            {
                BelveVex.PasswordSettings vmPasswordSettings = new BelveVex.PasswordSettings(PasswordSettingsGuid, this.PAM.AdminConnection);
                vmPasswordSettings.DefaulPasswordChangeTime = PasswordSettings.DefaulPasswordChangeTime;
                vmPasswordSettings.FirstSymbols = PasswordSettings.FirstSymbols;
                vmPasswordSettings.LastSymbols = PasswordSettings.LastSymbols;
                vmPasswordSettings.Length = PasswordSettings.Length;
                vmPasswordSettings.MiddleSymbols = PasswordSettings.MiddleSymbols;
                vmPasswordSettings.MinimumLowerCaseCount = PasswordSettings.MinimumLowerCaseCount;
                vmPasswordSettings.MinimumNumbersCount = PasswordSettings.MinimumNumbersCount;
                vmPasswordSettings.MinimumSymbolsCount = PasswordSettings.MinimumSymbolsCount;
                vmPasswordSettings.MinimumUpperCaseCount = PasswordSettings.MinimumUpperCaseCount;
                vmPasswordSettings.Name = PasswordSettings.Name;
                vmPasswordSettings.Save();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedSavePasswordSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Delegates to the session's SMTP settings to verify the given address.
        /// </summary>
        public void VerifyEmail(string SendEmeil)
        {
            try
            {
                this.PAM.Administration.SMTPSettings.VerifyEMail(SendEmeil);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorVerificationE_MailSmtpServer);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Adds the system to the account without loading the account and returns the ManagedSystem
        /// that Add produced.
        /// </summary>
        public BelveVex.ManagedSystem AddManagedSystem(string Name, string Account, string description)
        {
            try
            {
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                return vmAccount.ManagedSystems.Add(Name, description);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedToAddSystemToAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Compares GUIDs after lowercasing both sides and deletes every match. It returns the last
        /// match, or null if none matched. A null ManagedSystem argument throws
        /// NullReferenceException, which becomes a fault.
        /// </summary>
        public BelveVex.ManagedSystem DeleteManagedSystem(string ManagedSystem, string Account)
        {
            try
            {
                BelveVex.ManagedSystem vmManagedSystem=null;
                BelveVex.Account vmAccount = new BelveVex.Account(Account, this.PAM.AdminConnection);
                vmAccount.Load();
                vmAccount.ManagedSystems.Load();
                List< BelveVex.ManagedSystem> managedSystems = (List < BelveVex.ManagedSystem >)vmAccount.ManagedSystems.Systems;
                for (int i = 0; i < managedSystems.Count; i++)
                {
                    if (managedSystems[i].Guid.ToLower()==ManagedSystem.ToLower())
                    {
                        vmManagedSystem = managedSystems[i];
                        managedSystems[i].Delete();                        
                    }
                }
               
                return vmManagedSystem;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedToDeleteSystemToAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        #region Role
        /// <summary>
        /// Reads every role type straight from the data source, with no error wrapping.
        /// </summary>
        public List<BelveVex.RoleType> GetRolesTypes()
        {
            return PAM.AdminConnection.DataSource.GetAllRoleTypes();
        }
        /// <summary>
        /// Follows the same steps as the ParentFolder method, for roles: load, step to ParentRole,
        /// load, then wrap. A root role with no parent ends in a fault.
        /// </summary>
        public Role ParentRole(string Role)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(Role, this.PAM.AdminConnection);
                vmRole.Load();
                vmRole = vmRole.ParentRole;
                vmRole.Load();
                QuasaVan.Role view = new QuasaVan.Role(vmRole);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetParentRole);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the role so that ChildRoles is available, then loads and wraps each child in
        /// order.
        /// </summary>
        public List<Role> ChildRoles(string Role)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(Role, this.PAM.AdminConnection);
                vmRole.Load();
                List<BelveVex.Role> childRoles = (List < BelveVex.Role >)vmRole.ChildRoles;
                List<QuasaVan.Role> view = new List<QuasaVan.Role>();
                for (int i = 0; i < childRoles.Count; i++)
                {
                    childRoles[i].Load();
                    view.Add(new QuasaVan.Role(childRoles[i]));
                }
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetChildRole);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The parent role is not loaded. The child comes back through the out parameter and is
        /// loaded before wrapping.
        /// </summary>
        public Role AddChildRole(string Name, string Description, string ParentRole)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(ParentRole, this.PAM.AdminConnection);
                BelveVex.Role vmRoleChaild;
                vmRole.AddChildRole (Name, Description, out vmRoleChaild);
                vmRoleChaild.Load();
                Role view = new Role(vmRoleChaild);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedAddChildRole);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The returned view wraps the deleted role object. Failures are traced under the
        /// ErrorDeleteFolder constant.
        /// </summary>
        public Role DeleteRole(string Role)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(Role, this.PAM.AdminConnection);
                vmRole.Delete();
                QuasaVan.Role view = new QuasaVan.Role(vmRole);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorDeleteFolder);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Clears every trustee from the role without loading it first.
        /// </summary>
        public void DeleteAllTrustees(string ParentRole)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(ParentRole, this.PAM.AdminConnection);
                vmRole.DeleteAllTrustees();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.ErrorDeleteFolder);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Loads the role by identifier and wraps it.
        /// </summary>
        public Role LoadRole(string Role)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(Role, this.PAM.AdminConnection);
                vmRole.Load();               
                QuasaVan.Role view = new QuasaVan.Role(vmRole);
                return view;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedLoadFolderSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Only Description is changed. The role is loaded first so that its other fields come from
        /// storage when Save runs.
        /// </summary>
        public void ChangeRole(string Role, string Description)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(Role, this.PAM.AdminConnection);
                vmRole.Load();
                vmRole.Description = Description;
                vmRole.Save();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedSaveFolderSettings);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// The role is loaded before GetTrusteeList applies the filter. The BelveVex trustees are
        /// returned without wrapping.
        /// </summary>
        public List<BelveVex.Trustee> GetTrusteeList(string Filter, string ParentRole)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(ParentRole, this.PAM.AdminConnection);
                vmRole.Load();
                List<BelveVex.Trustee> trustees = (List<BelveVex.Trustee>)vmRole.GetTrusteeList(Filter);
                return trustees;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.StartOfListNotIsolatedRoles);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// InitTrustee runs before the search, which spans every role because null is passed as the
        /// role. Only the first match counts: its role is loaded and wrapped. No match returns
        /// null.
        /// </summary>
        public Role GetRoleByTrustee(string Trustee)
        {
            try
            {
                this.PAM.AdminConnection.InitTrustee (null, Trustee);
                List < BelveVex.Trustee > trustees = (List <BelveVex.Trustee>) DataBaseManager.FindTrustees(Trustee,
                                                                                                          (BelveVex.Role)null,
                                                                                                          this.PAM.AdminConnection);
                if (trustees.Count > 0)
                {
                    trustees[0].Role.Load();
                    Role view = new Role(trustees[0].Role);
                    return view;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.StartOfListOfIsolatedRoles);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Asks the role whether the trustee name is valid for it, without loading the role.
        /// </summary>
        public bool ValidateTrustee(string Name, string ParentRole)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(ParentRole, this.PAM.AdminConnection);
                return vmRole.Validate(Name);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedValidateTrustee);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Returns the trustee that AddTrustee produced through its out parameter. AddCurUsr calls
        /// this with an empty description.
        /// </summary>
        public BelveVex.Trustee AddTrustee(string Name, string Description, string ParentRole)
        {
            try
            {
                BelveVex.Role vmRole = new BelveVex.Role(ParentRole, this.PAM.AdminConnection);
                BelveVex. Trustee vmTrustee;
                vmRole.AddTrustee(Name, Description, out vmTrustee);
                return vmTrustee;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedAddTrustee);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// No error wrapping. The discovery methods below treat a CancelException, raised from
        /// their CheckIfDiscoveryIsCancelled calls, as a cancelled run.
        /// </summary>
        public void CancelDiscovery()
        {
            DataBaseManager.CancelDiscovery();
        }
        /// <summary>
        /// Adds domain accounts read from an OU, using a filter, to the folder as the domain-user
        /// type, recording one discover item per account. It then matches the accounts it created
        /// against systems in the IP range. A single account's failure is recorded and the loop
        /// continues. Cancellation is recorded and the method returns normally; any other failure
        /// is recorded and then thrown to the client as a fault.
        /// </summary>
        public void DiscoveryDomainOU(string FolderGUID,
                                                 string OUname,
                                                 string filter,
                                                 string IPRange)
        {
            try
            {
                DataBaseManager.CreateProcessTask();
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.None,
                                         Resources.STR_DISCOVERY_STARTED);
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.None,
                                         Resources.STR_DISCOVERY_STARTED);
                DataBaseManager.CheckIfDiscoveryIsCancelled();
                // An empty string comes back if no account type has this display name. The empty
                // value is then passed to AddAccount unchanged.
                string myGUIDTypeUser = GetGUIDFromName(Constants.MyTypeDomainUsers);
                BelveVex.Folder myFolder = new BelveVex.Folder(FolderGUID, this.PAM.AdminConnection);
                // The IP range is parsed before any account is added, so a range that fails to
                // parse stops the run before the folder changes.
                List<IPAddress> myListIP = ADUtil.GetListIP(IPRange);
                List<string> myListAccount = ADUtil.GetAccounts(OUname, filter);
                List<BelveVex.Account> CreatedAccounts = new List<BelveVex.Account>();
                foreach (string s in myListAccount)
                {
                    // This check sits outside the inner try, so a CancelException skips the
                    // per-account catch and reaches the outer CancelException handler.
                    DataBaseManager.CheckIfDiscoveryIsCancelled();
                    try
                    {
                        DataBaseManager.StatusChanged(TypeDiscoveryStatus.AddOUAccount, 
                                                 s);
                        BelveVex.Account account = myFolder.AddAccount(
                                                                                   s, 
                                                                                   myGUIDTypeUser, 
                                                                                   (
                                                                                   List < BelveVex.ACCOUNT_TYPE >
                                                                                   ) this.PAM.AccountTypes);
                        // Only accounts added successfully are collected, so only they are matched
                        // against systems afterwards.
                        CreatedAccounts.Add(account);
                        DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 s,
                                                 TypeDiscovery.DomainAccount,
                                                 TypeDiscoveryStatus.Successful,
                                                 string.Empty);
                    }
                    catch (Exception ex)
                    {
                        DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 s,
                                                 TypeDiscovery.DomainAccount,
                                                 TypeDiscoveryStatus.Error,
                                                 ex.Message);
                    }
                }
                // An empty IP list skips system matching entirely.
                if (myListIP.Count > 0)
                    AddSystemDiscovery(myListIP, CreatedAccounts);
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_SUCCESS);
                
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_SUCCESS);
            }
            catch (CancelException)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Cancelled,
                                         Resources.STR_DISCOVERY_CANCELLED);
                // A cancelled run still ends with status Complited. Only the message and the
                // discover item mark it as cancelled.
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_CANCELLED);
            }
            catch (Exception e)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Error,
                                         Resources.STR_DISCOVERY_FAILED + e.Message);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Error, 
                                         Resources.STR_DISCOVERY_FAILED + e.Message);
                Trace.TraceInformation(Constants.ProblemRequestImportAD);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }

        /// <summary>
        /// Scans the session's account types in order and returns the GUID of the first one whose
        /// DisplayName matches exactly. It returns an empty string when nothing matches.
        /// </summary>
        private string GetGUIDFromName(string displayName)
        {
            string guid = string.Empty;
            foreach (BelveVex.ACCOUNT_TYPE t in PAM.AccountTypes)
            {
                if (t.DisplayName == displayName)
                {
                    guid = t.GUID;
                    break;
                }
            }
            return guid;
        }

        /// <summary>
        /// Checks each entry of ImportList against the current domain through SplitAndCheck before
        /// adding anything. Only names found in the directory are added, in DOMAIN\name form. The
        /// IP range is parsed only after the account loop, unlike DiscoveryDomainOU.
        /// </summary>
        public void DiscoveryDomainImport(string FolderGui, List<string> ImportList, string IPRange)
        {
            try
            {
                DataBaseManager.CreateProcessTask();
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.SearchOUAccount);
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.None,
                                         Resources.STR_DISCOVERY_STARTED);
                DataBaseManager.CheckIfDiscoveryIsCancelled();
                // If the domain cannot be reached, SplitAndCheck records the error and returns an
                // empty list, so no accounts are added and the run still reports success.
                List<string> ListAccounts = SplitAndCheck(ImportList);
                List<BelveVex.Account> CreatedAccounts = new List<BelveVex.Account>();
                BelveVex.Folder myFolder = new BelveVex.Folder(FolderGui, this.PAM.AdminConnection);
                string myGUIDTypeUser = GetGUIDFromName(Constants.MyTypeDomainUsers);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.AddOUAccount);
                DataBaseManager.CheckIfDiscoveryIsCancelled();
                foreach (string t in ListAccounts)
                {
                    try
                    {
                        DataBaseManager.StatusChanged(TypeDiscoveryStatus.AddOUAccount,
                                                 t);
                        DataBaseManager.CheckIfDiscoveryIsCancelled();
                        BelveVex.Account account = myFolder.AddAccount(t, myGUIDTypeUser, this.PAM.AccountTypes);
                        CreatedAccounts.Add(account);
                        DataBaseManager.CreateDiscoverItem(
                            string.Empty,
                            t,
                            TypeDiscovery.DomainAccount,
                            TypeDiscoveryStatus.Successful,
                            string.Empty);
                    }
                    catch (Exception e)
                    {
                        DataBaseManager.CreateDiscoverItem(
                            string.Empty,
                            t,
                            TypeDiscovery.DomainAccount,
                            TypeDiscoveryStatus.Error,
                            e.Message);
                    }
                }
                // A range that fails to parse here ends in the outer error handler after the
                // accounts were already added.
                List<IPAddress> IPList = ADUtil.GetListIP(IPRange);
                if (IPList.Count > 0)
                    AddSystemDiscovery(IPList, CreatedAccounts);
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_SUCCESS);
                
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_SUCCESS);
            }
            catch (CancelException)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Cancelled,
                                         Resources.STR_DISCOVERY_CANCELLED);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_CANCELLED);
            }
            catch (Exception ex)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Error,
                                         Resources.STR_DISCOVERY_FAILED + ex.Message);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Error, 
                                         Resources.STR_DISCOVERY_FAILED + ex.Message);
                Trace.TraceInformation(Constants.ErrorSearchingDomainAccount);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, ex.Message, ex.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Searches below deOU with Constants.LdapSearchQuery, inserting the escaped user name. Any
        /// exception, including an unreachable directory, returns false, so a directory error looks
        /// the same as a missing user.
        /// </summary>
        public static bool IsUserExists(DirectoryEntry deOU, string username)
        {
            try
            {
                DirectorySearcher ds = new DirectorySearcher(deOU, string.Format(Constants.LdapSearchQuery, EscapeLdapFilterValue(username)));
                SearchResult one = ds.FindOne();
                return one != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Escapes the characters that have special meaning in an LDAP search filter as a backslash
        /// plus two hex digits, so a name cannot change the filter's structure. For example, a*b(c)
        /// becomes a\2ab\28c\29. Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append(@"\5c"); break;
                    case '*': sb.Append(@"\2a"); break;
                    case '(': sb.Append(@"\28"); break;
                    case ')': sb.Append(@"\29"); break;
                    case '\0': sb.Append(@"\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private List<string> SplitAndCheck(List<string> acclist)
        {
            // GetDomainParameters fills both slots by ref. Only the second slot is used, to build
            // the LDAP address.
            string[] DomainParameters = new string[2];
            List<string> res = new List<string>();
            DirectoryEntry deDomain = null;
            try
            {
                EllaVanLib.AD_Utils.GetDomainParameters(Environment.UserDomainName, ref DomainParameters[0], ref DomainParameters[1]);
                string ldapUrl = string.Format(Constants.LdapHost, DomainParameters[1]);
                deDomain = new DirectoryEntry(ldapUrl);
                // Reading Name makes the DirectoryEntry bind now, so an unreachable domain fails
                // inside this try rather than later in each lookup.
                deDomain.Name.ToString();
            }
            catch (Exception ex)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Error,
                                         ex.Message);
                // After a bind failure, no entry is checked and the caller receives an empty list.
                return res;
            }
            foreach (string acc in acclist)
            {
                // Outside the inner try, so cancellation leaves this loop and reaches the caller's
                // CancelException handler.
                DataBaseManager.CheckIfDiscoveryIsCancelled();
                try
                {
                    string myacc = CheckUserName(acc);
                    bool isExists = IsUserExists(deDomain, myacc);
                    // Found names are prefixed with the current thread's domain, giving
                    // DOMAIN\name for AddAccount.
                    if(isExists) res.Add(Environment.UserDomainName + @"\" + myacc);
                    else
                    {
                        DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 acc,
                                                 TypeDiscovery.DomainAccount,
                                                 TypeDiscoveryStatus.Error,
                                                 Constants.STR_ERROR_MSG_FIND_ACCOUNT);  
                    }
                }
                catch (Exception e)
                {
                    DataBaseManager.CreateDiscoverItem(string.Empty,
                                             acc,
                                             TypeDiscovery.DomainAccount,
                                             TypeDiscoveryStatus.Error,
                                             e.Message);
                    Trace.TraceError(Constants.ErrorCheckingDomainAccount, acc, e.Message);
                }
            }
            return res;
        }
        
        /// <summary>
        /// Splits on each character of Constants.LocalSplitterToTakeDomainNick, dropping empty
        /// pieces. A single piece is returned as the name. Two pieces are allowed only when the
        /// first equals the current domain, ignoring case, and then the second piece is returned.
        /// Any other shape, such as another domain or three pieces, throws.
        /// </summary>
        private string CheckUserName(string acc)
        {
            string[] s = acc.Trim().Split(Constants.LocalSplitterToTakeDomainNick.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (s.Length == 1) return s[0];
            if (s.Length == 2 && s[0].Equals(Environment.UserDomainName, StringComparison.InvariantCultureIgnoreCase)) return s[1];
            throw new Exception(Constants.CANT_PARSE_ACCOUNT_DOMAIN_NAME);
        }

        /// <summary>
        /// Returns the accounts from the given list that run a service or a scheduled task on
        /// systemName. Names are compared after lowercasing. An account that matches several
        /// services or tasks appears once per match. Any failure records a system error and returns
        /// the matches gathered so far.
        /// </summary>
        private List<BelveVex.Account> GetUsedAccounts(string systemName, IEnumerable<BelveVex.Account> accounts)
        {
            List<BelveVex.Account> myResult = new List<BelveVex.Account>();
            try
            {
                ConnectionOptions connOptions =
                    new ConnectionOptions();
                string scopeStr = @"\root\cimv2";
                // An empty systemName keeps the relative scope, so the WMI query runs against the
                // local machine.
                if (!string.IsNullOrEmpty(systemName))
                    scopeStr = @"\\" + systemName + scopeStr;
                ManagementScope myManScope =
                    new ManagementScope(scopeStr, connOptions);
                ObjectQuery query = new ObjectQuery(Constants.myQueryGetServices);
                ManagementObjectSearcher searcherServices = new ManagementObjectSearcher(myManScope, query);
                ManagementObjectCollection services = searcherServices.Get();

                foreach (ManagementObject mo in services)
                {
                    foreach (BelveVex.Account acc in accounts)
                    {
                        // The service property named by Constants.myStartNameProperty is compared
                        // with each account's Name, so only accounts written the same way as the
                        // service's logon name match.
                        if (mo[Constants.myStartNameProperty].ToString().ToLower() == acc.Name.ToLower())
                        {
                            myResult.Add(acc);
                        }
                    }
                }
                // Both WMI objects are disposed only on the normal path. An exception above skips
                // these calls.
                services.Dispose();
                searcherServices.Dispose();

                EllaVanLib.TaskScheduler.ScheduledTasks myTasks =new EllaVanLib.TaskScheduler.ScheduledTasks(@"\\" + systemName);
                string[] names = myTasks.GetTaskNames();
                for (int i = 0; i < names.Length; i++)
                {
                    EllaVanLib.TaskScheduler.Task currentTask = myTasks.OpenTask(names[i]);
                    foreach (BelveVex.Account acc in accounts)
                    {
                        try
                        {
                            // Reading AccountName can throw for some tasks. The empty catch skips
                            // that task for this account and moves on to the next account.
                            if (currentTask.AccountName.ToLower() == acc.Name.ToLower())
                            {
                                myResult.Add(acc);
                            }
                        }
                        catch { }
                    }
                    // Each opened task is closed before the next one is opened.
                    currentTask.Close();
                }

            }
            catch (Exception e)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty, systemName, TypeDiscovery.System, TypeDiscoveryStatus.Error, e.Message);
            }
            return myResult;
        }
        /// <summary>
        /// Pings each address in the range, resolves its host name, reads that host's local
        /// accounts, and keeps those included in or excluded from acclist according to isInclude.
        /// The kept accounts are added to the folder. Each host's failure is recorded and the loop
        /// moves on.
        /// </summary>
        public void DiscoveryLocalFromIPRange(string FolderGui, string IPrange, bool isInclude, List<string> acclist)
        {
            try
            {
                DataBaseManager.CreateProcessTask();
                DataBaseManager.CreateDiscoverItem(string.Empty, string.Empty, TypeDiscovery.Trace, TypeDiscoveryStatus.None, Constants.DISCOVERY_STARTED);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.SearchSystem);
                List<IPAddress> myList = ADUtil.GetListIP(IPrange);
                BelveVex.Folder myFolder = new BelveVex.Folder(FolderGui, this.PAM.AdminConnection);
                foreach (IPAddress ip in myList)
                {
                    DataBaseManager.StatusChanged(TypeDiscoveryStatus.AddLocalAccount,
                                             ip.ToString());
                    DataBaseManager.CheckIfDiscoveryIsCancelled();
                    try
                    {
                        if (!ADUtil.PingHost(ip))
                        {
                            DataBaseManager.CreateDiscoverItem(string.Empty,
                                                     ip.ToString(),
                                                     TypeDiscovery.System,
                                                     TypeDiscoveryStatus.Error,
                                                     Constants.MSG_PING_FAILED);
                            // Unreachable hosts get an error item and are skipped, unlike
                            // AddSystemDiscovery, which skips them without recording anything.
                            continue;
                        }
                        // The reverse DNS name, not the IP string, is used as the host whose local
                        // accounts are read.
                        string server = Dns.GetHostEntry(ip).HostName;
                        List<string> localAccounts = ADUtil.GetLocalAccounts(server);
                        if (isInclude) localAccounts = ADUtil.GetInclude(localAccounts, acclist);
                        else localAccounts = ADUtil.GetExclude(localAccounts, acclist);
                        myFolder.AddListLocalAcc(localAccounts, (List<BelveVex.ACCOUNT_TYPE>)this.PAM.AccountTypes);

                    }
                    catch (Exception e)
                    {
                        DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 ip.ToString(),
                                                 TypeDiscovery.System,
                                                 TypeDiscoveryStatus.Error,
                                                 e.Message);
                    }
                }
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Complited,
                                         Constants.DISCOVERY_COMPLITED);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_SUCCESS);
            }
            catch (CancelException)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Cancelled,
                                         Resources.STR_DISCOVERY_CANCELLED);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_CANCELLED);
            }
            catch (Exception ex)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Error,
                                         Resources.STR_DISCOVERY_FAILED + ex.Message);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Error,
                                         Resources.STR_DISCOVERY_FAILED + ex.Message);

                Trace.TraceInformation(Constants.ProblemRequestImportLocal);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, ex.Message, ex.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Adds local accounts given as machine-and-name pairs. The entries are split the same way
        /// as in CheckUserName, and anything other than exactly two pieces is rejected. If
        /// checkexists is set, the entry must match an account on the named machine; otherwise it
        /// is added as given.
        /// </summary>
        public void DiscoveryLocalImport(string FolderGui, List<string> acclist, bool checkexists)
        {
            try
            {
                DataBaseManager.CreateProcessTask();
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.SearchSystem);

                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.None,
                                         Constants.DISCOVERY_STARTED);

                DataBaseManager.CheckIfDiscoveryIsCancelled();
                BelveVex.Folder myfolder = new BelveVex.Folder(FolderGui, this.PAM.AdminConnection);
                // The local user type is looked up by display name. An empty GUID results if no
                // type has that name.
                string UserAcc = GetGUIDFromName(Constants.LocalUserType);
                foreach(string acc in acclist)
                {
                    DataBaseManager.StatusChanged(TypeDiscoveryStatus.AddLocalAccount,
                                             acc);
                    DataBaseManager.CheckIfDiscoveryIsCancelled();
                    try
                    {
                        string[] splt = acc.Split(Constants.LocalSplitterToTakeDomainNick.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (splt.Length != 2)
                        {
                            DataBaseManager.CreateDiscoverItem(string.Empty,
                                                     acc,
                                                     TypeDiscovery.DomainAccount,
                                                     TypeDiscoveryStatus.Error,
                                                     Constants.CANT_PARSE_ACCOUNT_DOMAIN_NAME);
                            continue;
                        }
                        string trimmedAccount;
                        if(checkexists) {
                            // Compares the whole entry, ignoring case, with the names that the
                            // machine in splt[0] returns, and keeps the machine's own spelling.
                            // List.Find gives null when nothing matches, which the next check
                            // reports as not found.
                            trimmedAccount = ADUtil.GetLocalAccounts(splt[0])
                                .Find(delegate(string e)
                                        { return acc.Equals(e, StringComparison.InvariantCultureIgnoreCase); });
                        } else
                        {
                            trimmedAccount = acc;
                        }
                        if(string.IsNullOrEmpty(trimmedAccount))
                        {
                            DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 acc,
                                                 TypeDiscovery.LocalAccount,
                                                 TypeDiscoveryStatus.Error,
                                                 Constants.STR_ERROR_MSG_FIND_ACCOUNT);
                            continue;
                        }

                        myfolder.AddAccount(
                            trimmedAccount,
                            UserAcc,
                            this.PAM.AccountTypes);
                    }
                    catch (Exception ex)
                    {
                        DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 acc,
                                                 TypeDiscovery.LocalAccount,
                                                 TypeDiscoveryStatus.Error,
                                                 ex.Message);
                    }

                }

                DataBaseManager.CreateDiscoverItem(
                    string.Empty,
                    string.Empty,
                    TypeDiscovery.Trace,
                    TypeDiscoveryStatus.Complited,
                    Constants.DISCOVERY_COMPLITED);
               
                DataBaseManager.StatusChanged(
                    TypeDiscoveryStatus.Complited,
                    Resources.STR_IMPORTDISCOVERY_SUCCESS);
            }
            catch (CancelException)
            {
                DataBaseManager.CreateDiscoverItem(string.Empty,
                                         string.Empty,
                                         TypeDiscovery.Trace,
                                         TypeDiscoveryStatus.Cancelled,
                                         Resources.STR_DISCOVERY_CANCELLED);
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_CANCELLED);
            }
            catch (Exception ex)
            {
                DataBaseManager.CreateDiscoverItem(
                    string.Empty,
                    string.Empty,
                    TypeDiscovery.Trace,
                    TypeDiscoveryStatus.Error,
                    Resources.STR_DISCOVERY_FAILED + ex.Message);
                DataBaseManager.StatusChanged(
                    TypeDiscoveryStatus.Error,
                    Resources.STR_DISCOVERY_FAILED + ex.Message);
                Trace.TraceInformation(Constants.ProblemRequestImportLocal);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, ex.Message, ex.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Refuses a trustee name that equals the caller's connection identity, or that matches a
        /// trustee recorded for any of the caller's SIDs, so callers cannot remove their own
        /// access. The comparison ignores case. An allowed name is returned unchanged.
        /// </summary>
        public string IsPossiblyDelete(string TrusteeName)
        {
            try
            {
                if (TrusteeName.ToLower() == this.PAM.AdminConnection.ConnectionIdentity.ToLower())
                {
                    throw new Exception(string.Format(Resources.STR_ERROR_MOVE_USER_INROLE));
                }
                string[] conIdent = this.PAM.AdminConnection.ConnectionIdentity.Split(@"\".ToCharArray());
                // The SID check runs only when the identity splits on the backslash into exactly
                // domain and user. Any other shape skips it.
                if (conIdent.Length == 2)
                {
                    List<BelveVex.Trustee> trusty = new List<BelveVex.Trustee>();
                    List<string> sidList = BelveVex.Role.GetCurUsrSID(conIdent[1], conIdent[0]);
                    for (int i = 0; i < sidList.Count; i++)
                    {
                        
                        // An empty trustee name with DOMAIN\SID as the second argument finds the
                        // trustees tied to that SID.
                        trusty.AddRange((List < BelveVex.Trustee >) DataBaseManager.FindTrustees(string.Empty, conIdent[0].ToString() + @"\" + sidList[i].ToString(), this.PAM.AdminConnection));
                    }
                    for (int i = 0; i < trusty.Count; i++)
                    {
                        if (trusty[i].Name.ToLower() == TrusteeName.ToLower())
                        {
                            throw new Exception(string.Format(Resources.STR_ERROR_MOVE_USER_INROLE));
                        }
                    }
                }
                return TrusteeName;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedMoveTrustee);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// For each reachable address in IPList, finds which of the given accounts run services or
        /// scheduled tasks on that host. It adds the host's DNS name to each such account's managed
        /// systems and records a success item naming the account.
        /// </summary>
        private void AddSystemDiscovery(IEnumerable<IPAddress> IPList,
                                             List<BelveVex.Account> accList)
        {
            DataBaseManager.StatusChanged(TypeDiscoveryStatus.SearchSystem);
            DataBaseManager.CheckIfDiscoveryIsCancelled();
            DataBaseManager.CreateDiscoverItem(string.Empty,
                                     string.Empty,
                                     TypeDiscovery.Trace,
                                     TypeDiscoveryStatus.None,
                                     Resources.STR_DISCOVERY_SYSTEMS);
         
            foreach (IPAddress ip in IPList)
            {
                DataBaseManager.CheckIfDiscoveryIsCancelled();
                try
                {
                    DataBaseManager.StatusChanged(TypeDiscoveryStatus.AddSystem,
                                             ip.ToString());
                    if (!ADUtil.PingHost(ip))
                    {
                        continue;
                    }
                    string server = Dns.GetHostEntry(ip).HostName;
                    List<BelveVex.Account> myListUsedAccounts = GetUsedAccounts(server, accList);
                    foreach (BelveVex.Account ma in myListUsedAccounts)
                    {
                        // An account returned more than once by GetUsedAccounts has the same
                        // server added once for each time it appears.
                        ma.ManagedSystems.Add(server, Constants.MSG_AUTO_CREATED);
                        DataBaseManager.CreateDiscoverItem(string.Empty,
                                             server,
                                             TypeDiscovery.System,
                                             TypeDiscoveryStatus.Successful,
                                             ma.Name);
                    }
                }
                catch (Exception e)
                {
                    DataBaseManager.CreateDiscoverItem(string.Empty,
                                                 ip.ToString(),
                                                 TypeDiscovery.System,
                                                 TypeDiscoveryStatus.Error,
                                                 e.Message);
                }
            }
        }
        /// <summary>
        /// Targets either one account or, when accountGUI is empty, every account directly in the
        /// folder. Each address in the range is tested against each account with IsSystemUser. On a
        /// match the IP string itself, not a host name, is added as a managed system.
        /// </summary>
        public void AddSystems(string FolderGui, string accountGUI, string IPrange)
        {
            try
            {
                DataBaseManager.CreateProcessTask();
                List<BelveVex.Account> myListAccounts = new List<BelveVex.Account>();
                BelveVex.Folder myFolder =  new BelveVex.Folder(FolderGui, this.PAM.AdminConnection);
                myFolder.Load();
                if (string.IsNullOrEmpty(accountGUI))
                {
                    myListAccounts = (List<BelveVex.Account>)myFolder.FindAccounts(string.Empty, null, false);
                }
                else
                {
                    BelveVex.Account acc = new BelveVex.Account(accountGUI, this.PAM.AdminConnection);
                    acc.Load();
                    myListAccounts.Add(acc);
                    
                }
                // This method writes status changes only and no discover items. A CancelException
                // here is not caught separately, so a cancelled run ends with Error status and a
                // fault to the client.
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.SearchSystem);
                DataBaseManager.CheckIfDiscoveryIsCancelled();
                List<IPAddress> IPList = ADUtil.GetListIP(IPrange);
                for (int i = 0; i < IPList.Count; i++)
                {
                    DataBaseManager.StatusChanged(TypeDiscoveryStatus.SearchSystem, IPList[i].ToString());
                    DataBaseManager.CheckIfDiscoveryIsCancelled();
                    for (int j = 0; j < myListAccounts.Count; j++)
                    {
                        if (myListAccounts[j].IsSystemUser(IPList[i].ToString()))
                        {
                            myListAccounts[j].ManagedSystems.Add(IPList[i].ToString(), Constants.MSG_AUTO_CREATED);
                        }
                    }
                }
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Complited,
                                         Resources.STR_DISCOVERY_SUCCESS);
                DataBaseManager.CheckIfDiscoveryIsCancelled();

            }
            catch (Exception e)
            {
                DataBaseManager.StatusChanged(TypeDiscoveryStatus.Error, 
                                         Resources.STR_DISCOVERY_FAILED + e.Message);
                Trace.TraceInformation(Constants.ThereWereProblemsAddingTarget);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }

        }
        #endregion
        #region Trustee
        /// <summary>
        /// Finds the trustee by name across every role and moves only the first match into the
        /// destination role. The same self-protection as IsPossiblyDelete is applied to that match.
        /// It returns the moved trustee, or null if no trustee was found.
        /// </summary>
        public BelveVex.Trustee MoveTrustee(string DestinationRole, string Trustee)
        {
            try
            {
                this.PAM.AdminConnection.InitTrustee (null, Trustee);
                BelveVex.Role vmRoleTo = new BelveVex.Role(DestinationRole, this.PAM.AdminConnection);
                // The destination role is loaded before the search, so a bad destination
                // identifier fails before any trustee is touched.
                vmRoleTo.Load();
                List<BelveVex.Trustee> trustees = (List<BelveVex.Trustee>) DataBaseManager.FindTrustees(Trustee, 
                                                                                                     (BelveVex.Role)null, 
                                                                                                     this.PAM.AdminConnection);
                if (trustees.Count > 0)
                {
                    // Moving the caller's own identity is refused, ignoring case.
                    if (trustees[0].Name.ToLower() == this.PAM.AdminConnection.ConnectionIdentity.ToLower())
                    {
                        throw new Exception(string.Format(Resources.STR_ERROR_MOVE_USER_INROLE));
                    }
                    string[] conIdent = this.PAM.AdminConnection.ConnectionIdentity.Split(@"\".ToCharArray());
                    if (conIdent.Length == 2)
                    {
                        List<BelveVex.Trustee> trusty = new List<BelveVex.Trustee>();
                        List<string> sidList = BelveVex.Role.GetCurUsrSID(conIdent[1], conIdent[0]);
                        for (int i = 0; i < sidList.Count; i++)
                        {
                            trusty.AddRange((List <BelveVex.Trustee>)DataBaseManager.FindTrustees(string.Empty, conIdent[0].ToString() + @"\" + sidList[i].ToString(), this.PAM.AdminConnection));

                        }
                        for (int i = 0; i < trusty.Count; i++)
                        {
                            // Also refused when the matched trustee is registered for one of the
                            // caller's SIDs.
                            if (trusty[i].Name.ToLower() == trustees[0].Name.ToLower())
                            {
                                throw new Exception(string.Format(Resources.STR_ERROR_MOVE_USER_INROLE));
                            }
                        }
                    }
                    trustees[0].Move(vmRoleTo);
                }
                return trustees.Count > 0 ? trustees[0] : null;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedMoveTrustee);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Same steps as MoveTrustee, but the first match is deleted. Null is returned when no
        /// trustee has that name.
        /// </summary>
        public BelveVex.Trustee DeleteTrustee(string Trustee)
        {
            try
            {
                this.PAM.AdminConnection.InitTrustee (null, Trustee);
                List<BelveVex.Trustee> trustees = (List<BelveVex.Trustee>)DataBaseManager.FindTrustees(Trustee,
                                                                                                     (BelveVex.Role)null,
                                                                                                     this.PAM.AdminConnection);
                if (trustees.Count > 0)
                {
                    if (trustees[0].Name.ToLower() == this.PAM.AdminConnection.ConnectionIdentity.ToLower())
                    {
                        throw new Exception(string.Format(Resources.STR_ERROR_MOVE_USER_INROLE));
                    }
                    string[] conIdent = this.PAM.AdminConnection.ConnectionIdentity.Split(@"\".ToCharArray());
                    if (conIdent.Length == 2)
                    {
                        List<BelveVex.Trustee> trusty = new List<BelveVex.Trustee>();
                        List<string> sidList = BelveVex.Role.GetCurUsrSID(conIdent[1], conIdent[0]);
                        for (int i = 0; i < sidList.Count; i++)
                        {
                            trusty.AddRange((List<BelveVex.Trustee>) DataBaseManager.FindTrustees(string.Empty, conIdent[0].ToString() + @"\" + sidList[i].ToString(), this.PAM.AdminConnection));

                        }
                        for (int i = 0; i < trusty.Count; i++)
                        {
                            if (trusty[i].Name.ToLower() == trustees[0].Name.ToLower())
                            {
                                throw new Exception(string.Format(Resources.STR_ERROR_MOVE_USER_INROLE));
                            }
                        }
                    }    
                    trustees[0].Delete();
                }
                return trustees.Count > 0 ? trustees[0] : null;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedDeleteTrustee);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        #endregion
        /// <summary>
        /// Returns PAM's report list without wrapping it.
        /// </summary>
        public List<BelveVex.Reports> GetReports()
        {
            try
            {
                return PAM.GetReports();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedGetListReports);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
        /// <summary>
        /// Creates the shared License on first use and returns it afterwards. Every session reads
        /// and changes the same object.
        /// </summary>
        private License license
        {
            get
            {
                _lic = _lic ?? new License();
                return _lic;
            }
        }
        /// <summary>
        /// Returns the shared License object itself, so a change made through ChangeLicense in one
        /// session is seen by every session.
        /// </summary>
        public License GetLicense()
        {
            return license;
        }
        /// <summary>
        /// Changes the shared license only when the data source says the caller is a local
        /// administrator. Otherwise the access-denied exception is traced and rethrown as a fault
        /// like any other failure.
        /// </summary>
        public void ChangeLicense(string company, int count, string code)
        {
            try
            {
                if (this.PAM.AdminConnection.DataSource.IsLocalAdministrator())
                {
                    license.ChangeLicense(company, count, code);
                }
                else
                {
                    throw new Exception(Resources.STR_ERROR_ACCESSDENIED);
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(Constants.FailedChangeLicenseByCompanyname);
                string message = string.Format(Resources.STR_ERROR_TO_SUPPORT, e.Message, e.StackTrace);
                Trace.TraceError(message);
                throw new FaultException(e.Message);
            }
        }
    }
}
