/*
 * A WCF service whose constructor builds a PrivilegedAccountManager for the calling user and whose
 * task methods delegate to it. The default constructor reads the HTTP session's newness and the
 * caller's WCF identity name, then builds the manager while impersonating the hosting identity.
 * Most failures are rethrown as FaultException<Exception> carrying the original message, so the
 * client sees the text rather than a generic fault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using EllaVanLib;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using BelveVex;
using QuasaVan.Properties;
using System.Web.Hosting;
using System.ServiceModel.Activation;
using System.Web;

namespace QuasaVan
{
    /// <summary>
    /// Required mode is what lets initialize reach HttpContext.Current.Session; without ASP.NET
    /// compatibility HttpContext.Current is null inside a WCF call.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode
    = AspNetCompatibilityRequirementsMode.Required)]
    public class BelveVexTool : IBelveVexTool
    {
        /// <summary>
        /// Set once by whichever constructor runs; GetTasks and ComplitedSystems go through it.
        /// </summary>
        PrivilegedAccountManager PAM;
        public BelveVexTool()
        {
            initialize();
        }
        /// <summary>
        /// Builds the manager from a given name with isNewSession false, skipping the HTTP session,
        /// the WCF context and impersonation.
        /// </summary>
        public BelveVexTool(string Name)
        {
            PAM = new PrivilegedAccountManager(Name, false);
        }

        /// <summary>
        /// Unlike the task methods, this neither uses PAM nor wraps errors, so database exceptions
        /// reach WCF unchanged.
        /// </summary>
        public int GetAccountCount()
        {
            return DataBaseManager.GetAccountCount();
        }
        private void initialize()
        {
            try
            {
                bool isNewSession = HttpContext.Current.Session.IsNewSession;
                // The manager is created under the application pool identity; the caller survives
                // only as the name string passed in.
                using (HostingEnvironment.Impersonate())
                {
                    PAM = new PrivilegedAccountManager(OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name, isNewSession);
                }
            }
            // Workaround to ensure fault message reaches the user
            catch (Exception ex)
            {
                // A missing session or security context lands here as well and becomes a fault
                // with the same message.
                throw new FaultException<Exception>(ex, ex.Message);
            }
        }
        private void VerifyDB()
        {
            try
            {
                DataBaseManager.CheckServerStatus();
            }
            catch (Exception ex)
            {
                // EllaVanException messages are passed through as they are; any other error is
                // inserted into the STR_ERROR_CONNECT_DB format string.
                if (ex is EllaVanException)
                    throw new FaultException(ex.Message);
                else
                    throw new FaultException(String.Format(Resources.STR_ERROR_CONNECT_DB, ex.Message));
            }
        }

        #region call from SL application
        // This method is called from browser application.
        public List<SystemTask> GetTasks()
        {
            try
            {
                return PAM.GetTasks();
            }
            // Workaround to ensure fault message reaches the user
            catch (Exception ex)
            {
                throw new FaultException<Exception>(ex, ex.Message);
            }
        }
        public void ComplitedSystems(string AccountName, List<string> ComplitedSystems)
        {
            try
            {
                PAM.ComplitedSystems(AccountName, ComplitedSystems);
            }
            // Workaround to ensure fault message reaches the user
            catch (Exception ex)
            {
                throw new FaultException<Exception>(ex, ex.Message);
            }
        }
        #endregion
    }
}
