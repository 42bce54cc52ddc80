/*
 * Shared wizard helpers: these build a Wizard with the program's caption and retry settings,
 * create a finish page with its success and failure texts, and confirm closing.
 */
using EllaVanLib.ConfigureDBWizard;
using EllaVanLib.ConfigureDBWizard.Pages;
using WizardPage = EllaVanLib.ConfigureDBWizard.WizardPage;
using MessageBox = System.Windows.Forms.MessageBox;

internal static class WizardHelper
{
    public static Wizard BuildAndInitializeWizard(object owner)
    {
        return new Wizard(owner, Program.MessageCaption, Program.MaxAttempts, Program.RetryDelay,
            false, false, Program.MessageCaption, true);
    }

    public static WizardPage CreateFinishPage()
    {
        var finishPage = new FinishPage();
        finishPage.TopLabelTextSuccess = Resources2.GetResourceString35();
        finishPage.TopLabelTextFailure = Resources2.GetResourceString36();
        finishPage.FirstMessage = Resources2.GetResourceString17();
        return finishPage;
    }

    /// <summary>
    /// Asks for confirmation only when Finish was not clicked, with No as the default button. No
    /// cancels the close and Yes lets it go on; after Finish the close is never stopped.
    /// </summary>
    public static void HandleWizardFormClosing(Wizard wizard, System.Windows.Forms.FormClosingEventArgs e)
    {
        if (!wizard.isClickFinish)
        {
            if (MessageBox.Show(Resources2.GetResourceString64(), Resources2.GetResourceString46(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
            {
                e.Cancel = true;
                return;
            }

            e.Cancel = false;
        }
    }
}
