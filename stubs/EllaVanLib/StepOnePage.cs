// The vendor wizard's choice of the SQL Server: install SQL Server Express (Wizard.SelrbInstall) or use an existing one (Wizard.SelrbExisting).
using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib.ConfigureDBWizard.Pages
{
    public class StepOnePage : InternalWizardPage
    {
        public StepOnePage() : this(string.Empty, "Install Microsoft SQL Server Express", "Use an existing Microsoft SQL Server")
        {
        }

        public StepOnePage(string message, string installText, string existingText)
        {
            Name = "DBSelectWizardPage";
            AddLabel("MessageSub", 20, 40).Text = message.Length > 0 ? message : "Select the SQL Server that will keep the database.";
            RadioButton install = new RadioButton { Text = installText, Location = new Point(40, 70), Width = 430 };
            RadioButton existing = new RadioButton { Text = existingText, Location = new Point(40, 100), Width = 430 };
            Controls.Add(install);
            Controls.Add(existing);
            SetActive += (s, e) => { install.Checked = Wizard.SelrbInstall; existing.Checked = !Wizard.SelrbInstall; };
            WizardNext += (s, e) => { Wizard.SelrbInstall = install.Checked; Wizard.SelrbExisting = existing.Checked; };
        }
    }
}
