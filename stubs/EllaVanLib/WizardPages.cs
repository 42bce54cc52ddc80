// Names of the vendor wizard's pages that the pages navigate to by enum.
namespace EllaVanLib.ConfigureDBWizard
{
    public enum WizardPages
    {
        ConfigurineSolutionWizardPage
    }
}
