using System.IO;
using System.Windows.Forms;
using EllaVanLib.TaskScheduler;

// The scheduled task that runs the product's ProvidersTool (beside this program) as the configured account:
// it carries out the pending password tasks. Reset removes it.
internal sealed class CredentialService : IWizardValidator
{
    /// <summary>
    /// This always returns true. A failure can only come out as an exception from CreateJob.
    /// </summary>
    public bool InstallTask(string user, string password)
    {
        CScheduledTaskMaster.SetJobName(Program.MessageCaption);
        CScheduledTaskMaster.CreateJob(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), StringDecoder.Decode(-1707844326)), user, password);
        return true;
    }

    /// <summary>
    /// The job name is set first in both methods, so the job that is removed is the one InstallTask
    /// created.
    /// </summary>
    public void Reset()
    {
        CScheduledTaskMaster.SetJobName(Program.MessageCaption);
        CScheduledTaskMaster.DeleteJob();
    }
}
