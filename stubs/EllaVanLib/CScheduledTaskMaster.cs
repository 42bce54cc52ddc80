// Stand-in for the Windows Task Scheduler: a job is kept on this machine as the values "Program" and "User"
// of HKLM\SOFTWARE\EllaVan\TaskScheduler\<job name>; nothing runs it.
using Microsoft.Win32;

namespace EllaVanLib.TaskScheduler
{
    public static class CScheduledTaskMaster
    {
        private const string Jobs = @"SOFTWARE\EllaVan\TaskScheduler\";

        private static string jobName;

        public static void SetJobName(string name)
        {
            jobName = name;
        }

        public static void CreateJob(string program, string user)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Jobs + jobName))
            {
                key.SetValue("Program", program);
                key.SetValue("User", user);
            }
        }

        public static void DeleteJob()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Jobs + jobName, false);
        }
    }
}
