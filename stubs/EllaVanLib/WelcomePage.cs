// The first page of the vendor's database upgrade wizard.
namespace EllaVanLib.ConfigureDBWizard.Pages
{
    public class WelcomePage : InternalWizardPage
    {
        public WelcomePage()
        {
            Name = "WelcomeWizardPage";
            System.Windows.Forms.Label text = AddLabel("MessageSub", 20, 60);
            SetActive += (s, e) => text.Text = "This wizard upgrades the database of " + GetWizard().ProdName + ". Click Next to continue.";
        }
    }
}
