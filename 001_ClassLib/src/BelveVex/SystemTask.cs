using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuasaVan;

namespace BelveVex
{
    /// <summary>
    /// The managed systems on which the password of an account is still to be set.
    /// </summary>
    [DataContract]
    public class SystemTask
    {
        Account account;
        AdminUser adminUser;
        Dictionary<string, string> systems = new Dictionary<string, string>();

        internal SystemTask(Account account, AdminUser AdminConnection)
        {
            this.account = account;
            adminUser = AdminConnection;
        }

        internal string AccountGuid { get { return account.Guid; } }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string AccountType { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public List<string> Systems
        {
            get { return new List<string>(systems.Values); }
            set { }
        }

        internal void AddSystem(string systemGuid, string systemName)
        {
            systems[systemGuid] = systemName;
        }

        /// <summary>
        /// Reads the account's name, type and current password.
        /// </summary>
        internal void Load()
        {
            account.Load();
            Name = account.Name;
            AccountType = account.AccountType;
            Password = Converter.SecurityStringToString(account.GetCurrentPasswordTask());
        }

        /// <summary>
        /// Marks the task done on every system but those that failed.
        /// </summary>
        public void ComplitedSystems(List<string> failedSystems)
        {
            foreach (KeyValuePair<string, string> system in systems)
            {
                if (!failedSystems.Contains(system.Value))
                    DataBaseManager.UpdateUserActivity(system.Key, ManagedObjectType.AUTOMATION_TASKS, TaskReason.Pending, TaskReason.Forced, DateTime.Now.ToUniversalTime());
            }
        }
    }
}
