/*
 * Represents one managed system as a serializable record of name, description, its own id and its
 * parent's id, and can delete itself. Delete runs an object-level access check for the acting
 * user, removes the system through DataBaseManager, then writes an audit entry tagged as a
 * managed-system event.
 */
using System;
using System.Runtime.Serialization;
using QuasaVan.Properties;
using QuasaVan;
using AuthParams = BelveVex.AdminUser;
using EventLogManager = BelveVex.AuditLog;
using LogSourceType = BelveVex.AuditState;

namespace BelveVex
{
    [DataContract]
    public class ManagedSystem : IManagedSystem
    {
        AuthParams CurrentUser;
        string _Guid = string.Empty;
        string _Name = string.Empty;
        string _ParentGuid = string.Empty;
        string _description = string.Empty;

        /// <summary>
        /// Used for a new system: a fresh GUID string becomes its id, while the parent id is stored
        /// as given.
        /// </summary>
        internal ManagedSystem(string name, string guidParent, string description, AuthParams currentUser)
        {
            _Name = name;
            _ParentGuid = guidParent;
            _description = description;
            _Guid = System.Guid.NewGuid().ToString();
            CurrentUser = currentUser;
        }
        /// <summary>
        /// Keeps the caller's id instead of generating one.
        /// </summary>
        internal ManagedSystem(string name, string guidParent, string guid, string description, AuthParams currentUser)
        {
            _Name = name;
            _ParentGuid = guidParent;
            _Guid = guid;
            CurrentUser = currentUser;
            _description = description;
        }
        /// <summary>
        /// The empty setter keeps the value fixed at construction; the Name and description setters
        /// behave the same way.
        /// </summary>
        [DataMember]
        public string Guid
        {
            get { return _Guid; }
            set { }
        }
        internal string ParentGuid
        {
            get { return _ParentGuid; }
        }
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { }
        }
        [DataMember]
        public string description
        {
            get { return _description; }
            set { }
        }

        public void Delete()
        {
            // An empty id returns at once, before any access check, delete or log entry.
            if (String.IsNullOrEmpty(Guid))
                return;
            CurrentUser.checkObjectAccess(string.Format(Resources.STR_ERROR_MENAGEDSYSTEMDELETE, Name, Resources.STR_ERROR_ACCESSDENIED), Guid);
            DataBaseManager.DeleteManagedSystem(Guid);
            EventLogManager.LogEvent(CurrentUser.getAuthMetod(), String.Format(Resources.STR_MANAGEDSYSTEMDELETE, Name), true, "", this.Guid, LogSourceType.ManagedSystem);
        }
    }
}
