/*
 * Command-line entry point for a setup helper: the first argument selects a mode for saving
 * reporting data, upgrading a database through a wizard, configuring a service account, entering a
 * license or resetting credentials. Results go to a decoded status line on standard output, to
 * trace output or to message boxes. The account and reporting modes split a user name on a decoded
 * separator into the static accountName and accountDomain before calling GrantRegistryAccess. That
 * method sets registryFailed, which OnSaveReportingData checks before it continues. Both modes
 * store the password through LSA and install a scheduled task through CredentialService.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using EllaVanLib;
using EllaVanLib.TaskScheduler;

internal static partial class Program
{
	internal static int MaxAttempts = 9;

	internal static int RetryDelay = 4;

	internal static string ProgramName = StringDecoder.Decode(-1707851584);

	internal static string MessageCaption = StringDecoder.Decode(-1707851617);

	internal static string ServiceRegistryPath = StringDecoder.Decode(-1707851658);

	internal static string ServiceRegistryPath64 = StringDecoder.Decode(-1707851722);

	/// <summary>
	/// Shared by the reset, account and reporting modes for installing or resetting the scheduled
	/// task.
	/// </summary>
	internal static IWizardValidator CredentialService = new CredentialService();

	private static string accountName = string.Empty;

	private static string accountDomain = string.Empty;

	private static bool registryFailed = false;

	[STAThread]
	private static void Main(string[] args)
	{
		TraceHelper.InitTracing();
		// With no arguments args[0] throws, and the catch below writes the same failure line as an
		// unknown mode.
		try
		{
			if (args[0].Equals(Resources2.GetResourceString09()))
			{
				OnSaveReportingData(args);
			}
			else if (args[0] == Resources2.GetResourceString10())
			{
				OnUpgradeDbMode(args);
			}
			else if (args[0] == Resources2.GetResourceString58())
			{
				OnAccountMode(args);
			}
			else if (args[0] == Resources2.GetResourceString59())
			{
				OnLicenseMode(args);
			}
			else if (args[0] == Resources2.GetResourceString57())
			{
				Trace.TraceInformation(Resources2.GetResourceString57());
				CredentialService.Reset();
				Console.Out.WriteLine(StringDecoder.Decode(-1707844237));
			}
			else
			{
				Trace.TraceError(Resources2.GetResourceString29());
				Console.Out.WriteLine(StringDecoder.Decode(-1707844245));
			}
		}
		catch (Exception ex)
		{
			string message = string.Format(Resources2.GetResourceString32(), ex.Message, ex.StackTrace);
			Trace.TraceInformation(message);
			Console.Out.WriteLine(StringDecoder.Decode(-1707844245));
		}
	}

	private static void OnLicenseMode(string[] args)
	{
		Trace.TraceInformation(Resources2.GetResourceString28());
		string productId = Resources2.GetResourceString47();
		string productName = Resources2.GetResourceString49();
		string[] modules = new string[1]
		{
			Resources2.GetResourceString48()
		};
		// The dialog is only offered when AD_Utils.IsFullVersion returns true for this product id;
		// otherwise the mode ends silently.
		bool flag = AD_Utils.IsFullVersion(productId);
		if (!flag)
		{
			return;
		}
		LicenseHelper licenseHelper = new LicenseHelper(productId, productName, modules, false, flag, 4, 1);
		licenseHelper.GetLicense();
		LicenseDialog licenseDialog = new LicenseDialog(licenseHelper.GetDaysLicenseLeft(), licenseHelper.IsEval());
		licenseDialog.ShowDialog();
		if (!licenseDialog.Accepted)
		{
			return;
		}
		// All three trimmed fields must be non-empty; a missing one shows the same error text as a
		// rejected code, but captioned with the product name rather than MessageCaption.
		if (string.IsNullOrEmpty(licenseDialog.UserName) || string.IsNullOrEmpty(licenseDialog.SerialNumber) || string.IsNullOrEmpty(licenseDialog.LicenseCode))
		{
			MessageBox.Show(Resources2.GetResourceString37(), productName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		else if (!licenseHelper.CheckLicenseCode(licenseDialog.UserName, licenseDialog.SerialNumber, licenseDialog.LicenseCode, modules))
		{
			MessageBox.Show(Resources2.GetResourceString37(), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		else
		{
			// The code is persisted only after CheckLicenseCode has accepted it for the same
			// module list.
			licenseHelper.SaveLicenseCode(productId, licenseDialog.UserName, licenseDialog.SerialNumber, licenseDialog.LicenseCode);
			MessageBox.Show(Resources2.GetResourceString40(), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	private static void OnAccountMode(string[] args)
	{
		Trace.TraceInformation(Resources2.GetResourceString25());
		string arguments = StringDecoder.Decode(-1707844253);
		string taskError = string.Empty;
		string accountError = string.Empty;
		string userName = string.Empty;
		string password = string.Empty;
		// Fewer than three arguments means no credentials were passed, so the user is prompted;
		// otherwise args[1] is the user and the rest form the password.
		bool interactive = args.Length < 3;
		SetupOutcome outcome = SetupOutcome.None;
		if (interactive)
		{
			CredentialForm credentialForm = new CredentialForm(Resources2.GetResourceString39(), Resources2.GetResourceString21(), true, MessageCaption);
			credentialForm.Text = Resources2.GetResourceString56();
			credentialForm.ShowInTaskbar = true;
			credentialForm.Icon = Resources2.GetIcon();
			if (DialogResult.OK != credentialForm.ShowDialog())
			{
				return;
			}
			userName = credentialForm.ctrlUserName.Text;
			password = credentialForm.ctrlPasswd.Text;
		}
		else
		{
			userName = args[1];
			// A password may arrive split over several arguments; e.g. with five args,
			// passwordParts holds args[2] to args[4], which are rejoined with the decoded
			// separator and trimmed of spaces.
			string[] passwordParts = new string[args.Length - 2];
			Array.Copy(args, 2, passwordParts, 0, passwordParts.Length);
			password = string.Join(StringDecoder.Decode(-1707847646), passwordParts).Trim(' ');
		}
		try
		{
			// Fills the decoded argument template with the user name and password as values 0 and
			// 1.
			arguments = string.Format(arguments, userName, password);
			Process process = new Process();
			ProcessStartInfo processStartInfo = new ProcessStartInfo();
			processStartInfo.WorkingDirectory = Path.GetDirectoryName(Application.ExecutablePath);
			// The helper executable is expected in the same directory as this program.
			processStartInfo.FileName = Path.Combine(processStartInfo.WorkingDirectory, StringDecoder.Decode(-1707844326));
			processStartInfo.Arguments = arguments;
			processStartInfo.CreateNoWindow = true;
			processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			process.StartInfo = processStartInfo;
			Trace.TraceInformation(StringDecoder.Decode(-1707844350));
			Trace.TraceInformation(StringDecoder.Decode(-1707851038), processStartInfo.FileName);
			process.Start();
			// Blocks until the helper exits; a non-zero exit code is turned into a message through
			// Win32SDK.GetErrorMessage.
			process.WaitForExit();
			int exitCode = process.ExitCode;
			if (exitCode == 0)
			{
				Trace.TraceInformation(StringDecoder.Decode(-1707851059));
				// Only a split into exactly two parts updates the shared fields, with the first
				// part as domain; otherwise they keep their earlier values.
				string[] nameParts = userName.Split(StringDecoder.Decode(-1707851085).ToCharArray());
				if (nameParts.Length == 2)
				{
					accountName = nameParts[1];
					accountDomain = nameParts[0];
				}
				// GrantRegistryAccess and StorePassword handle their own exceptions, so
				// AccountConfigured is set even if either of them fails.
				GrantRegistryAccess();
				StorePassword(password);
				outcome |= SetupOutcome.AccountConfigured;
			}
			else
			{
				accountError = Win32SDK.GetErrorMessage(exitCode);
				if (interactive)
				{
					MessageBox.Show(string.Format(Resources2.GetResourceString16(), accountError), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else
				{
					Trace.TraceError(Resources2.GetResourceString16(), accountError);
				}
				// Plain assignment, so any earlier flag is replaced by Failed.
				outcome = SetupOutcome.Failed;
			}
			// The task is attempted only while accountError is still empty, that is, after a zero
			// exit code or when the error lookup returned nothing.
			if (string.IsNullOrEmpty(accountError))
			{
				Trace.TraceInformation(StringDecoder.Decode(-1707851093));
				CScheduledTaskMaster.SetJobName(MessageCaption);
				try
				{
					// A throwing InstallTask is recorded in taskError and does not reach the outer
					// catch, so the summary below still runs.
					if (CredentialService.InstallTask(userName, password))
					{
						outcome |= SetupOutcome.TaskInstalled;
					}
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.ToString());
					taskError = ex.Message;
				}
			}
		}
		catch (Exception ex2)
		{
			Trace.TraceError(ex2.ToString());
			accountError = ex2.Message;
		}
		if (interactive)
		{
			// Failed and any other combination match no case and show nothing further; a failed
			// helper has already been reported above. None remains when an exception stopped the
			// flow before either exit-code branch set a flag, so its message and any task error
			// are shown.
			switch (outcome)
			{
				case SetupOutcome.None:
					MessageBox.Show(string.Format(Resources2.GetResourceString14(), accountError + StringDecoder.Decode(-1707851127) + taskError), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
				case SetupOutcome.AccountConfigured | SetupOutcome.TaskInstalled:
					MessageBox.Show(Resources2.GetResourceString15(), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					break;
				case SetupOutcome.AccountConfigured:
					MessageBox.Show(Resources2.GetResourceString53(), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
				case SetupOutcome.TaskInstalled:
					MessageBox.Show(string.Format(Resources2.GetResourceString14(), accountError), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
			}
		}
	}

	private static void OnUpgradeDbMode(string[] args)
	{
		// Must run before any wizard window is created, or the settings have no effect.
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(defaultValue: false);
		DbWizardRunner runner = new DbWizardRunner();
		if (!runner.Run())
		{
			Trace.TraceError(Resources2.GetResourceString24());
			Console.Out.WriteLine(StringDecoder.Decode(-1707844245));
		}
		else
		{
			Console.Out.WriteLine(StringDecoder.Decode(-1707844237));
		}
	}

	private static void OnSaveReportingData(string[] args)
	{
		// With at least three arguments, args[1] is an account and args[2] onward the password.
		if (args.Length >= 3)
		{
			string[] nameParts = args[1].Split(StringDecoder.Decode(-1707851085).ToCharArray());
			if (nameParts.Length == 2)
			{
				accountName = nameParts[1];
				accountDomain = nameParts[0];
			}
		}
		// Runs even without credentials; on failure it has already shown a message box, and the
		// mode stops here.
		GrantRegistryAccess();
		Trace.TraceInformation(string.Format(StringDecoder.Decode(-1707851136), registryFailed.ToString()));
		if (registryFailed)
		{
			return;
		}
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(defaultValue: false);
		Trace.TraceInformation(StringDecoder.Decode(-1707851167));
		ProbeResult probeResult = ProbeResult.Ok;
		// Only the interactive form probes through the wizard runner; with credentials the probe
		// is skipped and the result stays Ok.
		if (args.Length < 3)
		{
			DbWizardRunner runner = new DbWizardRunner();
			probeResult = runner.Probe();
			if (probeResult == ProbeResult.Failed)
			{
				Trace.TraceError(Resources2.GetResourceString23());
				Console.Out.WriteLine(StringDecoder.Decode(-1707844245));
			}
		}
		if (probeResult != ProbeResult.Failed)
		{
			if (args.Length >= 3)
			{
				string password = string.Empty;
				// Appends each part followed by the decoded separator, then removes the final
				// character; unlike the account mode, no trimming is done.
				for (int i = 2; i < args.Length; i++)
				{
					password = password + args[i] + StringDecoder.Decode(-1707847646);
				}
				if (!string.IsNullOrEmpty(password))
				{
					password = password.Remove(password.Length - 1);
				}
				StorePassword(password);
				// A failed task install is reported but the configuration tool is still started
				// with the account.
				if (!CredentialService.InstallTask(args[1], password))
				{
					Trace.TraceError(StringDecoder.Decode(-1707851194));
					Console.Out.WriteLine(StringDecoder.Decode(-1707844245));
				}
				else
				{
					Console.Out.WriteLine(StringDecoder.Decode(-1707844237));
				}
				StartConfigurationTool(args[1]);
			}
			else
			{
				StartConfigurationTool(string.Empty);
			}
			// Only an Ok probe result launches the program named by a registry value; other
			// non-failed results stop after the configuration tool.
			if (probeResult == ProbeResult.Ok)
			{
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode(-1707851218));
				string fileName = (string)registryKey.GetValue(StringDecoder.Decode(-1707850757));
				Process.Start(fileName);
			}
		}
	}

	public static void ShowMessage(string message)
	{
		MessageBox.Show(message, Resources2.GetResourceString46(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
	}

	private static void GrantRegistryAccess()
	{
		try
		{
			string userName = WinUserHelper.GetName(WinUserHelper.User.DEFAULT);
			string machineAccount = Environment.MachineName + StringDecoder.Decode(-1707850796);
			// Stays -1 when the version key or its value is absent, so the machine-account rules
			// are skipped.
			int iisMajorVersion = -1;
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode(-1707850810), writable: false);
			if (registryKey != null)
			{
				iisMajorVersion = (int)registryKey.GetValue(StringDecoder.Decode(-1707850843), -1);
			}
			registryKey = Registry.LocalMachine.CreateSubKey(ServiceRegistryPath);
			// In a 64-bit process the second path is also opened; two values are copied from it
			// into the first key, and it receives the same read rules.
			if (IntPtr.Size == 8)
			{
				RegistryKey wow64Key = Registry.LocalMachine.CreateSubKey(ServiceRegistryPath64);
				if (registryKey != null && wow64Key != null)
				{
					registryKey.SetValue(StringDecoder.Decode(-1707850862), wow64Key.GetValue(StringDecoder.Decode(-1707850862)));
					registryKey.SetValue(StringDecoder.Decode(-1707850877), wow64Key.GetValue(StringDecoder.Decode(-1707850877)));
					System.Security.AccessControl.RegistrySecurity wow64AccessControl = wow64Key.GetAccessControl();
					// ExecuteKey grants read access to the key for the default user.
					wow64AccessControl.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(userName, System.Security.AccessControl.RegistryRights.ExecuteKey, System.Security.AccessControl.AccessControlType.Allow));
					// The machine account gets read access only when the version value read
					// earlier equals 5.
					if (5 == iisMajorVersion)
					{
						wow64AccessControl.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(machineAccount, System.Security.AccessControl.RegistryRights.ExecuteKey, System.Security.AccessControl.AccessControlType.Allow));
					}
					wow64Key.SetAccessControl(wow64AccessControl);
					Trace.TraceInformation(StringDecoder.Decode(-1707850892));
				}
			}
			System.Security.AccessControl.RegistrySecurity nativeAccessControl = registryKey.GetAccessControl();
			nativeAccessControl.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(userName, System.Security.AccessControl.RegistryRights.ExecuteKey, System.Security.AccessControl.AccessControlType.Allow));
			if (5 == iisMajorVersion)
			{
				nativeAccessControl.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(machineAccount, System.Security.AccessControl.RegistryRights.ExecuteKey, System.Security.AccessControl.AccessControlType.Allow));
			}
			registryKey.SetAccessControl(nativeAccessControl);
			Trace.TraceInformation(StringDecoder.Decode(-1707850927));
			// Cleared on success, so a later successful call overrides an earlier failure.
			registryFailed = false;
		}
		catch (Exception ex)
		{
			// Any failure shows a message box even in command-line use and sets registryFailed for
			// OnSaveReportingData.
			MessageBox.Show(string.Format(Resources2.GetResourceString20(), ex.Message), MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			registryFailed = true;
			Trace.TraceError(ex.Message);
		}
	}

	private static string GetInstallDirectory()
	{
		RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode(-1707851218));
		string installDirectory = string.Empty;
		// Returns an empty string when the key is missing; a missing value yields null instead.
		if (registryKey == null)
		{
			return installDirectory;
		}
		installDirectory = (string)registryKey.GetValue(StringDecoder.Decode(-1707846714));
		registryKey.Close();
		return installDirectory;
	}

	private static void StartConfigurationTool(string account)
	{
		Trace.TraceInformation(StringDecoder.Decode(-1707850992));
		ProcessStartInfo startInfo = new ProcessStartInfo();
		// An empty or null directory leaves the tool's file name relative to the current
		// directory.
		string installDirectory = GetInstallDirectory();
		startInfo.WorkingDirectory = installDirectory;
		startInfo.FileName = Path.Combine(installDirectory, Resources2.GetResourceString50());
		startInfo.CreateNoWindow = true;
		startInfo.WindowStyle = ProcessWindowStyle.Hidden;
		// The account, when given, selects a second decoded argument template that includes it.
		if (!string.IsNullOrEmpty(account))
		{
			startInfo.Arguments = string.Format(StringDecoder.Decode(-1707851537), Resources2.GetResourceString07(), account);
		}
		else
		{
			startInfo.Arguments = string.Format(StringDecoder.Decode(-1707851551), Resources2.GetResourceString07());
		}
		Process process = new Process();
		process.StartInfo = startInfo;
		// Started without waiting for it to exit.
		process.Start();
	}

	private static void StorePassword(string password)
	{
		// Errors are only traced, so callers continue as if the password had been saved.
		try
		{
			// Stores the password as LSA private data under a decoded key name.
			new LSA_Utils(StringDecoder.Decode(-1707851561)).SavePrivateData(password);
		}
		catch (Exception ex)
		{
			Trace.TraceError(ex.Message);
		}
	}
}
