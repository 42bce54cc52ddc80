/*
 * A serializable snapshot of a BelveVex.Folder that can be sent to the client. Its internal
 * constructor copies the source folder's identity fields and its password policy settings. Guid,
 * Name and ParentFolder are in effect read-only: their setters discard the value, so only Load can
 * fill them. ParentFolder holds the parent's Guid rather than a nested folder object.
 */
using System;
using BelveVex;

namespace QuasaVan
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class Folder
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Guid
        {
            get { return _Guid; }
            // Assignments, including any made while deserializing, are ignored, so the value never
            // changes after Load.
            set { }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Name
        {
            get { return _Name; }
            set { }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string ParentFolder
        {
            get { return _ParentFolder; }
            set { }
        }
        /// <summary>
        /// Both policy objects are taken from the source folder in Load.
        /// </summary>
        private AutomaticallyChangePassword _AutomaticallyChangePassword;
        private PasswordSettings _PasswordSettings;

        private string _Guid = String.Empty;
        private string _Name = String.Empty;
        private string _ParentFolder = String.Empty;

        /// <summary>
        /// Load overwrites each of these defaults, so an instance built by the constructor keeps
        /// none of them.
        /// </summary>
        private bool _PasswordMaintenanceInheritanceEnabled = true;
        private bool _MaximumPasswordCheckoutDurationEnabled = true;
        private int _MaximumPasswordCheckoutDuration = 1;
        private CheckinBehavior _CheckinBehavior = CheckinBehavior.ChangePassword;
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool PasswordMaintenanceInheritanceEnabled
        {
            get { return _PasswordMaintenanceInheritanceEnabled; }
            set { _PasswordMaintenanceInheritanceEnabled = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public CheckinBehavior CheckinBehavior
        {
            get { return _CheckinBehavior; }
            set { _CheckinBehavior = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool MaximumPasswordCheckoutDurationEnabled
        {
            get { return _MaximumPasswordCheckoutDurationEnabled; }
            set { _MaximumPasswordCheckoutDurationEnabled = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int MaximumPasswordCheckoutDuration
        {
            get { return _MaximumPasswordCheckoutDuration; }
            set { _MaximumPasswordCheckoutDuration = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public AutomaticallyChangePassword AutomaticallyChangePassword
        {
            get { return _AutomaticallyChangePassword; }
            set { _AutomaticallyChangePassword = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public PasswordSettings PasswordSettings
        {
            get { return _PasswordSettings; }
            set { _PasswordSettings = value; }
        }

        /// <summary>
        /// Only this assembly can create instances, and every one comes from a BelveVex.Folder.
        /// </summary>
        internal Folder(BelveVex.Folder load)
        {
            Load(load);
        }

        /// <summary>
        /// Private fields are set directly for the three read-only members, while the policy values
        /// go through the public setters.
        /// </summary>
        private void Load(BelveVex.Folder load)
        {
            _Guid = load.Guid;
            _Name = load.Name;
            // With no parent the field stays String.Empty, which is how a top-level folder shows
            // up on the client.
            if (load.ParentFolder != null)
                _ParentFolder = load.ParentFolder.Guid;
            PasswordMaintenanceInheritanceEnabled = load.PasswordMaintenanceInheritanceEnabled;
            CheckinBehavior = load.CheckinBehavior;
            MaximumPasswordCheckoutDurationEnabled = load.MaximumPasswordCheckoutDurationEnabled;
            MaximumPasswordCheckoutDuration = load.MaximumPasswordCheckoutDuration;
            AutomaticallyChangePassword = load.AutomaticallyChangePassword;
            PasswordSettings = load.PasswordSettings;
        }
    }
}
