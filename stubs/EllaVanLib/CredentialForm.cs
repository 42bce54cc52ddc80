// The vendor's credential dialog: asks for an account (DOMAIN\user) and its password.
using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib
{
    public class CredentialForm : Form
    {
        public TextBox ctrlUserName = new TextBox { Location = new Point(100, 60), Width = 230 };

        public TextBox ctrlPasswd = new TextBox { Location = new Point(100, 90), Width = 230, UseSystemPasswordChar = true };

        private readonly bool passwordRequired;

        private readonly string caption;

        public CredentialForm(string prompt, string note, bool passwordRequired, string caption)
        {
            this.passwordRequired = passwordRequired;
            this.caption = caption;
            Text = caption;
            ClientSize = new Size(345, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Button ok = new Button { Text = "OK", Location = new Point(174, 155) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(255, 155), DialogResult = DialogResult.Cancel };
            ok.Click += OnOk;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] {
                new Label { Text = prompt, Location = new Point(10, 10), Size = new Size(325, 40) },
                new Label { Text = "User name:", Location = new Point(10, 63), AutoSize = true }, ctrlUserName,
                new Label { Text = "Password:", Location = new Point(10, 93), AutoSize = true }, ctrlPasswd,
                new Label { Text = note, Location = new Point(10, 118), Size = new Size(325, 32) }, ok, cancel });
        }

        private void OnOk(object sender, System.EventArgs e)
        {
            if (ctrlUserName.Text.Trim().Length == 0 || (passwordRequired && ctrlPasswd.Text.Length == 0))
            {
                MessageBox.Show(ctrlUserName.Text.Trim().Length == 0 ? "Enter the user name." : "Enter the password.", caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
