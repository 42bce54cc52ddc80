// The first page of the vendor's configuration wizard: what the wizard is about to do.
namespace EllaVanLib.ConfigureDBWizard.Pages
{
    public class IntroductionPage : InternalWizardPage
    {
        public IntroductionPage()
        {
            Name = "IntroductionWizardPage";
            System.Windows.Forms.Label text = AddLabel("MessageSub", 20, 60);
            SetActive += (s, e) => text.Text = "This wizard configures the database of " + GetWizard().ProdName + ". Click Next to continue.";
        }
    }
}
