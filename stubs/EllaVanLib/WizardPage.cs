// A page of the vendor's configuration wizard: the wizard raises SetActive when it shows the page
// (Cancel skips it) and WizardNext/WizardBack when the user leaves it.
using System.ComponentModel;
using System.Windows.Forms;

namespace EllaVanLib.ConfigureDBWizard
{
    public class WizardPage : UserControl
    {
        public event CancelEventHandler SetActive;

        public event WizardPageEventHandler WizardNext;

        public event WizardPageEventHandler WizardBack;

        internal void OnSetActive(CancelEventArgs e)
        {
            if (SetActive != null) SetActive(this, e);
        }

        internal void OnWizardNext(WizardPageEventArgs e)
        {
            if (WizardNext != null) WizardNext(this, e);
        }

        internal void OnWizardBack(WizardPageEventArgs e)
        {
            if (WizardBack != null) WizardBack(this, e);
        }
    }
}
