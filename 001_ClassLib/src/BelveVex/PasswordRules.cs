/*
 * Reads the stored password rules and creates new ones for the acting user, running an AdminUser
 * access check before either.
 */
using System;
using System.Collections.Generic;
using QuasaVan.Properties;
using QuasaVan;
using AuthParams = BelveVex.AdminUser;
using EventLogManager = BelveVex.AuditLog;
using LogSourceType = BelveVex.AuditState;
using System.Runtime.Serialization;

namespace BelveVex
{
    [DataContract]
    public class PasswordRules : IPasswordRules 
    {
        AuthParams CurrentUser; 

        internal PasswordRules(AuthParams currentUser)
        {
            CurrentUser = currentUser;
        }

        [DataMember]
        public IEnumerable<PasswordSettings> Rules
        {
            // Each read repeats the access check and a fresh database query, so results are never
            // cached; the setter ignores any value.
            get
            {
                IEnumerable<PasswordSettings> result;
                try
                {
                    CurrentUser.checkAccess(string.Empty, string.Empty);
                    result = DataBaseManager.FindPasswordSettings(string.Empty, CurrentUser);
                }
                catch (Exception)
                {
                    throw;
                }
                return result;
            }
            set
            {                
            }

        }

        public void Add(string name, out PasswordSettings PasswordRule)
        {
            // A null or empty name gives a null rule and skips the access check, the save and the
            // log entry.
            if (String.IsNullOrEmpty(name))
            {
                PasswordRule = null;
                return;
            }

            CurrentUser.checkAccess(string.Format(Resources.STR_ERROR_PASSWORDSETTINGSADD, name, Resources.STR_ERROR_ACCESSDENIED), string.Empty);

            // New rules start at length 10, with every kind allowed in all three parts and all
            // minimums at zero; they are saved with the flag false, while PasswordSettings.Save
            // passes true.
            PasswordRule = new PasswordSettings(name, 10, CurrentUser);

            DataBaseManager.SavePasswordSettings(PasswordRule, false);
            EventLogManager.LogEvent(CurrentUser.getAuthMetod(), string.Format(Resources.STR_PASSWORDRULEADD, name), true, "", PasswordRule.Guid, LogSourceType.PasswordRule);
        }
    }
}
