/*
 * Constant strings: message texts, a few fixed names, and query and format templates. Most are
 * plain text. Those holding {0} or {1} are String.Format templates, and the caller must pass at
 * least that many arguments. Those ending in ": " are prefixes meant to have further text
 * concatenated after them. Being internal const, every use within the assembly gets the value
 * built in when it is compiled.
 */
namespace QuasaVan
{
    /// <summary>
    /// Names and trace texts of the service.
    /// </summary>
    internal static class Constants
    {
        internal const string AccountAdministrators = "Account Administrators";
        internal const string AddCurrentUserToAccountAdministratorsRole = "Add current user to account administrators role";
        /// <summary>
        /// One-argument template: formatting it with "user1" gives "Creating the privileged account
        /// manager for user1". Formatting it with no argument throws FormatException.
        /// </summary>
        internal const string BeginCreationOfNewInstanceOfPaddedPrivilegedAccountManager = "Creating the privileged account manager for {0}";
        internal const string BeginGetListOfRootFolders = "Begin get list of root folders";
        internal const string CANT_PARSE_ACCOUNT_DOMAIN_NAME = "Cannot take the domain from the account name";
        internal const string CheckFreewareOperationTimeout = "Check freeware operation timeout";
        internal const string CreatingNewInstanceFolder = "Creating new instance folder";
        internal const string CreationOfInstance = "Creation of instance";
        /// <summary>
        /// Same one-argument form as the creation message above, with the name as {0}; the
        /// licence-failure text further down works the same way.
        /// </summary>
        internal const string CreationOfInstanceOfPaddedPrivilegedAccountManagerForUserSecceded = "The privileged account manager for {0} is created";
        internal const string DISCOVERY_COMPLITED = "Discovery completed";
        internal const string DISCOVERY_STARTED = "Discovery started";
        internal const string DatabaseVersionIsVerified = "Database version is verified";
        internal const string EllaVanHasBegunSetUpNewSession = "Ella van has begun set up new session";
        internal const string ErrorCheckin = "Error checkin";
        /// <summary>
        /// Two arguments: {0} the account and {1} the error text, for example "Error checking the
        /// domain account user1: access denied".
        /// </summary>
        internal const string ErrorCheckingDomainAccount = "Error checking the domain account {0}: {1}";
        internal const string ErrorCheckoutPasswordValueOutOfRange = "Error checkout password value out of range";
        /// <summary>
        /// No placeholder and a trailing ": ", so this is a prefix: appending an exception message
        /// gives, for example, "Error connecting to the database: timeout". The saved-in-database,
        /// initializing and licence-problem texts below work the same way.
        /// </summary>
        internal const string ErrorConnectingToDatabaseMessage = "Error connecting to the database: ";
        internal const string ErrorCreationOfInstanceOfPaddedPrivilegedAccountManagerForUserLicenseFailed = "The privileged account manager for {0} is not created: the licence is invalid";
        internal const string ErrorDeleteFolder = "Error delete folder";
        internal const string ErrorGetAccount = "Error get account";
        internal const string ErrorGetAccountList = "Error get account list";
        internal const string ErrorGetDiscoveryStatus = "Error get discovery status";
        internal const string ErrorGetIsAccountCheckedOut = "Error get is account checked out";
        internal const string ErrorGetPassword = "Error get password";
        internal const string ErrorImportAccount = "Error import account";
        internal const string ErrorSavedInDatabase = "Error saved in the database: ";
        internal const string ErrorSearchingDomainAccount = "Error searching domain account";
        internal const string ErrorVerificationE_MailSmtpServer = "Error verification e mail smtp server";
        internal const string ExceptionErrorInitializingVariablesForPrivilegedAccountManagement = "Error initializing the privileged account manager: ";
        internal const string ExceptionProblemLicenseVerification = "Problem verifying the licence: ";
        internal const string FailedAddAccount = "Failed add account";
        internal const string FailedAddChildFolder = "Failed add child folder";
        internal const string FailedAddChildRole = "Failed add child role";
        internal const string FailedAddTrustee = "Failed add trustee";
        internal const string FailedChangeLicenseByCompanyname = "Failed change license by companyname";
        internal const string FailedCreateGenericAccount = "Failed create generic account";
        internal const string FailedDeletePasswordSettings = "Failed delete password settings";
        internal const string FailedDeleteTrustee = "Failed delete trustee";
        internal const string FailedGetAccess = "Failed get access";
        internal const string FailedGetAccessList = "Failed get access list";
        internal const string FailedGetAccountList = "Failed get account list";
        internal const string FailedGetAllPasswordSettings = "Failed get all password settings";
        internal const string FailedGetChildFolders = "Failed get child folders";
        internal const string FailedGetChildRole = "Failed get child role";
        internal const string FailedGetListOfAccountsInFolderFindAllAccounts = "Failed get list of accounts in folder find all accounts";
        internal const string FailedGetListReports = "Failed get list reports";
        internal const string FailedGetParentRole = "Failed get parent role";
        internal const string FailedLoadAccount = "Failed load account";
        internal const string FailedLoadFolderSettings = "Failed load folder settings";
        internal const string FailedLoadPasswordSettings = "Failed load password settings";
        internal const string FailedMoveTrustee = "Failed move trustee";
        internal const string FailedSaveFolderSettings = "Failed save folder settings";
        internal const string FailedSavePasswordSettings = "Failed save password settings";
        internal const string FailedSaveSettingAccount = "Failed save setting account";
        internal const string FailedSetAdministration = "Failed set administration";
        internal const string FailedSetSMTPsettings = "Failed set smtpsettings";
        internal const string FailedToAddSystemToAccount = "Failed to add system to account";
        internal const string FailedToDeleteSystemToAccount = "Failed to delete system to account";
        internal const string FailedToGetListOfAccountTypes = "Failed to get list of account types";
        internal const string FailedToGetListOfRootRoles = "Failed to get list of root roles";
        internal const string FailedValidateAccount = "Failed validate account";
        internal const string FailedValidateTrustee = "Failed validate trustee";
        internal const string FailureToVerifyLicenseLicenseIsInvalid = "Failure to verify license license is invalid";
        internal const string InitializeVariablesForPrivilegedAccountManagement = "Initialize variables for privileged account management";
        internal const string InitializeVariablesForPrivilegedAccountManagementOperationTimeout = "Initialize variables for privileged account management operation timeout";
        internal const string InitializeVariablesForPrivilegedAccountManagementSuccessfuly = "Initialize variables for privileged account management successfuly";
        internal const string LdapHost = "LDAP://{0}";
        /// <summary>
        /// LDAP filter matching user objects whose sAMAccountName equals {0`}, so "user1" gives
        /// "(&amp;(objectClass=user)(sAMAccountName=user1))". A value containing *, parentheses, a
        /// backslash or NUL changes the filter's meaning unless it is first escaped as RFC 4515
        /// prescribes.
        /// </summary>
        internal const string LdapSearchQuery = "(&(objectClass=user)(sAMAccountName={0}))";
        internal const string LocalSplitterToTakeDomainNick = "\\";
        internal const string LocalUserType = "Local User";
        internal const string MSG_AUTO_CREATED = "Created automatically by discovery";
        internal const string MSG_PING_FAILED = "The system does not answer";
        internal const string MyTypeDomainUsers = "Domain";
        internal const string NewDatabaseCreationFailed = "New database creation failed";
        internal const string ProblemRequestImportAD = "Problem request import ad";
        internal const string ProblemRequestImportLocal = "Problem request import local";
        internal const string STR_ERROR_MSG_FIND_ACCOUNT = "The account is not found";
        internal const string STR_INITPAM_OK = "The privileged account manager is initialized";
        internal const string STR_LICENSE_OK = "The licence is valid";
        internal const string STR_VERIFY_DB_OK = "The database is verified";
        internal const string StartOfListNotIsolatedRoles = "Start of list not isolated roles";
        internal const string StartOfListOfIsolatedRoles = "Start of list of isolated roles";
        internal const string ThereWereProblemsAddingTarget = "There were problems adding target";
        /// <summary>
        /// Two arguments, a label and a number of seconds: ("Verifying database version", 2.5)
        /// gives "Verifying database version: 2.5 s". The number follows the current culture, so
        /// some cultures print 2,5.
        /// </summary>
        internal const string TotalTimeSecSinceStartTime = "{0}: {1} s";
        internal const string VerifyDbVersionFromXml = "Verify db version from xml";
        internal const string VerifyDbVersionFromXmlOperationTimeout = "Verify db version from xml operation timeout";
        internal const string VerifyLicenseOperationTimeout = "Verify license operation timeout";
        internal const string VerifyingDatabaseVersion = "Verifying database version";
        /// <summary>
        /// WQL query for System.Management that returns every property of every Win32_Service
        /// instance on the machine queried.
        /// </summary>
        internal const string myQueryGetServices = "select * from Win32_Service";
        internal const string myStartNameProperty = "StartName";
    }
}
