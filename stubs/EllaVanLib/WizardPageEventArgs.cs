// Arguments of a wizard page's Next/Back event: Cancel stays on the page, NewPage names the page to go to.
using System.ComponentModel;

namespace EllaVanLib.ConfigureDBWizard
{
    public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);

    public class WizardPageEventArgs : CancelEventArgs
    {
        public string NewPage { get; set; }
    }
}
