/*
 * Lists and creates the managed systems under one parent id, acting for the user it was built
 * with. Load and the Systems setter both fill the list from DataBaseManager. Add checks access,
 * reads the parent Account for its name, saves a new ManagedSystem whose parent is this id, and
 * logs it.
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
    public class ManagedSystems : IManagedSystems
    {
        AuthParams CurrentUser; 
        IEnumerable<ManagedSystem> _Systems;
        string _guid = string.Empty;

        internal ManagedSystems(string guid, AuthParams curentUser)
        {
            _guid = guid;
            CurrentUser = curentUser;
        }
        public ManagedSystems()
        {
        }
        internal string Guid
        {
            get { return _guid; }
            set { }
        }
        public void Load()
        {
            _Systems = DataBaseManager.FindManagedSystems(Guid, CurrentUser);
        }

        [DataMember]
        public IEnumerable<ManagedSystem> Systems 
        {
            get
            {
                return _Systems;
            }
            // Any assigned value is ignored; setting the property reloads the list for this id and
            // user instead.
            set
            {
                _Systems = DataBaseManager.FindManagedSystems(Guid, CurrentUser);
            }
        }

        public ManagedSystem Add(string name, string description)
        {
            ManagedSystem result = null;
            // Backslashes are stripped first, so a name made only of backslashes ends up empty and
            // Add returns null with nothing saved; a null name stays null.
            name = name?.Replace("\\", string.Empty);
            if (String.IsNullOrEmpty(name))
                return result;

            CurrentUser.checkObjectAccess(string.Format(Resources.STR_ERROR_MENAGEDSYSTEMADD, name, Resources.STR_ERROR_ACCESSDENIED), string.Empty);
            Account account = new Account(Guid, CurrentUser);
            account.Load();
            // The new system is saved but not added to Systems; it appears there after the next
            // Load.
            result = new ManagedSystem(name, Guid, description, CurrentUser);
            DataBaseManager.SaveManagedSystem(result);
            EventLogManager.LogEvent(CurrentUser.getAuthMetod(), String.Format(Resources.STR_MANAGESSYSTEMADD, name, account.Name), true, "", result.Guid, LogSourceType.ManagedSystem);
            return result;
        }

    }
}
