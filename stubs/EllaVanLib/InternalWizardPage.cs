// A wizard page shown inside the wizard's frame; it reaches its wizard and sets the wizard's buttons.
using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib.ConfigureDBWizard
{
    public class InternalWizardPage : WizardPage
    {
        public InternalWizardPage()
        {
            Size = new Size(497, 335);
        }

        protected Wizard GetWizard()
        {
            return (Wizard)FindForm();
        }

        protected void SetWizardButtons(WizardButtons buttons)
        {
            GetWizard().SetWizardButtons(buttons);
        }

        // A text line of the page; the page's main message is named "MessageSub" (Wizard.SetPageControlsPosition places it).
        protected Label AddLabel(string name, int top, int height)
        {
            Label label = new Label { Name = name, Location = new Point(20, top), Size = new Size(457, height) };
            Controls.Add(label);
            return label;
        }
    }
}
