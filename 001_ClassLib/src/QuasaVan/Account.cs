/*
 * Turns a loaded BelveVex account into a serializable data contract. The internal constructor
 * reads each property of the loaded account, replaces the parent folder object with its GUID and
 * looks up the account type's display name in a supplied list of types.
 */
using System;
using System.Collections.Generic;
using BelveVex;

namespace QuasaVan
{
    /// <summary>
    /// DataContractSerializer writes only members marked DataMember and skips the constructor on
    /// deserialization, so AccountNameType and ParentFolder come back exactly as serialized.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class Account
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Guid { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountType { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountNameType { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string ParentFolder { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool IsCheckedOut { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string ManagerEMail { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Description { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool PasswordMaintenanceInheritanceEnabled { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public CheckinBehavior CheckinBehavior { get; set; }
        /// <summary>
        /// This flag and the duration below are stored separately, so a duration value is kept even
        /// when the limit is disabled.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool MaximumPasswordCheckoutDurationEnabled { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int MaximumPasswordCheckoutDuration { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public AutomaticallyChangePassword AutomaticallyChangePassword { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public PasswordSettings PasswordSettings { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public ManagedSystems ManagedSystems { get; set; }

        /// <summary>
        /// Snapshot of a loaded account; AccountNameType is the display name of its account type (empty if the type is unknown).
        /// </summary>
        internal Account(BelveVex.Account load, List<ACCOUNT_TYPE> accountTypes)
        {
            Guid = load.Guid;
            Name = load.Name;
            AccountType = load.AccountType;
            // Find returns the first type whose GUID equals load.AccountType; a null DisplayName
            // on that match becomes an empty string.
            AccountNameType = accountTypes.Find(t => t.GUID == load.AccountType).DisplayName ?? string.Empty;
            // Only the folder's GUID is stored, and ParentFolder stays null when the account has
            // no parent folder.
            if (load.ParentFolder != null)
                ParentFolder = load.ParentFolder.Guid;
            IsCheckedOut = load.IsCheckedOut;
            ManagerEMail = load.ManagerEMail;
            Description = load.Description;
            PasswordMaintenanceInheritanceEnabled = load.PasswordMaintenanceInheritanceEnabled;
            // These BelveVex-typed values are assigned directly, so serializing this object also
            // requires their types to be serializable.
            CheckinBehavior = load.CheckinBehavior;
            MaximumPasswordCheckoutDurationEnabled = load.MaximumPasswordCheckoutDurationEnabled;
            MaximumPasswordCheckoutDuration = load.MaximumPasswordCheckoutDuration;
            AutomaticallyChangePassword = load.AutomaticallyChangePassword;
            PasswordSettings = load.PasswordSettings;
            ManagedSystems = load.ManagedSystems;
        }
    }
}
