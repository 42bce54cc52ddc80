// The vendor's configuration wizard: a form that shows its pages one at a time, with Back, Next, Finish and Cancel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib.ConfigureDBWizard
{
    public class Wizard : Form
    {
        // Shared with the pages: the database was set up; the choice on StepOnePage; an error for the finish page.
        public static bool DBSetup, SelrbExisting, SelrbInstall, ExFlag;

        public static string ExMessage;

        public readonly List<WizardPage> Pages = new List<WizardPage>();

        // The product's name under HKLM\SOFTWARE\EllaVan, where the database page writes its settings.
        public string m_RegistryPathToWrite;

        private readonly Panel area = new Panel { Size = new Size(497, 335) };

        private readonly Button back = new Button { Text = "< Back", Location = new Point(170, 345) };

        private readonly Button next = new Button { Text = "Next >", Location = new Point(250, 345) };

        private readonly Button finish = new Button { Text = "Finish", Location = new Point(330, 345) };

        private readonly Button cancel = new Button { Text = "Cancel", Location = new Point(412, 345) };

        private readonly List<ControlAttributes> positions = new List<ControlAttributes>();

        private int current;

        public Wizard(object owner, string caption, int maxAttempts, int retryDelay, bool showHelp, bool showLogo, string productName, bool reports = false)
        {
            Text = caption;
            ProdName = m_RegistryPathToWrite = productName;
            Success = true;
            DBSetup = SelrbInstall = ExFlag = false;
            SelrbExisting = true;
            ExMessage = string.Empty;
            ClientSize = new Size(497, 378);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.AddRange(new Control[] { area, back, next, finish, cancel });
            back.Click += (s, e) => LeavePage(-1);
            next.Click += (s, e) => LeavePage(1);
            finish.Click += (s, e) => { isClickFinish = true; DialogResult = DialogResult.OK; };
            cancel.Click += (s, e) => Close();
            Load += (s, e) => ShowPage(0, 1);
        }

        public bool Success { get; set; }

        public bool isClickFinish { get; private set; }

        public string ProdName { get; private set; }

        // The database version this product works with ([dbo].[Settings].version).
        public int VersionDB { get { return 4; } }

        // Set when the wizard installed SQL Server Express itself, which it cannot do here (StepTwoPage).
        public bool InstallSuccess { get; set; }

        public int ProductId { get { return 0; } }

        public void SetActivePage(WizardPages page)
        {
            SetActivePage(page.ToString());
        }

        // An unknown name shows the current page again.
        public void SetActivePage(string name)
        {
            int index = Pages.FindIndex(p => p.Name == name);
            ShowPage(index < 0 ? current : index, 1);
        }

        public void SetPageControlsPosition(List<ControlAttributes> attributes)
        {
            positions.AddRange(attributes);
        }

        public void SetWizardButtons(WizardButtons buttons)
        {
            back.Enabled = (buttons & WizardButtons.Back) != 0;
            next.Enabled = (buttons & WizardButtons.Next) != 0;
            finish.Enabled = (buttons & WizardButtons.Finish) != 0;
        }

        // Shows the first page from index on, in the given direction, that does not cancel its SetActive.
        private void ShowPage(int index, int direction)
        {
            for (; index >= 0 && index < Pages.Count; index += direction)
            {
                WizardPage page = Pages[index];
                current = index;
                area.Controls.Clear();
                area.Controls.Add(page);
                foreach (ControlAttributes a in positions) a.Apply(page);
                SetWizardButtons((index > 0 ? WizardButtons.Back : 0) | (index < Pages.Count - 1 ? WizardButtons.Next : WizardButtons.Finish));
                CancelEventArgs e = new CancelEventArgs();
                page.OnSetActive(e);
                if (!e.Cancel) return;
            }
        }

        private void LeavePage(int direction)
        {
            int from = current;
            WizardPageEventArgs e = new WizardPageEventArgs();
            if (direction > 0) Pages[from].OnWizardNext(e); else Pages[from].OnWizardBack(e);
            if (e.Cancel || current != from) return;
            if (e.NewPage != null) SetActivePage(e.NewPage); else ShowPage(from + direction, direction);
        }

        // Where a page control of the given name and type goes.
        public class ControlAttributes
        {
            private readonly string name, type;
            private readonly Point location;
            private readonly Size size;
            private readonly bool visible, enabled;

            public ControlAttributes(string name, string type, Point location, Size size, bool visible, bool enabled)
            {
                this.name = name;
                this.type = type;
                this.location = location;
                this.size = size;
                this.visible = visible;
                this.enabled = enabled;
            }

            internal void Apply(Control page)
            {
                foreach (Control c in page.Controls.Find(name, true))
                {
                    if (c.GetType().Name != type) continue;
                    c.Location = location;
                    c.Size = size;
                    c.Visible = visible;
                    c.Enabled = enabled;
                }
            }
        }
    }
}
