namespace QuasaVan.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuasaVan.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MAX_PASS_CHKOUT_DURATION.
        /// </summary>
        public static string MAX_PASS_CHKOUT_DURATION {
            get {
                return ResourceManager.GetString("MAX_PASS_CHKOUT_DURATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PAMAccount.
        /// </summary>
        public static string PATH_ACCOUNT {
            get {
                return ResourceManager.GetString("PATH_ACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Path.
        /// </summary>
        public static string PATH_LINE {
            get {
                return ResourceManager.GetString("PATH_LINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool.
        /// </summary>
        public static string PATH_TOOL {
            get {
                return ResourceManager.GetString("PATH_TOOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMAutomatically_change_password__.
        /// </summary>
        public static string SP_AUTOMATICALLYCHANGEPASSWORD {
            get {
                return ResourceManager.GetString("SP_AUTOMATICALLYCHANGEPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCheckIn__.
        /// </summary>
        public static string SP_CHECKIN {
            get {
                return ResourceManager.GetString("SP_CHECKIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCheckOut__.
        /// </summary>
        public static string SP_CHECKOUT {
            get {
                return ResourceManager.GetString("SP_CHECKOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateAccount__.
        /// </summary>
        public static string SP_CREATEACCOUNT {
            get {
                return ResourceManager.GetString("SP_CREATEACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateACP__.
        /// </summary>
        public static string SP_CREATEACP {
            get {
                return ResourceManager.GetString("SP_CREATEACP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateAudit__.
        /// </summary>
        public static string SP_CREATEAUDIT {
            get {
                return ResourceManager.GetString("SP_CREATEAUDIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateFolder__.
        /// </summary>
        public static string SP_CREATEFOLDER {
            get {
                return ResourceManager.GetString("SP_CREATEFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateGenericAccount__.
        /// </summary>
        public static string SP_CREATEGENERICACCOUNT {
            get {
                return ResourceManager.GetString("SP_CREATEGENERICACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateManagedSystem__.
        /// </summary>
        public static string SP_CREATEMANAGEDSYSTEM {
            get {
                return ResourceManager.GetString("SP_CREATEMANAGEDSYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreatePAMVersion__.
        /// </summary>
        public static string SP_CREATEPAMVERSION {
            get {
                return ResourceManager.GetString("SP_CREATEPAMVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreatePasswordSettings__.
        /// </summary>
        public static string SP_CREATEPASSWORDSETTINGS {
            get {
                return ResourceManager.GetString("SP_CREATEPASSWORDSETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateRole__.
        /// </summary>
        public static string SP_CREATEROLE {
            get {
                return ResourceManager.GetString("SP_CREATEROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateTask_.
        /// </summary>
        public static string SP_CREATETASK {
            get {
                return ResourceManager.GetString("SP_CREATETASK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMCreateTrustee__.
        /// </summary>
        public static string SP_CREATETRUSTEE {
            get {
                return ResourceManager.GetString("SP_CREATETRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMDeleteAccount__.
        /// </summary>
        public static string SP_DELETEACCOUNT {
            get {
                return ResourceManager.GetString("SP_DELETEACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMDeleteFolder__.
        /// </summary>
        public static string SP_DELETEFOLDER {
            get {
                return ResourceManager.GetString("SP_DELETEFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMDeleteManagedSystem__.
        /// </summary>
        public static string SP_DELETEMANAGEDSYSTEM {
            get {
                return ResourceManager.GetString("SP_DELETEMANAGEDSYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMDeletePasswordSettings__.
        /// </summary>
        public static string SP_DELETEPASSWORDSETTINGS {
            get {
                return ResourceManager.GetString("SP_DELETEPASSWORDSETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMDeleteRole__.
        /// </summary>
        public static string SP_DELETEROLE {
            get {
                return ResourceManager.GetString("SP_DELETEROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMDeleteTrustee__.
        /// </summary>
        public static string SP_DELETETRUSTEE {
            get {
                return ResourceManager.GetString("SP_DELETETRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindAccount__.
        /// </summary>
        public static string SP_FINDACCOUNT {
            get {
                return ResourceManager.GetString("SP_FINDACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindAccountName__.
        /// </summary>
        public static string SP_FINDACCOUNTNAME {
            get {
                return ResourceManager.GetString("SP_FINDACCOUNTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindAccountTasks__.
        /// </summary>
        public static string SP_FINDACCOUNTTASKS {
            get {
                return ResourceManager.GetString("SP_FINDACCOUNTTASKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindAudit__.
        /// </summary>
        public static string SP_FINDAUDIT {
            get {
                return ResourceManager.GetString("SP_FINDAUDIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindManagedSystems__.
        /// </summary>
        public static string SP_FINDMANAGEDSYSTEMS {
            get {
                return ResourceManager.GetString("SP_FINDMANAGEDSYSTEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindManagedSystemTasks__.
        /// </summary>
        public static string SP_FINDMANAGEDSYSTEMTASKS {
            get {
                return ResourceManager.GetString("SP_FINDMANAGEDSYSTEMTASKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindPAMVersion__.
        /// </summary>
        public static string SP_FINDPAMVERSION {
            get {
                return ResourceManager.GetString("SP_FINDPAMVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindPasswordSettings__.
        /// </summary>
        public static string SP_FINDPASSWORDSETTINGS {
            get {
                return ResourceManager.GetString("SP_FINDPASSWORDSETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindTrustee__.
        /// </summary>
        public static string SP_FINDTRUSTEE {
            get {
                return ResourceManager.GetString("SP_FINDTRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMFindTrustee_Name__.
        /// </summary>
        public static string SP_FINDTRUSTEE_NAME {
            get {
                return ResourceManager.GetString("SP_FINDTRUSTEE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGenericCheckOut__.
        /// </summary>
        public static string SP_GENERICCHECKOUT {
            get {
                return ResourceManager.GetString("SP_GENERICCHECKOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetAccount__.
        /// </summary>
        public static string SP_GETACCOUNT {
            get {
                return ResourceManager.GetString("SP_GETACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetAccountCount__.
        /// </summary>
        public static string SP_GETACCOUNTCOUNT {
            get {
                return ResourceManager.GetString("SP_GETACCOUNTCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetACP__.
        /// </summary>
        public static string SP_GETACP {
            get {
                return ResourceManager.GetString("SP_GETACP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetFolder__.
        /// </summary>
        public static string SP_GETFOLDER {
            get {
                return ResourceManager.GetString("SP_GETFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetPasswordSettings__.
        /// </summary>
        public static string SP_GETPASSWORDSETTINGS {
            get {
                return ResourceManager.GetString("SP_GETPASSWORDSETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetRole__.
        /// </summary>
        public static string SP_GETROLE {
            get {
                return ResourceManager.GetString("SP_GETROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMGetTrustee__.
        /// </summary>
        public static string SP_GETTRUSTEE {
            get {
                return ResourceManager.GetString("SP_GETTRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMSelectChildFolders__.
        /// </summary>
        public static string SP_SELECTCHILDFOLDERS {
            get {
                return ResourceManager.GetString("SP_SELECTCHILDFOLDERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMSelectChildRoles__.
        /// </summary>
        public static string SP_SELECTCHILDROLES {
            get {
                return ResourceManager.GetString("SP_SELECTCHILDROLES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateAccount__.
        /// </summary>
        public static string SP_UPDATEACCOUNT {
            get {
                return ResourceManager.GetString("SP_UPDATEACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateACP__.
        /// </summary>
        public static string SP_UPDATEACP {
            get {
                return ResourceManager.GetString("SP_UPDATEACP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateFolder__.
        /// </summary>
        public static string SP_UPDATEFOLDER {
            get {
                return ResourceManager.GetString("SP_UPDATEFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateGenericAccount__.
        /// </summary>
        public static string SP_UPDATEGENERICACCOUNT {
            get {
                return ResourceManager.GetString("SP_UPDATEGENERICACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdatePAMVersion__.
        /// </summary>
        public static string SP_UPDATEPAMVERSION {
            get {
                return ResourceManager.GetString("SP_UPDATEPAMVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdatePasswordSettings__.
        /// </summary>
        public static string SP_UPDATEPASSWORDSETTINGS {
            get {
                return ResourceManager.GetString("SP_UPDATEPASSWORDSETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateRole__.
        /// </summary>
        public static string SP_UPDATEROLE {
            get {
                return ResourceManager.GetString("SP_UPDATEROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateTask_.
        /// </summary>
        public static string SP_UPDATETASK {
            get {
                return ResourceManager.GetString("SP_UPDATETASK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на __PAMUpdateTrustee__.
        /// </summary>
        public static string SP_UPDATETRUSTEE {
            get {
                return ResourceManager.GetString("SP_UPDATETRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ACCOUNTDELETE.
        /// </summary>
        public static string STR_ACCOUNTDELETE {
            get {
                return ResourceManager.GetString("STR_ACCOUNTDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ACCOUNTLOAD.
        /// </summary>
        public static string STR_ACCOUNTLOAD {
            get {
                return ResourceManager.GetString("STR_ACCOUNTLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ACCOUNTMOVE.
        /// </summary>
        public static string STR_ACCOUNTMOVE {
            get {
                return ResourceManager.GetString("STR_ACCOUNTMOVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ACCOUNTSAVE.
        /// </summary>
        public static string STR_ACCOUNTSAVE {
            get {
                return ResourceManager.GetString("STR_ACCOUNTSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_CHECKIN.
        /// </summary>
        public static string STR_CHECKIN {
            get {
                return ResourceManager.GetString("STR_CHECKIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_CHECKOUT.
        /// </summary>
        public static string STR_CHECKOUT {
            get {
                return ResourceManager.GetString("STR_CHECKOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSDBNAMELOAD.
        /// </summary>
        public static string STR_DBSETTINGSDBNAMELOAD {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSDBNAMELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSDBNAMESAVE.
        /// </summary>
        public static string STR_DBSETTINGSDBNAMESAVE {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSDBNAMESAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSDBPASSLOAD.
        /// </summary>
        public static string STR_DBSETTINGSDBPASSLOAD {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSDBPASSLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSDBPASSSAVE.
        /// </summary>
        public static string STR_DBSETTINGSDBPASSSAVE {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSDBPASSSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSINTEGRATEDLOAD.
        /// </summary>
        public static string STR_DBSETTINGSINTEGRATEDLOAD {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSINTEGRATEDLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSINTEGRATEDSAVE.
        /// </summary>
        public static string STR_DBSETTINGSINTEGRATEDSAVE {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSINTEGRATEDSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSREPURLLOAD.
        /// </summary>
        public static string STR_DBSETTINGSREPURLLOAD {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSREPURLLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSREPURLSAVE.
        /// </summary>
        public static string STR_DBSETTINGSREPURLSAVE {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSREPURLSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSSERVERLOAD.
        /// </summary>
        public static string STR_DBSETTINGSSERVERLOAD {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSSERVERLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSSERVERSAVE.
        /// </summary>
        public static string STR_DBSETTINGSSERVERSAVE {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSSERVERSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSUSERNAMELOAD.
        /// </summary>
        public static string STR_DBSETTINGSUSERNAMELOAD {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSUSERNAMELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DBSETTINGSUSERNAMESAVED.
        /// </summary>
        public static string STR_DBSETTINGSUSERNAMESAVED {
            get {
                return ResourceManager.GetString("STR_DBSETTINGSUSERNAMESAVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DISCOVERY_CANCELLED.
        /// </summary>
        public static string STR_DISCOVERY_CANCELLED {
            get {
                return ResourceManager.GetString("STR_DISCOVERY_CANCELLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DISCOVERY_FAILED.
        /// </summary>
        public static string STR_DISCOVERY_FAILED {
            get {
                return ResourceManager.GetString("STR_DISCOVERY_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DISCOVERY_STARTED.
        /// </summary>
        public static string STR_DISCOVERY_STARTED {
            get {
                return ResourceManager.GetString("STR_DISCOVERY_STARTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DISCOVERY_SUCCESS.
        /// </summary>
        public static string STR_DISCOVERY_SUCCESS {
            get {
                return ResourceManager.GetString("STR_DISCOVERY_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_DISCOVERY_SYSTEMS.
        /// </summary>
        public static string STR_DISCOVERY_SYSTEMS {
            get {
                return ResourceManager.GetString("STR_DISCOVERY_SYSTEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_EMAILSETTINGPORTSAVED.
        /// </summary>
        public static string STR_EMAILSETTINGPORTSAVED {
            get {
                return ResourceManager.GetString("STR_EMAILSETTINGPORTSAVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_EMAILSETTINGSENDERADRESSSAVED.
        /// </summary>
        public static string STR_EMAILSETTINGSENDERADRESSSAVED {
            get {
                return ResourceManager.GetString("STR_EMAILSETTINGSENDERADRESSSAVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_EMAILSETTINGSERVERNAMESAVED.
        /// </summary>
        public static string STR_EMAILSETTINGSERVERNAMESAVED {
            get {
                return ResourceManager.GetString("STR_EMAILSETTINGSERVERNAMESAVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERR_CHKOUT_Lenght.
        /// </summary>
        public static string STR_ERR_CHKOUT_Lenght {
            get {
                return ResourceManager.GetString("STR_ERR_CHKOUT_Lenght", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERR_DBNOTCONFIGURED.
        /// </summary>
        public static string STR_ERR_DBNOTCONFIGURED {
            get {
                return ResourceManager.GetString("STR_ERR_DBNOTCONFIGURED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERR_DNTADD_INHUSR.
        /// </summary>
        public static string STR_ERR_DNTADD_INHUSR {
            get {
                return ResourceManager.GetString("STR_ERR_DNTADD_INHUSR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERR_FREEWARELIMIT.
        /// </summary>
        public static string STR_ERR_FREEWARELIMIT {
            get {
                return ResourceManager.GetString("STR_ERR_FREEWARELIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERR_NOTFIND_ACC_BD.
        /// </summary>
        public static string STR_ERR_NOTFIND_ACC_BD {
            get {
                return ResourceManager.GetString("STR_ERR_NOTFIND_ACC_BD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ACCESSDENIED.
        /// </summary>
        public static string STR_ERROR_ACCESSDENIED {
            get {
                return ResourceManager.GetString("STR_ERROR_ACCESSDENIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ACCOUNTDELETE.
        /// </summary>
        public static string STR_ERROR_ACCOUNTDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_ACCOUNTDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ACCOUNTLOAD.
        /// </summary>
        public static string STR_ERROR_ACCOUNTLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_ACCOUNTLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ACCOUNTMOVE.
        /// </summary>
        public static string STR_ERROR_ACCOUNTMOVE {
            get {
                return ResourceManager.GetString("STR_ERROR_ACCOUNTMOVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ACCOUNTSAVE.
        /// </summary>
        public static string STR_ERROR_ACCOUNTSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_ACCOUNTSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_TRUSTEE_INTABLE.
        /// </summary>
        public static string STR_ERROR_ADD_TRUSTEE_INTABLE {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_TRUSTEE_INTABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_USER_COMP.
        /// </summary>
        public static string STR_ERROR_ADD_USER_COMP {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_USER_COMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_USER_INDC.
        /// </summary>
        public static string STR_ERROR_ADD_USER_INDC {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_USER_INDC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_USER_INROLE.
        /// </summary>
        public static string STR_ERROR_ADD_USER_INROLE {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_USER_INROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_USER_INTABLE.
        /// </summary>
        public static string STR_ERROR_ADD_USER_INTABLE {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_USER_INTABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_USER_NAME.
        /// </summary>
        public static string STR_ERROR_ADD_USER_NAME {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_USER_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CHECKIN.
        /// </summary>
        public static string STR_ERROR_CHECKIN {
            get {
                return ResourceManager.GetString("STR_ERROR_CHECKIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CHECKOUT.
        /// </summary>
        public static string STR_ERROR_CHECKOUT {
            get {
                return ResourceManager.GetString("STR_ERROR_CHECKOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CHECKOUT_DURATION.
        /// </summary>
        public static string STR_ERROR_CHECKOUT_DURATION {
            get {
                return ResourceManager.GetString("STR_ERROR_CHECKOUT_DURATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CHECKOUT_ERROR.
        /// </summary>
        public static string STR_ERROR_CHECKOUT_ERROR {
            get {
                return ResourceManager.GetString("STR_ERROR_CHECKOUT_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CHECKOUT_ERROR_PS.
        /// </summary>
        public static string STR_ERROR_CHECKOUT_ERROR_PS {
            get {
                return ResourceManager.GetString("STR_ERROR_CHECKOUT_ERROR_PS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CONNECT_DB.
        /// </summary>
        public static string STR_ERROR_CONNECT_DB {
            get {
                return ResourceManager.GetString("STR_ERROR_CONNECT_DB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_CURVERSION_BIG.
        /// </summary>
        public static string STR_ERROR_CURVERSION_BIG {
            get {
                return ResourceManager.GetString("STR_ERROR_CURVERSION_BIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ACCOUNT.
        /// </summary>
        public static string STR_ERROR_DB_ACCOUNT {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ACCOUNTDELET.
        /// </summary>
        public static string STR_ERROR_DB_ACCOUNTDELET {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ACCOUNTDELET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ACCOUNTFIND.
        /// </summary>
        public static string STR_ERROR_DB_ACCOUNTFIND {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ACCOUNTFIND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ACCOUNTLOAD.
        /// </summary>
        public static string STR_ERROR_DB_ACCOUNTLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ACCOUNTLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_AUDIT.
        /// </summary>
        public static string STR_ERROR_DB_AUDIT {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_AUDIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_AUDITSAVE.
        /// </summary>
        public static string STR_ERROR_DB_AUDITSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_AUDITSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_AUTOCHANGEPASS.
        /// </summary>
        public static string STR_ERROR_DB_AUTOCHANGEPASS {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_AUTOCHANGEPASS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_AUTOPASSWORD.
        /// </summary>
        public static string STR_ERROR_DB_AUTOPASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_AUTOPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_AUTOPASSWORDLOAD.
        /// </summary>
        public static string STR_ERROR_DB_AUTOPASSWORDLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_AUTOPASSWORDLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_CHECKIN.
        /// </summary>
        public static string STR_ERROR_DB_CHECKIN {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_CHECKIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_CHECKOUT.
        /// </summary>
        public static string STR_ERROR_DB_CHECKOUT {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_CHECKOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_CHECKOUTTO.
        /// </summary>
        public static string STR_ERROR_DB_CHECKOUTTO {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_CHECKOUTTO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_CHILDFOLDER.
        /// </summary>
        public static string STR_ERROR_DB_CHILDFOLDER {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_CHILDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_FOLDER.
        /// </summary>
        public static string STR_ERROR_DB_FOLDER {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_FOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_FOLDERDELET.
        /// </summary>
        public static string STR_ERROR_DB_FOLDERDELET {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_FOLDERDELET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_FOLDERLOAD.
        /// </summary>
        public static string STR_ERROR_DB_FOLDERLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_FOLDERLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_GETPASSWORD.
        /// </summary>
        public static string STR_ERROR_DB_GETPASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_GETPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_MANAGEDSYSTEM.
        /// </summary>
        public static string STR_ERROR_DB_MANAGEDSYSTEM {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_MANAGEDSYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_MANAGEDSYSTEMS.
        /// </summary>
        public static string STR_ERROR_DB_MANAGEDSYSTEMS {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_MANAGEDSYSTEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_MANAGEDSYSTEMSDELETE.
        /// </summary>
        public static string STR_ERROR_DB_MANAGEDSYSTEMSDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_MANAGEDSYSTEMSDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_PAMVERSION.
        /// </summary>
        public static string STR_ERROR_DB_PAMVERSION {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_PAMVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_PASSWORD.
        /// </summary>
        public static string STR_ERROR_DB_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_PASSWORDDELETE.
        /// </summary>
        public static string STR_ERROR_DB_PASSWORDDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_PASSWORDDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_PASSWORDLIST.
        /// </summary>
        public static string STR_ERROR_DB_PASSWORDLIST {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_PASSWORDLIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_PASSWORDLOAD.
        /// </summary>
        public static string STR_ERROR_DB_PASSWORDLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_PASSWORDLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ROLE.
        /// </summary>
        public static string STR_ERROR_DB_ROLE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ROLECHILD.
        /// </summary>
        public static string STR_ERROR_DB_ROLECHILD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ROLECHILD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ROLEDELETE.
        /// </summary>
        public static string STR_ERROR_DB_ROLEDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ROLEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_ROLELOAD.
        /// </summary>
        public static string STR_ERROR_DB_ROLELOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_ROLELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TASK.
        /// </summary>
        public static string STR_ERROR_DB_TASK {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TASK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TASKA.
        /// </summary>
        public static string STR_ERROR_DB_TASKA {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TASKA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TASKMS.
        /// </summary>
        public static string STR_ERROR_DB_TASKMS {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TASKMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TASKUPDATE.
        /// </summary>
        public static string STR_ERROR_DB_TASKUPDATE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TASKUPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TRUSTEE.
        /// </summary>
        public static string STR_ERROR_DB_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TRUSTEEDELETE.
        /// </summary>
        public static string STR_ERROR_DB_TRUSTEEDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TRUSTEEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TRUSTEELIST.
        /// </summary>
        public static string STR_ERROR_DB_TRUSTEELIST {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TRUSTEELIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DB_TRUSTEELOAD.
        /// </summary>
        public static string STR_ERROR_DB_TRUSTEELOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DB_TRUSTEELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBFREEWARE_LIMIT.
        /// </summary>
        public static string STR_ERROR_DBFREEWARE_LIMIT {
            get {
                return ResourceManager.GetString("STR_ERROR_DBFREEWARE_LIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSINHLOAD.
        /// </summary>
        public static string STR_ERROR_DBSINHLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSINHLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSINHSAVE.
        /// </summary>
        public static string STR_ERROR_DBSINHSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSINHSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSNAMELOAD.
        /// </summary>
        public static string STR_ERROR_DBSNAMELOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSNAMELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSNAMESAVE.
        /// </summary>
        public static string STR_ERROR_DBSNAMESAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSNAMESAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSPASSWORDLOAD.
        /// </summary>
        public static string STR_ERROR_DBSPASSWORDLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSPASSWORDLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSPASSWORDSAVE.
        /// </summary>
        public static string STR_ERROR_DBSPASSWORDSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSPASSWORDSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSREPORTLOAD.
        /// </summary>
        public static string STR_ERROR_DBSREPORTLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSREPORTLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSREPORTSAVE.
        /// </summary>
        public static string STR_ERROR_DBSREPORTSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSREPORTSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSSERVERNAMELOAD.
        /// </summary>
        public static string STR_ERROR_DBSSERVERNAMELOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSSERVERNAMELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSSERVERNAMESAVE.
        /// </summary>
        public static string STR_ERROR_DBSSERVERNAMESAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSSERVERNAMESAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSUSERNAMELOAD.
        /// </summary>
        public static string STR_ERROR_DBSUSERNAMELOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSUSERNAMELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBSUSERNAMSAVE.
        /// </summary>
        public static string STR_ERROR_DBSUSERNAMSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_DBSUSERNAMSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DBVERSION_BIG.
        /// </summary>
        public static string STR_ERROR_DBVERSION_BIG {
            get {
                return ResourceManager.GetString("STR_ERROR_DBVERSION_BIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DELETE_ROOT_FOLDER.
        /// </summary>
        public static string STR_ERROR_DELETE_ROOT_FOLDER {
            get {
                return ResourceManager.GetString("STR_ERROR_DELETE_ROOT_FOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DELETE_SYSTEM_ROLE.
        /// </summary>
        public static string STR_ERROR_DELETE_SYSTEM_ROLE {
            get {
                return ResourceManager.GetString("STR_ERROR_DELETE_SYSTEM_ROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_DELETEACCOUNT.
        /// </summary>
        public static string STR_ERROR_DELETEACCOUNT {
            get {
                return ResourceManager.GetString("STR_ERROR_DELETEACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERADDACCOUNT.
        /// </summary>
        public static string STR_ERROR_FOLDERADDACCOUNT {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERADDACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERADDCHILDFOLDER.
        /// </summary>
        public static string STR_ERROR_FOLDERADDCHILDFOLDER {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERADDCHILDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERADDROOTFOLDER.
        /// </summary>
        public static string STR_ERROR_FOLDERADDROOTFOLDER {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERADDROOTFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERDELETE.
        /// </summary>
        public static string STR_ERROR_FOLDERDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERDELETEADDACCOUNTS.
        /// </summary>
        public static string STR_ERROR_FOLDERDELETEADDACCOUNTS {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERDELETEADDACCOUNTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERLOAD.
        /// </summary>
        public static string STR_ERROR_FOLDERLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_FOLDERSAVE.
        /// </summary>
        public static string STR_ERROR_FOLDERSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_FOLDERSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_GET_DBPASSWORD.
        /// </summary>
        public static string STR_ERROR_GET_DBPASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_GET_DBPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_GETPASSWORD.
        /// </summary>
        public static string STR_ERROR_GETPASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_GETPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ICORRECT_DCNAME.
        /// </summary>
        public static string STR_ERROR_ICORRECT_DCNAME {
            get {
                return ResourceManager.GetString("STR_ERROR_ICORRECT_DCNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ICORRECT_SYSTEM_NAME.
        /// </summary>
        public static string STR_ERROR_ICORRECT_SYSTEM_NAME {
            get {
                return ResourceManager.GetString("STR_ERROR_ICORRECT_SYSTEM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_LICENSE_CODE.
        /// </summary>
        public static string STR_ERROR_LICENSE_CODE {
            get {
                return ResourceManager.GetString("STR_ERROR_LICENSE_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_LOGIN.
        /// </summary>
        public static string STR_ERROR_LOGIN {
            get {
                return ResourceManager.GetString("STR_ERROR_LOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_MENAGEDSYSTEMADD.
        /// </summary>
        public static string STR_ERROR_MENAGEDSYSTEMADD {
            get {
                return ResourceManager.GetString("STR_ERROR_MENAGEDSYSTEMADD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_MENAGEDSYSTEMDELETE.
        /// </summary>
        public static string STR_ERROR_MENAGEDSYSTEMDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_MENAGEDSYSTEMDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_MESSAGE_DELETEACCOUNT.
        /// </summary>
        public static string STR_ERROR_MESSAGE_DELETEACCOUNT {
            get {
                return ResourceManager.GetString("STR_ERROR_MESSAGE_DELETEACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_MOVE_USER_INROLE.
        /// </summary>
        public static string STR_ERROR_MOVE_USER_INROLE {
            get {
                return ResourceManager.GetString("STR_ERROR_MOVE_USER_INROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_PASSWORDSETTINGSADD.
        /// </summary>
        public static string STR_ERROR_PASSWORDSETTINGSADD {
            get {
                return ResourceManager.GetString("STR_ERROR_PASSWORDSETTINGSADD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_PASSWORDSETTINGSDELETE.
        /// </summary>
        public static string STR_ERROR_PASSWORDSETTINGSDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_PASSWORDSETTINGSDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_PASSWORDSETTINGSLOAD.
        /// </summary>
        public static string STR_ERROR_PASSWORDSETTINGSLOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_PASSWORDSETTINGSLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_PASSWORDSETTINGSSAVE.
        /// </summary>
        public static string STR_ERROR_PASSWORDSETTINGSSAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_PASSWORDSETTINGSSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_REPORTS.
        /// </summary>
        public static string STR_ERROR_REPORTS {
            get {
                return ResourceManager.GetString("STR_ERROR_REPORTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLEADDCHILDROLE.
        /// </summary>
        public static string STR_ERROR_ROLEADDCHILDROLE {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLEADDCHILDROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLEADDROOTROLE.
        /// </summary>
        public static string STR_ERROR_ROLEADDROOTROLE {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLEADDROOTROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLEADDUSER.
        /// </summary>
        public static string STR_ERROR_ROLEADDUSER {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLEADDUSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLEDELETE.
        /// </summary>
        public static string STR_ERROR_ROLEDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLEDELETEALLUSER.
        /// </summary>
        public static string STR_ERROR_ROLEDELETEALLUSER {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLEDELETEALLUSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLELOAD.
        /// </summary>
        public static string STR_ERROR_ROLELOAD {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ROLESAVE.
        /// </summary>
        public static string STR_ERROR_ROLESAVE {
            get {
                return ResourceManager.GetString("STR_ERROR_ROLESAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_SET_DBPASSWORD.
        /// </summary>
        public static string STR_ERROR_SET_DBPASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_SET_DBPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_TASKAUTOCHANGEPASSWORD.
        /// </summary>
        public static string STR_ERROR_TASKAUTOCHANGEPASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_TASKAUTOCHANGEPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_TASKS.
        /// </summary>
        public static string STR_ERROR_TASKS {
            get {
                return ResourceManager.GetString("STR_ERROR_TASKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_TO_SUPPORT.
        /// </summary>
        public static string STR_ERROR_TO_SUPPORT {
            get {
                return ResourceManager.GetString("STR_ERROR_TO_SUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_TRUSTEEDELETE.
        /// </summary>
        public static string STR_ERROR_TRUSTEEDELETE {
            get {
                return ResourceManager.GetString("STR_ERROR_TRUSTEEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_TRUSTEEMOVE.
        /// </summary>
        public static string STR_ERROR_TRUSTEEMOVE {
            get {
                return ResourceManager.GetString("STR_ERROR_TRUSTEEMOVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_WATCH_PASSWORD.
        /// </summary>
        public static string STR_ERROR_WATCH_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ERROR_WATCH_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERADDACCOUNT.
        /// </summary>
        public static string STR_FOLDERADDACCOUNT {
            get {
                return ResourceManager.GetString("STR_FOLDERADDACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERADDCHILDFOLDER.
        /// </summary>
        public static string STR_FOLDERADDCHILDFOLDER {
            get {
                return ResourceManager.GetString("STR_FOLDERADDCHILDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERADDELETE.
        /// </summary>
        public static string STR_FOLDERADDELETE {
            get {
                return ResourceManager.GetString("STR_FOLDERADDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERADDELETEALLACCOUNTS.
        /// </summary>
        public static string STR_FOLDERADDELETEALLACCOUNTS {
            get {
                return ResourceManager.GetString("STR_FOLDERADDELETEALLACCOUNTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERADDROOT.
        /// </summary>
        public static string STR_FOLDERADDROOT {
            get {
                return ResourceManager.GetString("STR_FOLDERADDROOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERLOAD.
        /// </summary>
        public static string STR_FOLDERLOAD {
            get {
                return ResourceManager.GetString("STR_FOLDERLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_FOLDERSAVE.
        /// </summary>
        public static string STR_FOLDERSAVE {
            get {
                return ResourceManager.GetString("STR_FOLDERSAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_GETPASSWORD.
        /// </summary>
        public static string STR_GETPASSWORD {
            get {
                return ResourceManager.GetString("STR_GETPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_IMPORTDISCOVERY_FAILED.
        /// </summary>
        public static string STR_IMPORTDISCOVERY_FAILED {
            get {
                return ResourceManager.GetString("STR_IMPORTDISCOVERY_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_IMPORTDISCOVERY_SUCCESS.
        /// </summary>
        public static string STR_IMPORTDISCOVERY_SUCCESS {
            get {
                return ResourceManager.GetString("STR_IMPORTDISCOVERY_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_LICENSE_EXCEPTION.
        /// </summary>
        public static string STR_LICENSE_EXCEPTION {
            get {
                return ResourceManager.GetString("STR_LICENSE_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_LOGIN.
        /// </summary>
        public static string STR_LOGIN {
            get {
                return ResourceManager.GetString("STR_LOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_MANAGEDSYSTEMDELETE.
        /// </summary>
        public static string STR_MANAGEDSYSTEMDELETE {
            get {
                return ResourceManager.GetString("STR_MANAGEDSYSTEMDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_MANAGESSYSTEMADD.
        /// </summary>
        public static string STR_MANAGESSYSTEMADD {
            get {
                return ResourceManager.GetString("STR_MANAGESSYSTEMADD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_OUTPUT.
        /// </summary>
        public static string STR_OUTPUT {
            get {
                return ResourceManager.GetString("STR_OUTPUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PAMVERSIONKEY.
        /// </summary>
        public static string STR_PAMVERSIONKEY {
            get {
                return ResourceManager.GetString("STR_PAMVERSIONKEY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PASSWORDRULEADD.
        /// </summary>
        public static string STR_PASSWORDRULEADD {
            get {
                return ResourceManager.GetString("STR_PASSWORDRULEADD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PASSWORDRULEDELETE.
        /// </summary>
        public static string STR_PASSWORDRULEDELETE {
            get {
                return ResourceManager.GetString("STR_PASSWORDRULEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PASSWORDRULELOAD.
        /// </summary>
        public static string STR_PASSWORDRULELOAD {
            get {
                return ResourceManager.GetString("STR_PASSWORDRULELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PASSWORDRULESAVE.
        /// </summary>
        public static string STR_PASSWORDRULESAVE {
            get {
                return ResourceManager.GetString("STR_PASSWORDRULESAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PRODUCT_CODE.
        /// </summary>
        public static string STR_PRODUCT_CODE {
            get {
                return ResourceManager.GetString("STR_PRODUCT_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PRODUCT_CODES.
        /// </summary>
        public static string STR_PRODUCT_CODES {
            get {
                return ResourceManager.GetString("STR_PRODUCT_CODES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_PRODUCT_NAME.
        /// </summary>
        public static string STR_PRODUCT_NAME {
            get {
                return ResourceManager.GetString("STR_PRODUCT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLEADDCHILDROLE.
        /// </summary>
        public static string STR_ROLEADDCHILDROLE {
            get {
                return ResourceManager.GetString("STR_ROLEADDCHILDROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLEADDROOT.
        /// </summary>
        public static string STR_ROLEADDROOT {
            get {
                return ResourceManager.GetString("STR_ROLEADDROOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLEADDTRUSTEE.
        /// </summary>
        public static string STR_ROLEADDTRUSTEE {
            get {
                return ResourceManager.GetString("STR_ROLEADDTRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLEDELETE.
        /// </summary>
        public static string STR_ROLEDELETE {
            get {
                return ResourceManager.GetString("STR_ROLEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLEDELETEALLTRUSTEE.
        /// </summary>
        public static string STR_ROLEDELETEALLTRUSTEE {
            get {
                return ResourceManager.GetString("STR_ROLEDELETEALLTRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLELOAD.
        /// </summary>
        public static string STR_ROLELOAD {
            get {
                return ResourceManager.GetString("STR_ROLELOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLEMOVETRUSTEE.
        /// </summary>
        public static string STR_ROLEMOVETRUSTEE {
            get {
                return ResourceManager.GetString("STR_ROLEMOVETRUSTEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ROLESAVE.
        /// </summary>
        public static string STR_ROLESAVE {
            get {
                return ResourceManager.GetString("STR_ROLESAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_STATUS_CHECKEDIN.
        /// </summary>
        public static string STR_STATUS_CHECKEDIN {
            get {
                return ResourceManager.GetString("STR_STATUS_CHECKEDIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_STATUS_CHECKEDUOT.
        /// </summary>
        public static string STR_STATUS_CHECKEDUOT {
            get {
                return ResourceManager.GetString("STR_STATUS_CHECKEDUOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_TASKAUTOCHANGEPASSWORD.
        /// </summary>
        public static string STR_TASKAUTOCHANGEPASSWORD {
            get {
                return ResourceManager.GetString("STR_TASKAUTOCHANGEPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_TRUSTEEDELETE.
        /// </summary>
        public static string STR_TRUSTEEDELETE {
            get {
                return ResourceManager.GetString("STR_TRUSTEEDELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_CHANGESTATUSCONTAINER.
        /// </summary>
        public static string SP_CHANGESTATUSCONTAINER {
            get {
                return ResourceManager.GetString("SP_CHANGESTATUSCONTAINER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_CREATEDISCOVERITEM.
        /// </summary>
        public static string SP_CREATEDISCOVERITEM {
            get {
                return ResourceManager.GetString("SP_CREATEDISCOVERITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_CREATESYSTEMTASKS.
        /// </summary>
        public static string SP_CREATESYSTEMTASKS {
            get {
                return ResourceManager.GetString("SP_CREATESYSTEMTASKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_GETDISCOVERITEM.
        /// </summary>
        public static string SP_GETDISCOVERITEM {
            get {
                return ResourceManager.GetString("SP_GETDISCOVERITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_GETDISCOVERITEMS.
        /// </summary>
        public static string SP_GETDISCOVERITEMS {
            get {
                return ResourceManager.GetString("SP_GETDISCOVERITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_GETSTATUSDISCOVER.
        /// </summary>
        public static string SP_GETSTATUSDISCOVER {
            get {
                return ResourceManager.GetString("SP_GETSTATUSDISCOVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_LOCK.
        /// </summary>
        public static string SP_LOCK {
            get {
                return ResourceManager.GetString("SP_LOCK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_UPDATETASKATTEMPTS.
        /// </summary>
        public static string SP_UPDATETASKATTEMPTS {
            get {
                return ResourceManager.GetString("SP_UPDATETASKATTEMPTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQLQUERY_ADDREPORTBROWSER.
        /// </summary>
        public static string SQLQUERY_ADDREPORTBROWSER {
            get {
                return ResourceManager.GetString("SQLQUERY_ADDREPORTBROWSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQLQUERY_ADDSQLROLEMEMBER.
        /// </summary>
        public static string SQLQUERY_ADDSQLROLEMEMBER {
            get {
                return ResourceManager.GetString("SQLQUERY_ADDSQLROLEMEMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQLQUERY_GETDISCOVER_TYPEITEMS.
        /// </summary>
        public static string SQLQUERY_GETDISCOVER_TYPEITEMS {
            get {
                return ResourceManager.GetString("SQLQUERY_GETDISCOVER_TYPEITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ACCOUNT_TYPE_FILE_PATH.
        /// </summary>
        public static string STR_ACCOUNT_TYPE_FILE_PATH {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_TYPE_FILE_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_AD_PRIVILEGED.
        /// </summary>
        public static string STR_AD_PRIVILEGED {
            get {
                return ResourceManager.GetString("STR_AD_PRIVILEGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_COMMON_ERROR_MESSAGE.
        /// </summary>
        public static string STR_COMMON_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("STR_COMMON_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_ADD_USER_TO_PAM.
        /// </summary>
        public static string STR_ERROR_ADD_USER_TO_PAM {
            get {
                return ResourceManager.GetString("STR_ERROR_ADD_USER_TO_PAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_PARENT.
        /// </summary>
        public static string STR_ERROR_PARENT {
            get {
                return ResourceManager.GetString("STR_ERROR_PARENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STR_ERROR_SEARCH_GMSA.
        /// </summary>
        public static string STR_ERROR_SEARCH_GMSA {
            get {
                return ResourceManager.GetString("STR_ERROR_SEARCH_GMSA", resourceCulture);
            }
        }
    }
}
