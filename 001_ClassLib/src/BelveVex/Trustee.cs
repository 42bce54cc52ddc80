/*
 * Keeps a role member's name, SID, group flag and description, which only the internal constructor
 * sets; the serialized properties have setters that discard any value, so deserializing cannot
 * change them. Move and Delete use the AdminUser given at construction: it checks edit permission
 * on the roles involved, DataBaseManager stores the change, and an entry is written to the audit
 * log under that admin's logon name.
 */
using System;
using System.Runtime.Serialization;
using QuasaVan;
using QuasaVan.Properties;

namespace BelveVex
{
    /// <summary>
    /// A user or group (DOMAIN\name) that is a member of a role.
    /// </summary>
    [DataContract]
    public class Trustee : ITrustee
    {
        string _Name;
        string _Sid;
        bool _IsGroup;
        Role _Role;
        string _Description;
        AdminUser adminUser;

        internal Trustee(string name, string sid, bool isGroup, Role role, string description, AdminUser AdminConnection)
        {
            _Name = name;
            _Sid = sid;
            _IsGroup = isGroup;
            _Role = role;
            _Description = description;
            adminUser = AdminConnection;
        }

        [DataMember]
        public string Name { get { return _Name; } set { } }

        [DataMember]
        public string Sid { get { return _Sid; } set { } }

        [DataMember]
        public bool IsGroup { get { return _IsGroup; } set { } }

        [DataMember]
        public string Description { get { return _Description; } set { } }

        public Role Role { get { return _Role; } }

        /// <summary>
        /// Moves the trustee to another role.
        /// </summary>
        public void Move(Role DestinationRole)
        {
            // Moving needs edit rights on both the current role and the destination, and both
            // checks run before anything changes.
            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_TRUSTEEMOVE, Name, Resources.STR_ERROR_ACCESSDENIED), Role.Guid);
            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_TRUSTEEMOVE, Name, Resources.STR_ERROR_ACCESSDENIED), DestinationRole.Guid);
            // The role is replaced before SaveTrustee, so the stored record names the destination
            // role.
            _Role = DestinationRole;
            DataBaseManager.SaveTrustee(this, true, adminUser);
            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_ROLEMOVETRUSTEE, Name, DestinationRole.Name), true, "", DestinationRole.Guid, AuditState.ROLES);
        }

        /// <summary>
        /// Removes the trustee from its role.
        /// </summary>
        public void Delete()
        {
            adminUser.CheckRoleEditPermissions(string.Format(Resources.STR_ERROR_TRUSTEEDELETE, Name, Resources.STR_ERROR_ACCESSDENIED), Role.Guid);
            // The record is found by role Guid and SID, not by name; this object keeps its role
            // afterwards, so the audit line can still name it.
            DataBaseManager.DeleteTrustee(Role.Guid, Sid);
            AuditLog.Log(adminUser.LogInName, string.Format(Resources.STR_TRUSTEEDELETE, Name, Role.Name), true, "", Role.Guid, AuditState.ROLES);
        }
    }
}
