namespace BelveVex
{
    /// <summary>
    /// What a task works on (the model also names it ProcessOperation and MANAGED_SYSTEM_EVENT_CATEGORY).
    /// </summary>
    public enum ManagedObjectType
    {
        Account = 0,
        Password = 1,
        AUTOMATION_TASKS = 2,
        Modify = Account,
        AutoChange = Password
    }

    /// <summary>
    /// State of a task (the model also names it ProcessState and MANAGED_SYSTEM_EVENT_TYPE).
    /// </summary>
    public enum TaskReason
    {
        UpdateDatabase = 0,
        Changed = 1,
        Forced = 2,
        Pending = UpdateDatabase,
        Error = Changed,
        Locked = Forced,
        REQUEST_CREATED = Pending,
        REMOTE_PASSWORD_CHANGE_REQUEST = Pending
    }
}
