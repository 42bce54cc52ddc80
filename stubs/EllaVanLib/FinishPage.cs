// The last page of the vendor's configuration wizard: success or failure (Wizard.ExFlag, Wizard.ExMessage).
namespace EllaVanLib.ConfigureDBWizard.Pages
{
    public class FinishPage : InternalWizardPage
    {
        public string TopLabelTextSuccess = "The database has been configured.";

        public string TopLabelTextFailure = "The database has not been configured.";

        public string FirstMessage = string.Empty;

        public FinishPage()
        {
            Name = WizardPages.ConfigurineSolutionWizardPage.ToString();
            System.Windows.Forms.Label top = AddLabel("MessageSub", 20, 40);
            System.Windows.Forms.Label message = AddLabel("FirstMessage", 70, 200);
            SetActive += (s, e) =>
            {
                bool failed = Wizard.ExFlag || !GetWizard().Success;
                top.Text = failed ? TopLabelTextFailure : TopLabelTextSuccess;
                message.Text = failed ? Wizard.ExMessage : FirstMessage;
                SetWizardButtons(WizardButtons.Finish);
            };
        }
    }
}
