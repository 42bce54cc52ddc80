/*
 * Keeps an owner's automatic password-change schedule as a data contract and moves it to and from
 * the database through DataBaseManager, keyed by the owner id and admin user given at
 * construction. Load overwrites the properties only when a stored record exists. Save writes the
 * current properties back and tells the database layer whether a record was already there.
 */
using System;
using System.Runtime.Serialization;
using QuasaVan;

namespace BelveVex
{
    /// <summary>
    /// Automatic password change settings of an account or a folder: every Day days, or on day Day of the month,
    /// at ChangeTime (time of day in ticks).
    /// </summary>
    [DataContract]
    public class AutomaticallyChangePassword : IAutomaticallyChangePassword
    {
        string ownerGuid;
        AdminUser adminUser;

        internal AutomaticallyChangePassword(string ownerGuid, AdminUser AdminConnection)
        {
            this.ownerGuid = ownerGuid;
            adminUser = AdminConnection;
            Guid = ownerGuid;
            Day = 1;
        }

        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public long ChangeTime { get; set; }

        [DataMember]
        public int Day { get; set; }

        [DataMember]
        public AutomaticallyChangeType Type { get; set; }

        public void Load()
        {
            AutomaticallyChangePassword stored = DataBaseManager.LoadAccountAutomaticalChangePassword(ownerGuid, adminUser);
            // With no stored record the defaults stay: Enabled false, ChangeTime 0, Day 1, and
            // Guid equal to the owner id.
            if (stored != null)
                LoadFromDatabase(stored.Guid, stored.Enabled, stored.ChangeTime, stored.Day, stored.Type);
        }

        public void Save()
        {
            // The flag is true when loading by the owner id finds a record, so each Save reads the
            // database once before it writes.
            DataBaseManager.SaveAccountAutomaticalChangePassword(this, DataBaseManager.LoadAccountAutomaticalChangePassword(ownerGuid, adminUser) != null);
        }

        internal void LoadFromDatabase(string guid, bool enabled, double changeTime, int day, AutomaticallyChangeType type)
        {
            Guid = guid;
            Enabled = enabled;
            // The cast drops any fraction, so 36000000000.9 becomes 36000000000.
            ChangeTime = (long)changeTime;
            Day = day;
            Type = type;
        }
    }
}
