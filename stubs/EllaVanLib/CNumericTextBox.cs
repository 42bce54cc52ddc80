// The vendor's numeric text box: a TextBox that takes digits only.
using System.Windows.Forms;

namespace EllaVanLib
{
    public class CNumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
            base.OnKeyPress(e);
        }
    }
}
