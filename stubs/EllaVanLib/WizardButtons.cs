// The buttons of the vendor's configuration wizard that a page enables.
using System;

namespace EllaVanLib.ConfigureDBWizard
{
    [Flags]
    public enum WizardButtons
    {
        None = 0,
        Back = 1,
        Next = 2,
        Finish = 4
    }
}
