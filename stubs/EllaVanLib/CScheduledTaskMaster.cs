// Stand-in for the Windows Task Scheduler: a job is kept on this machine as the values "Program", "User" and "Password"
// (not encrypted) of HKLM\SOFTWARE\EllaVan\TaskScheduler\<job name>; nothing runs it. ScheduledTasks reads the user, whatever machine it is given.
using Microsoft.Win32;

namespace EllaVanLib.TaskScheduler
{
    public static class CScheduledTaskMaster
    {
        internal const string Jobs = @"SOFTWARE\EllaVan\TaskScheduler\";

        private static string jobName;

        public static void SetJobName(string name)
        {
            jobName = name;
        }

        public static void CreateJob(string program, string user, string password)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Jobs + jobName))
            {
                key.SetValue("Program", program);
                key.SetValue("User", user);
                key.SetValue("Password", password);
            }
        }

        public static void DeleteJob()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Jobs + jobName, false);
        }
    }

    public class ScheduledTasks
    {
        public ScheduledTasks(string machineName)
        {
        }

        public string[] GetTaskNames()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CScheduledTaskMaster.Jobs))
            {
                return key == null ? new string[0] : key.GetSubKeyNames();
            }
        }

        public Task OpenTask(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CScheduledTaskMaster.Jobs + name))
            {
                return new Task((string)key.GetValue("User"));
            }
        }
    }

    public class Task
    {
        internal Task(string accountName)
        {
            AccountName = accountName;
        }

        public string AccountName { get; private set; }

        public void Close()
        {
        }
    }
}
