using System;
using System.Diagnostics;
using QuasaVan;

namespace BelveVex
{
    /// <summary>
    /// Category of an audit entry, stored with it as a number. The model also names it AuditTables,
    /// LogSourceType, AffectedObjectType and AUDIT_ENTRY_TYPE.
    /// </summary>
    public enum AuditState
    {
        REPORTS = 0,
        FOLDERS = 1,
        ROLES = 2,
        PasswordRule = 3,
        ManagedSystem = 4,
        Other = 5,
        UserAccount = 6,
        AUDIT_EDIT = 7,
        AUDIT_CHECKOUT_PASS = 8,
        AUDIT_CHECKIN_PASS = 9,
        AUDIT_VIEW_PASS = 10,
        AUTO_PASS_CHANGE = 11
    }

    /// <summary>
    /// Writes the audit trail (the model also names it EventLogManager and Logger).
    /// </summary>
    public static class AuditLog
    {
        public static void Log(string user, string text, bool success, string reason, string objectGuid, AuditState category)
        {
            AUDIT_ENTRY entry = new AUDIT_ENTRY();
            entry.timestamp = DateTime.UtcNow;
            entry.username = user;
            entry.operationtext = text;
            entry.success = success;
            entry.checkout_reason = reason;
            DataBaseManager.SaveAudit(entry, objectGuid, category);
        }

        public static void Add(string user, string text, bool success, string reason, string objectGuid, AuditState category)
        {
            Log(user, text, success, reason, objectGuid, category);
        }

        public static void LogEvent(string user, string text, bool success, string reason, string objectGuid, AuditState category)
        {
            Log(user, text, success, reason, objectGuid, category);
        }

        public static void Write_History_Event(string user, string text, bool success, string reason, string objectGuid, AuditState category)
        {
            Log(user, text, success, reason, objectGuid, category);
        }

        /// <summary>
        /// Diagnostic log of an error.
        /// </summary>
        public static void Error(string text)
        {
            Trace.TraceError(text);
        }
    }
}
