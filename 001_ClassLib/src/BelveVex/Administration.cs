/*
 * Bundles the database, password-rule and SMTP settings objects for one admin user into a
 * data-contract type, building all three from that user when constructed. It also declares role
 * assignments identified by a stored guid string.
 */
using System;
using System.Runtime.Serialization;
namespace BelveVex
{
    [DataContract]
    public class Administration : IAdministration
    {
        DBSettings _DBSettings;
        PasswordRules _PasswordRules;        
        SMTPSettings _SMTPSettings;        
        AdminUser CurrentUser;
        /// <summary>
        /// Each settings object receives the same user, so they and this instance share that user.
        /// </summary>
        internal Administration( AdminUser currentUser)
        {
            CurrentUser= currentUser;
            _DBSettings = new DBSettings(CurrentUser);
            _PasswordRules = new PasswordRules(CurrentUser);
            _SMTPSettings = new SMTPSettings(CurrentUser);
        }
        
        /// <summary>
        /// The setter replaces the constructor-built object with whatever is assigned, which need
        /// not come from CurrentUser.
        /// </summary>
        [DataMember]
        public DBSettings DBSettings{get{return _DBSettings;} set{_DBSettings = value;}}
        public IServers GetServers()
        {
            throw new Exception("Not Implemented");
        }                
        [DataMember]
        public PasswordRules PasswordRules { get { return _PasswordRules; }set{}}
        [DataMember]
        public SMTPSettings SMTPSettings { get { return _SMTPSettings; } set { _SMTPSettings = value; } }
    }
}

namespace BelveVex
{
    public partial class Approvals : IApprovals
    {
    }

    public partial class AssignedRoles : IAssignedRoles
    {
        /// <summary>
        /// The only constructor overwrites this with its argument, null included.
        /// </summary>
        string guid = string.Empty;
        internal AssignedRoles(string guid)
        {
            this.guid = guid;
        }
        internal string Guid()
        {
            return guid;
        }
    }
            
}
