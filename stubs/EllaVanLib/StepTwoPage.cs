// The vendor wizard's prerequisites page. Installing SQL Server Express is not possible here: with that choice the page
// says so and Wizard.InstallSuccess stays false.
namespace EllaVanLib.ConfigureDBWizard.Pages
{
    public class StepTwoPage : InternalWizardPage
    {
        public StepTwoPage()
        {
            Name = "PrereqWizardPage";
            System.Windows.Forms.Label text = AddLabel("MessageSub", 20, 60);
            SetActive += (s, e) => text.Text = Wizard.SelrbInstall
                ? "Microsoft SQL Server Express cannot be installed by this wizard. Install it, then click Next."
                : "The database will be kept on an existing Microsoft SQL Server. Click Next to enter its settings.";
        }
    }
}
