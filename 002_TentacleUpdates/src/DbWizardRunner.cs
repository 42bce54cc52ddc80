/*
 * Shows a database configuration wizard as a modal dialog. When it ends well, the code records the
 * reports choice in the machine registry and saves the entered password as private data through
 * LSA_Utils. Probe and Run each build their own five-page wizard, keep the database setup page in
 * _stepThreePage, and choose the outcome from the wizard's flags after ShowDialog returns.
 * ControlPrivateData reads _stepThreePage, so it must run only after one of them has set that
 * field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;
using EllaVanLib;
using EllaVanLib.ConfigureDBWizard;
using EllaVanLib.ConfigureDBWizard.Pages;

internal sealed class DbWizardRunner
{
    /// <summary>
    /// This is the database setup page of the wizard built last. ControlPrivateData reads its
    /// reports checkbox, so it is set before the pages are shown.
    /// </summary>
    private DatabaseSetupPage _stepThreePage;

    private Wizard _wizard;

    private string strConfigFilesPath = string.Empty;

    private string strDBName = string.Empty;
    private string strDbScriptsDir = string.Empty;
    private string strInitialDB = string.Empty;
    private readonly bool UseWindownsLogInInstaller = true;

    internal string Password = string.Empty;

    /// <summary>
    /// Returns Ok only when the wizard succeeded and Finish was clicked. It returns Cancel when the
    /// wizard succeeded without a Finish click, and Failed when no wizard was built or it did not
    /// succeed.
    /// </summary>
    internal ProbeResult Probe()
    {
        _wizard = WizardHelper.BuildAndInitializeWizard(this);

        if (_wizard != null)
        {
            // Unless Finish was clicked, closing the form asks the user to confirm.
            _wizard.FormClosing += (_, e) => WizardHelper.HandleWizardFormClosing(_wizard, e);
            DB_Utils.SetScriptName(Resources2.GetResourceString52());
            _stepThreePage = new DatabaseSetupPage
            {
                IntegratedText = StringDecoder.Decode(-1707844731),
                ReportsIsUseVisible = false,
                ReportsIsUse = true,
                checkBoxUseSRS = { Visible = true }
            };

            var finishPage = WizardHelper.CreateFinishPage();

            _wizard.SetPageControlsPosition(new List<Wizard.ControlAttributes>
            {
                new Wizard.ControlAttributes("MessageSub", "Label", new Point(170, 12), new Size(308, 60), true, true)
            });

            _wizard.Text = Resources2.GetResourceString63();
            _wizard.TopMost = true;
            _wizard.ShowInTaskbar = true;
            _wizard.Pages.Add(new IntroductionPage());
            _wizard.Pages.Add(new StepOnePage(string.Empty, Resources2.GetResourceString61(), Resources2.GetResourceString60()));
            _wizard.Pages.Add(new StepTwoPage());
            _wizard.Pages.Add(_stepThreePage);
            _wizard.Pages.Add(finishPage);
            _wizard.ShowDialog();
            if (_wizard.Success && _wizard.isClickFinish)
            {
                // Registry and password storage happen only on this path, before Ok is returned.
                ControlPrivateData(_stepThreePage.Password);
                return ProbeResult.Ok;
            }

            if (_wizard.Success)
            {
                return ProbeResult.Cancel;
            }
        }

        return ProbeResult.Failed;
    }

    /// <summary>
    /// Server and database fields are disabled on this variant's setup page. Settings are written
    /// only when the wizard succeeded and Wizard.DBSetup is set, and the wizard's Success is
    /// returned either way.
    /// </summary>
    internal bool Run()
    {
        var wizard = new Wizard(this, Program.MessageCaption, Program.MaxAttempts, Program.RetryDelay,
            false, false, Program.ProgramName);
        if (wizard != null)
        {
            DB_Utils.SetScriptName(Resources2.GetResourceString52());
            // Also stored in the field, because ControlPrivateData reads the checkbox through
            // _stepThreePage.
            var stepThreePage = _stepThreePage = new DatabaseSetupPage
            {
                IntegratedText = StringDecoder.Decode(-1707844731),
                ReportsIsUseVisible = false,
                ReportsIsUse = true,
                ServerEnabled = false,
                DBEnabled = false
            };

            stepThreePage.ReportsNotVisible();
            wizard.TopMost = true;
            wizard.ShowInTaskbar = true;
            wizard.Pages.Add(new WelcomePage());
            wizard.Pages.Add(new StepOnePage());
            wizard.Pages.Add(new StepTwoPage());
            wizard.Pages.Add(stepThreePage);
            wizard.Pages.Add(new FinishPage());
            wizard.ShowDialog();
            if (wizard.Success && Wizard.DBSetup)
            {
                ControlPrivateData(stepThreePage.Password);
            }
        }

        return wizard.Success;
    }

    /// <summary>
    /// If the reports checkbox is cleared, it writes ReportsAreInstalled as 0 and empties the
    /// server and database names under the configuration key. A 64-bit process does the same under
    /// Wow6432Node and then copies every value from that key into the native key. Last, it saves
    /// the password, logging any exception instead of throwing.
    /// </summary>
    private void ControlPrivateData(string password)
    {
        var reportsInstalled = _stepThreePage.checkBoxUseSRS.Checked ? 1 : 0;
        var registryKey = Registry.LocalMachine.CreateSubKey(
            "SOFTWARE\\EllaVan\\" + Program.ProgramName + "\\Configuration",
            RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (reportsInstalled == 0 && registryKey != null)
        {
            registryKey.SetValue("ReportsAreInstalled", reportsInstalled);
            registryKey.SetValue("ReportsServerName", string.Empty);
            registryKey.SetValue("ReportsDatabaseName", string.Empty);
        }

        // IntPtr.Size is 8 only in a 64-bit process, where the 32-bit registry view lives under
        // Wow6432Node.
        if (IntPtr.Size == 8)
        {
            var wow64Key = Registry.LocalMachine
                .CreateSubKey(
                    "SOFTWARE\\Wow6432Node\\EllaVan\\" + Program.ProgramName + "\\Configuration",
                    RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (reportsInstalled == 0 && wow64Key != null)
            {
                wow64Key.SetValue("ReportsAreInstalled", _stepThreePage.checkBoxUseSRS.Checked ? 1 : 0);
                wow64Key.SetValue("ReportsServerName", string.Empty);
                wow64Key.SetValue("ReportsDatabaseName", string.Empty);
            }

            if (wow64Key != null && registryKey != null)
            {
                // Names present in both keys take the Wow6432Node value.
                foreach (var valueName in wow64Key.GetValueNames()) registryKey.SetValue(valueName, wow64Key.GetValue(valueName));
            }

            wow64Key.Close();
        }

        registryKey.Close();
        try
        {
            new LSA_Utils(StringDecoder.Decode(-1707845449)).SavePrivateData(password);
        }
        catch (Exception ex)
        {
            // The error text gets the exception message and stack trace and goes to the trace log.
            // It is not rethrown, so callers still report success.
            var message = string.Format(Resources2.GetResourceString31(), ex.Message, ex.StackTrace);
            Trace.TraceError(message);
        }
    }
}
